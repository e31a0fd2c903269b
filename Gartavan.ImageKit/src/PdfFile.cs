using System;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// The PDF object of the Win control's file front class (CFile.Pdf). Its callers only build and
    /// dispose it; IkFile itself loads PDF pages.
    /// </summary>
    public class PdfFile : IDisposable
    {
        private object m_File;

        /// <param name="file">the owning file front class</param>
        public PdfFile(object file)
        {
            m_File = file;
        }

        public void Dispose()
        {
            m_File = null;
        }
    }
}
