/*
 * Loads image files into WPF bitmaps, converts GDI+ bitmaps to WPF image sources, and deletes the
 * card and scan image files in the folders that a FilePath instance names. All deletion goes
 * through DeleteImageFile, which skips files that are not there. DeleteCardImages removes the
 * first count files of each card folder in FileNoComparer order, and with each front-side file it
 * removes the back-side file of the same name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace ScanApp.Common
{
    /// <summary>
    /// 画像の読み込み・変換と、名刺画像ファイルの削除
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// System.Drawing.Bitmap を WPF の BitmapSource に変換する。
        /// </summary>
        public static BitmapSource Bitmap2ImageSource(System.Drawing.Bitmap bmp)
        {
            // GetHbitmap creates a GDI bitmap handle that the caller must free, so the finally
            // block releases it with DeleteObject even when the conversion throws.
            IntPtr hBitmap = bmp.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 画像ファイルを読み込む。onLoad が true の場合はファイルをロックしない（読み込み後に削除できる）。
        /// </summary>
        public static BitmapImage SetData(string filePath, bool onLoad)
        {
            // Width and height 0 count as not set in WPF, so the image decodes at its full size.
            return SetData(filePath, onLoad, 0, 0);
        }

        /// <summary>
        /// 画像ファイルを指定サイズで読み込む。
        /// </summary>
        public static BitmapImage SetData(string filePath, bool onLoad, int width, int height)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            if (onLoad)
            {
                // OnLoad reads the whole file during EndInit, so the file is released afterwards;
                // IgnoreImageCache makes a second load of the same path read the file again
                // instead of reusing a cached image.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            }
            // The path must be absolute; a relative path makes the Uri constructor throw
            // UriFormatException.
            bi.UriSource = new Uri(filePath, UriKind.Absolute);
            // Setting only one of width or height keeps the image's aspect ratio.
            bi.DecodePixelWidth = width;
            bi.DecodePixelHeight = height;
            bi.EndInit();
            return bi;
        }

        /// <summary>
        /// 名刺画像（Cards、表、裏）とスキャン画像をすべて削除する。
        /// </summary>
        public static void DeleteAllImage()
        {
            FilePath path = new FilePath();
            DeleteFiles(path.Scan_Cards_Folder);
            DeleteFiles(path.Scan_Cards_Omote_Folder);
            DeleteFiles(path.Scan_Cards_Ura_Folder);
            DeleteAllScanImage();
        }

        /// <summary>
        /// スキャンフォルダの中身を削除する。
        /// </summary>
        public static void DeleteAllScanImage()
        {
            DeleteFiles(new FilePath().Scan_Image_Folder);
        }

        /// <summary>
        /// 送信済みの名刺画像（番号順に先頭から count 枚）を削除する。
        /// </summary>
        public static void DeleteCardImages(int count)
        {
            FilePath path = new FilePath();
            foreach (string folder in new string[] { path.Scan_Cards_Folder, path.Scan_Cards_Omote_Folder })
            {
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                string[] files = Directory.GetFiles(folder, "*.jpg", SearchOption.TopDirectoryOnly);
                // The sort decides which files count as the first count; GetFiles alone returns
                // them in no guaranteed order.
                Array.Sort(files, new Main.FileNoComparer());
                // A count above the number of files stops at the last file, and a count of 0 or
                // less deletes nothing; for example, count 3 with 5 files deletes the first three
                // in sorted order.
                for (int i = 0; i < count && i < files.Length; i++)
                {
                    DeleteImageFile(files[i]);
                    if (folder == path.Scan_Cards_Omote_Folder)
                    {
                        // Back-side files are found by the front-side file's name, so a back file
                        // whose front was not deleted stays.
                        DeleteImageFile(path.Scan_Cards_Ura_Folder + "\\" + Path.GetFileName(files[i]));
                    }
                }
            }
        }

        /// <summary>
        /// 画像ファイルを削除する（ない場合は何もしない）。
        /// </summary>
        public static void DeleteImageFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                // Exceptions from File.Delete, such as for a file that is still open, pass to the
                // caller.
                File.Delete(filePath);
            }
        }

        private static void DeleteFiles(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            // Only files directly in the folder are deleted; subfolders and the folder itself
            // stay.
            foreach (string file in Directory.GetFiles(folder))
            {
                DeleteImageFile(file);
            }
        }
    }
}
