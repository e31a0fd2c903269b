using System;
using System.Windows.Forms;
using Gartavan.ImageKit.Win;

namespace ImageKitViewer
{
	// Inside the namespace, so that it wins over the namespace ImageKit.Scan of the scan library.
	using ImageKit = Gartavan.ImageKit.Win.ImageKit;

	/// <summary>
	/// Shows the image file named on the command line in an ImageKit control that fills the window.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: ImageKitViewer.exe <image file>");
				return 2;
			}
			Form form = new Form();
			form.Text = args[0];
			form.ClientSize = new System.Drawing.Size(800, 600);
			ImageKit kit = new ImageKit();
			kit.Dock = DockStyle.Fill;
			form.Controls.Add(kit);
			kit.File.FileName = args[0];
			if (!kit.File.LoadImageFromFile())
			{
				Console.Error.WriteLine("cannot load " + args[0] + ": " + kit.ErrorStatus);
				return 1;
			}
			Console.WriteLine(args[0] + ": " + kit.Image.Width + "x" + kit.Image.Height);
			Application.Run(form);
			return 0;
		}
	}
}
