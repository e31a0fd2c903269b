using System;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// PDF object of a CFile. Nothing calls a member of it besides construction and Dispose.
	/// </summary>
	public class PdfFile : IDisposable
	{
		private CFile file;

		public PdfFile(CFile file)
		{
			this.file = file;
		}

		public void Dispose()
		{
			file = null;
		}
	}
}
