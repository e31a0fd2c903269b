/*
 * Shows the files of an image directory as a grid of thumbnails in a DataList control, and keeps
 * every setting and result in ViewState. The constructor seeds each entry, the properties read and
 * clamp those entries, and OnLoad or ShowThumbnailImages passes a page number on to
 * ShowThumbnailPage. CreateThumbImage rebuilds a JPEG cache in the thumbnail directory and records
 * its settings in a config XML next to the images. isConfigChanged reads that XML back and
 * compares it with current values. OnClick stores the chosen file and page before raising Click,
 * and DeleteThumbnailDirectory reports its outcome through ErrorStatus instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.Win32;

using System.Xml;
using App.Controls;
using Gartavan.ImageKit;

namespace Gartavan.ImageKit.Web
{
	[ToolboxData("<{0}:Thumbnail runat=server></{0}:Thumbnail>")]
	[Designer(typeof(ThumbnailDesigner))]
	public partial class Thumbnail : DataList
	{
		/// <summary>
		/// Serves as the designer default in the DefaultValue attribute below. The constructor
		/// seeds ImageFileExtension from ConstValues.Extension.All instead, and whichever list is
		/// stored gets split on ';'.
		/// </summary>
		private const string cImageFileExtension = "BMP;JPG;TIF;PNG;GIF;WMF;EMF;ICO;PCX;FPX;JP2;JPC;J2K;DXF;SVG;P21;SFC";
		private const string cConfigFile = "Config.xml";
		private const string cHyperLinkURLFile = "URL.xml";
		private const string cShowFileNameText = "FileNameText.xml";
		/// <summary>
		/// These defaults are seeded into ViewState by the constructor. The getters' own null
		/// fallbacks differ for some of them: ColumnNumber gives 1, and RowNumber, ImageWidth and
		/// ImageHeight give 0.
		/// </summary>
		private const int cColumn = 2;
		private const int cRow = 2;
		private const int cImageWidth = 100;
		private const int cImageHeight = 100;
		private const int cImageBevelWidth = 10;
		private const int cImageBevelDepth = 10;

        /// <summary>
        /// Backing delegate for the Click event. It is kept in a field rather than in the inherited
        /// Events list used by ShowThumbnail, and OnClick invokes it.
        /// </summary>
        private EventHandler ClickEventHandler;

        /// <summary>
        /// Gets or sets the config file.
        /// </summary>
        /// <value>The config file.</value>
		[Category("ImageKit")]
		[DefaultValue(cConfigFile)]
		public string ConfigFile
		{
            // The same StringTable key is read by isConfigChanged, so this value decides which
            // config file is both written and compared.
            get { return (string)(ViewState[StringTable.LookupStringBj()] ?? string.Empty); }
			set { ViewState[StringTable.LookupStringBj()] = value; }
		}
		[DefaultValue(cHyperLinkURLFile)]
		[Category("ImageKit")]
		public string HyperLinkURLFile
		{
            get { return (string)(ViewState[ConstValues.Key.HyperlinkURL] ?? string.Empty); }
			set { ViewState[ConstValues.Key.HyperlinkURL] = value; }
		}
		/// <summary>
		/// ファイル名に text をつけて表示する場合、ここで定義されたファイルに書かれている拡張子を持つファイルに適用
		/// </summary>
		[Category("ImageKit")]
		[DefaultValue(cShowFileNameText)]
		public string ShowFileNameText
		{
            get { return (string)(ViewState[ConstValues.Key.ShowFileNameText] ?? string.Empty); }
			set { ViewState[ConstValues.Key.ShowFileNameText] = value; }
		}

        /// <summary>
        /// Gets or sets the image directory.
        /// </summary>
        /// <value>The image directory.</value>
		[DefaultValue("")]
		[Category("ImageKit")]
        [Browsable(false)]
		public string ImageDirectory
		{
            get { return (string)(ViewState[ConstValues.Key.ImageDirectory] ?? string.Empty); }
			set { ViewState[ConstValues.Key.ImageDirectory] = value; }
		}

        /// <summary>
        /// Gets or sets the thumbnail image directory.
        /// </summary>
        /// <value>The thumbnail image directory.</value>
		[DefaultValue("")]
		[Category("ImageKit")]
        [Browsable(false)]
		public string ThumbnailImageDirectory
		{
			get { return (string)(ViewState[ConstValues.Key.ThumbnailImageDirectory] ?? string.Empty); }
			set { ViewState[ConstValues.Key.ThumbnailImageDirectory] = value; }
		}

        /// <summary>
        /// Gets or sets the image file extension.
        /// </summary>
        /// <value>The image file extension.</value>
		[DefaultValue(cImageFileExtension)]
		[Category("ImageKit")]
		public string ImageFileExtension
		{
            get { return (string)(ViewState[ConstValues.Key.ImageFileExtension] ?? string.Empty); }
			set { ViewState[ConstValues.Key.ImageFileExtension] = value; }
		}

        /// <summary>
        /// Gets or sets the number of the column.
        /// </summary>
        /// <value>The column number.</value>
        [DefaultValue(cColumn)]
		[Category("ImageKit")]
		public int ColumnNumber
		{
			get 
			{
				// Converting through ToString accepts either a stored int or a numeric string; the
				// fallback of 1 applies only when the entry reads null.
				if (ViewState[ConstValues.Key.Column] == null) return 1;
				return Convert.ToInt32(ViewState[ConstValues.Key.Column].ToString());
			}
			set 
			{
				// Clamps to at least one column, so setting 0 or -4 stores 1; RowNumber below
				// allows zero.
				if (value < 1) value = 1;
				ViewState[ConstValues.Key.Column] = value;
			}
		}

        /// <summary>
        /// Gets or sets the number of the row.
        /// </summary>
        /// <value>The row number.</value>
        [DefaultValue(cRow)]
		[Category("ImageKit")]
		public int RowNumber
		{
			get 
			{
				if (ViewState[ConstValues.Key.Row] == null) return 0;
				return Convert.ToInt32(ViewState[ConstValues.Key.Row].ToString()); 
			}
			set 
			{
                if (value < 0) value = 0;
				ViewState[ConstValues.Key.Row] = value;
			}
		}

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        /// <value>The width of the image.</value>
		[Category("ImageKit")]
		[DefaultValue(cImageWidth)]
		public int ImageWidth
		{
			get 
			{
				if (ViewState[ConstValues.Key.Width] == null) return 0;
				return Convert.ToInt32(ViewState[ConstValues.Key.Width].ToString()); 
			}
			set
			{
                if (value < 0) value = 0;
				ViewState[ConstValues.Key.Width] = value;
			}
		}

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        /// <value>The height of the image.</value>
		[Category("ImageKit")]
		[DefaultValue(cImageHeight)]
		public int ImageHeight
		{
			get 
			{
				if (ViewState[ConstValues.Key.Height] == null) return 0;
				return Convert.ToInt32(ViewState[ConstValues.Key.Height].ToString()); 
			}
			set
			{
                if (value < 0) value = 0;
				ViewState[ConstValues.Key.Height] = value;
			}
		}

        /// <summary>
        /// Gets or sets the show name of the file.
        /// </summary>
        /// <value>The name of the show file.</value>
		[Category("ImageKit")]
		[DefaultValue(ButtonMode.Hyperlink)]
		public ButtonMode ShowFileName
		{
			get
			{
                if (ViewState[ConstValues.Key.ShowFileName] == null) return ButtonMode.Hyperlink;
				return (ButtonMode)(ViewState[ConstValues.Key.ShowFileName]);
			}
			set { ViewState[ConstValues.Key.ShowFileName] = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether hyperlinks are enabled.
        /// </summary>
		[DefaultValue(true)]
		[Category("ImageKit")]
		public bool EnableHyperLink
		{
			get
			{
				if (ViewState[ConstValues.Key.EnableHyperlink] == null) return true;
				return (bool)ViewState[ConstValues.Key.EnableHyperlink];
			}
			set { ViewState[ConstValues.Key.EnableHyperlink] = value; }
		}

		/// <summary>
		/// restricted to 10 or less.
		/// </summary>
		[Category("ImageKit")]
		[DefaultValue(cImageBevelDepth)]
		public int ImageBevelDepth
		{
			get 
			{
                // Unlike the other numeric getters, a missing entry falls back to the same default
                // that the constructor seeds.
                if (ViewState[ConstValues.Key.BevelDepth] == null) return cImageBevelDepth;
				return Convert.ToInt32(ViewState[ConstValues.Key.BevelDepth].ToString());
			}
			set 
			{
                // Clamps into 0..10 on set: 15 stores 10 and -3 stores 0. A value placed into
                // ViewState directly is read back unclamped.
                if (0 > value) value = 0;
                if (value > 10) value = 10;
				ViewState[ConstValues.Key.BevelDepth] = value;
			}
		}

		/// <summary>
		/// restricted to 20 or less.
		/// </summary>
		[Category("ImageKit")]
		[DefaultValue(cImageBevelWidth)]
		public int ImageBevelWidth
		{
			get
			{
                if (ViewState[ConstValues.Key.BevelWidth] == null) return cImageBevelWidth;
				return Convert.ToInt32(ViewState[ConstValues.Key.BevelWidth].ToString());
			}
			set 
			{
                // The same clamp with an upper bound of 20, so 25 stores 20.
                if (0 > value) value = 0;
                if (value > 20) value = 20;
				ViewState[ConstValues.Key.BevelWidth] = value;
			}
		}

		[Category("ImageKit")]
		[DefaultValue(SortOrder.Ascending)]
		public SortOrder SortDirection
		{
			get
			{
				// The constructor seeds Ascending, so None comes back only when the entry reads
				// null.
				if (ViewState[ConstValues.Key.SortDirection] == null) return SortOrder.None;
				return (SortOrder)(ViewState[ConstValues.Key.SortDirection]);
			}
			set { ViewState[ConstValues.Key.SortDirection] = value; }
		}
		[Category("ImageKit")]
		[DefaultValue(TargetMode._blank)]
		public TargetMode HyperlinkTarget
		{
			get
			{
                if (ViewState[ConstValues.Key.HyperlinkTarget] == null) return TargetMode.NotSet;
				return (TargetMode)(ViewState[ConstValues.Key.HyperlinkTarget]);
			}
			set { ViewState[ConstValues.Key.HyperlinkTarget] = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether paging is enabled.
        /// </summary>
		[Category("ImageKit")]
		[DefaultValue(true)]
		public bool EnablePaging
		{
			get
			{
				if (ViewState[ConstValues.Key.EnablePaging] == null) return true;
				return (bool)ViewState[ConstValues.Key.EnablePaging];
			}
			set { ViewState[ConstValues.Key.EnablePaging] = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether [enable multi page image].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable multi page image]; otherwise, <c>false</c>.
        /// </value>
		[Category("ImageKit")]
		[DefaultValue(false)]
		public bool EnableMultiPageImage
		{
			get
			{
				// The constructor seeds false, while a null entry reads as true. This StringTable
				// entry also names the multi-page element in the config XML.
				if (ViewState[StringTable.LookupStringBp()] == null) return true;
				return (bool)ViewState[StringTable.LookupStringBp()];
			}
			set { ViewState[StringTable.LookupStringBp()] = value; }
		}

        /// <summary>
        /// Gets or sets the file name set text.
        /// </summary>
        /// <value>The file name set text.</value>
		[Category("ImageKit")]
		[DefaultValue("")]
		public string FileNameSetText
		{
            get { return (string)(ViewState[ConstValues.Key.FileNameSetText] ?? string.Empty); }
			set { ViewState[ConstValues.Key.FileNameSetText] = value; }
		}

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
		[Browsable(false)]
		[Category("ImageKit")]
		public string FileName
		{
            get { return (string)(ViewState[ConstValues.Key.FileName] ?? string.Empty); }
		}

        /// <summary>
        /// Gets the multi page image page.
        /// </summary>
        /// <value>The multi page image page.</value>
		[Category("ImageKit")]
		[Browsable(false)]
		public int PageOfMultiPageImage
		{
			get
			{
                // OnClick stores this page number together with FileName before raising Click.
                return Convert.ToInt32(ViewState[ConstValues.Key.PageOfMultiPageImage] ?? 0);
			}
		}

        /// <summary>
        /// Gets the total number of the image.
        /// </summary>
        /// <value>The total image.</value>
		[Category("ImageKit")]
		[Browsable(false)]
		public int TotalImageNo
		{
			get
			{
                // The same StringTable entry serves as the ViewState key here and as the
                // image-count element name in the config XML.
                return Convert.ToInt32(ViewState[StringTable.LookupStringBl()] ?? 0);

			}
		}

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <value>The current page.</value>
		[Browsable(false)]
		[Category("ImageKit")]
		public int CurrentPage
		{
			get
			{
                // Starts at 1 from the constructor; OnLoad and the parameterless
                // ShowThumbnailImages pass this value on.
                return Convert.ToInt32(ViewState[ConstValues.Key.CurrentPage] ?? 0);
			}
		}

        /// <summary>
        /// Gets the total page.
        /// </summary>
        /// <value>The total page.</value>
		[Category("ImageKit")]
		[Browsable(false)]
		public int TotalPageNo
		{
			get
			{
                return Convert.ToInt32(ViewState[ConstValues.Key.TotalPage] ?? 0);
			}
		}

        /// <summary>
        /// Gets the error status.
        /// </summary>
        /// <value>The error status.</value>
		[Browsable(false)]
		[Category("ImageKit")]
		public Error ErrorStatus 
		{
            get
            {
                // DeleteThumbnailDirectory sets SetCacheDirectory for an unusable cache path,
                // Exception when something throws, and Normal on success.
                if (ViewState[ConstValues.Key.ErrorState] == null) return Error.Normal;
                return (Error)ViewState[ConstValues.Key.ErrorState];
            }
		}

		/// <summary>
		/// Entries written here precede view-state tracking, so they are re-seeded on every request
		/// rather than saved. Values set later in markup or code overwrite them, and the getters'
		/// null fallbacks stay unreached unless an entry is cleared.
		/// </summary>
		public Thumbnail()
		{
			//this line is for exchangeble language of ThumbnailDesigner.
			string culture = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
			// Keeps the first eight characters of the English culture name. "Japanese (Japan)"
			// gives "Japanese", and "English (United States)" gives "English " with its trailing
			// space.
			culture = culture.Substring(0, 8);

			ViewState[ConstValues.Key.EnvLang] = culture.ToUpper();

			//default value
            ViewState[StringTable.LookupStringBj()] = ConstValues.File.Config;
            ViewState[ConstValues.Key.HyperlinkURL] = ConstValues.File.Url;
            ViewState[ConstValues.Key.ShowFileNameText] = ConstValues.File.FileNameExt;
            ViewState[ConstValues.Key.ImageDirectory] = string.Empty;
            ViewState[ConstValues.Key.ThumbnailImageDirectory] = string.Empty;
            ViewState[ConstValues.Key.ImageFileExtension] = ConstValues.Extension.All;
            ViewState[ConstValues.Key.Column] = cColumn;
            ViewState[ConstValues.Key.Row] = cRow;
            ViewState[ConstValues.Key.Width] = cImageWidth;
            ViewState[ConstValues.Key.Height] = cImageHeight;
            ViewState[ConstValues.Key.ShowFileName] = ButtonMode.Hyperlink;
            ViewState[ConstValues.Key.EnableHyperlink] = true;
            ViewState[ConstValues.Key.BevelDepth] = cImageBevelDepth;
            ViewState[ConstValues.Key.BevelWidth] = cImageBevelWidth;
            ViewState[ConstValues.Key.SortDirection] = SortOrder.Ascending;
            ViewState[ConstValues.Key.HyperlinkTarget] = TargetMode._blank;
            ViewState[ConstValues.Key.EnablePaging] = true;
            ViewState[StringTable.LookupStringBp()] = false;
            ViewState[ConstValues.Key.FileNameSetText] = string.Empty;
            ViewState[ConstValues.Key.LocalThumbnailDirectory] = string.Empty;
            ViewState[ConstValues.Key.FileName] = string.Empty;
            ViewState[ConstValues.Key.PageOfMultiPageImage] = 0;
            ViewState[StringTable.LookupStringBl()] = 0;
            ViewState[ConstValues.Key.CurrentPage] = 1;
            ViewState[ConstValues.Key.TotalPage] = 0;
            ViewState[ConstValues.Key.ErrorState] = Error.Normal;
      }
		protected override void OnLoad(EventArgs e)
		{
			// On a postback this is the page restored from view state; on a first request it is
			// the constructor's 1. Showing before base.OnLoad means thumbnails exist before the
			// control's Load handlers run.
			ShowThumbnailPage(Convert.ToInt32(ViewState[ConstValues.Key.CurrentPage].ToString()));
			base.OnLoad(e);
		}

		public bool ShowThumbnailImages()
		{
			return ShowThumbnailPage(Convert.ToInt32(ViewState[ConstValues.Key.CurrentPage].ToString()));
		}
		public bool ShowThumbnailImages(int page)
		{
			// Only the lower bound is clamped here, so 0 or -5 becomes page 1; any upper limit is
			// left to ShowThumbnailPage.
			if (page < 1) page = 1;

			return ShowThumbnailPage(page);
		}

        /// <summary>
        /// Deletes the thumbnail directory.
        /// </summary>
        /// <returns></returns>
        public bool DeleteThumbnailDirectory()
		{
			try
			{
                // Each of the three early exits sets SetCacheDirectory and returns false without
                // touching any file. The exits are a null entry, an empty path, and a mapped
                // folder that doesn't exist.
                if (ViewState[ConstValues.Key.ThumbnailImageDirectory] == null)
                {
                    ViewState[ConstValues.Key.ErrorState] = Error.SetCacheDirectory;
                    return false;
                }
                string ThumbnailImageDirectory = ViewState[ConstValues.Key.ThumbnailImageDirectory].ToString();
                if (ThumbnailImageDirectory.Length < 1)
                {
                    ViewState[ConstValues.Key.ErrorState] = Error.SetCacheDirectory;
                    return false;
                }
                // MapPathSecure turns the virtual path into a physical one. A path it rejects
                // throws and ends in the catch as Error.Exception.
                string full_thumbnail_path = MapPathSecure(ThumbnailImageDirectory);
                if (!System.IO.Directory.Exists(full_thumbnail_path))
                {
                    ViewState[ConstValues.Key.ErrorState] = Error.SetCacheDirectory;
                    return false;
                }

                // Only files matching the cache pattern are removed. Directory.Delete is
                // non-recursive, so any other file or subdirectory makes it throw, which reports
                // Error.Exception after the cache files are already gone.
                string[] cache = System.IO.Directory.GetFiles(full_thumbnail_path, ImageFileType.Cache);
				foreach (string file in cache)
				{
					System.IO.File.Delete(file);
				}
				Directory.Delete(full_thumbnail_path);
                ViewState[ConstValues.Key.ErrorState] = Error.Normal;
			}
			catch
			{
                ViewState[ConstValues.Key.ErrorState] = Error.Exception;
				return false;
			}
			return true;
		}
		
		///<summary>
		///Occurs when the thumbnail is clicked
		///</summary>
		[Category("ImageKit")]
		public event EventHandler Click
		{
			// Synchronized on an instance accessor locks the control itself, so concurrent add and
			// remove calls can't lose a handler. Delegate.Combine with a null field simply returns
			// the new handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				ClickEventHandler = (EventHandler)System.Delegate.Combine(ClickEventHandler, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				ClickEventHandler = (EventHandler)System.Delegate.Remove(ClickEventHandler, value);
			}
		}

        /// <summary>
        /// Called when [click].
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        /// <param name="FileName">Name of the file.</param>
        /// <param name="PageNo">The page no.</param>
		public void OnClick(EventArgs e, string FileName, int PageNo)
		{
			// A null or empty name returns before anything is stored or raised, so FileName and
			// PageOfMultiPageImage keep their previous values.
			if (FileName == null || FileName.Length < 1) return;
			ViewState[ConstValues.Key.FileName] = FileName;
			ViewState[ConstValues.Key.PageOfMultiPageImage] = PageNo;
			// Both values are stored first so that Click handlers can read them through the
			// FileName and PageOfMultiPageImage properties.
			if (ClickEventHandler != null) ClickEventHandler(this, e);
		}

        /// <summary>
        /// Key for the ShowThumbnail handlers in the inherited Events list; being static, every
        /// instance uses the same key.
        /// </summary>
        private static readonly object EventShowThumbnail = new object();

		[Category("ImageKit")]
		public event EventHandler ShowThumbnail
		{
			add { Events.AddHandler(EventShowThumbnail, value); }
			remove { Events.RemoveHandler(EventShowThumbnail, value); }
		}
		protected virtual void OnShowThumbnail(EventArgs e)
		{
			// A disabled control suppresses the event entirely. Handlers are looked up at raise
			// time, so ones added after subscription still run.
			if (Enabled)
			{
				EventHandler handler = (EventHandler)Events[EventShowThumbnail];
				if (handler != null) handler(this, e);
			}
		}

		///<summary>
		///the number of images in condition of ImageFileExtension
		///</summary>
		private int GetImageNumber(string directory, string[] splitExtension)
		{
			// Files are counted with one search per extension, so a repeated extension counts its
			// files twice: "JPG;JPG" over three .jpg files gives 6.
			int counter = 0;
			try
			{
				foreach (string split in splitExtension)
				{
					foreach (string fullPathToImages in Directory.GetFiles(directory, StringTable.LookupStringBs() + split))
					{
						counter ++;
					}
				}
				return counter;
			}
			catch
			{
				// Any failure, such as a missing directory, discards the partial count and returns
				// 0.
				return 0;
			}
		}

		/// <summary>
		/// Makes the thumbnail cache again: one JPEG per image file, or one per page with a "-page"
		/// suffix when EnableMultiPageImage is set and the file has several pages. A file that cannot
		/// be read gets no thumbnail. Then the settings are recorded in the gallery's config file,
		/// which isConfigChanged compares on the next show.
		/// </summary>
		private bool CreateThumbImage()
		{
			// Path mapping, directory creation and old-cache deletion sit outside the per-file
			// try, so their exceptions propagate to the caller.
			string local_image_path = MapPathSecure(ImageDirectory);
			string local_thumbnail_path = MapPathSecure(ThumbnailImageDirectory);
			string[] split_extension = ImageFileExtension.Split(';');
			// CreateDirectory does nothing when the folder exists. The loop then clears
			// cache-pattern files, so thumbnails of removed images don't survive the rebuild.
			Directory.CreateDirectory(local_thumbnail_path);
			foreach (string old in Directory.GetFiles(local_thumbnail_path, ImageFileType.Cache))
			{
				System.IO.File.Delete(old);
			}
			foreach (string split in split_extension)
			{
				foreach (string file in Directory.GetFiles(local_image_path, StringTable.LookupStringBs() + split))
				{
					try
					{
						using (System.Drawing.Image source = System.Drawing.Image.FromFile(file))
						{
							int pages = 1;
							// Frames are split only when multi-page mode is on and the image
							// reports a page dimension. Otherwise a multi-frame file yields one
							// thumbnail of its default frame.
							if (EnableMultiPageImage && Array.IndexOf(source.FrameDimensionsList, FrameDimension.Page.Guid) >= 0)
								pages = source.GetFrameCount(FrameDimension.Page);
							for (int page = 0; page < pages; page++)
							{
								if (pages > 1) source.SelectActiveFrame(FrameDimension.Page, page);
								// "scan.tif" with three pages gives "scan.tif-1", "scan.tif-2" and
								// "scan.tif-3", each followed by the cache extension. A
								// single-page file keeps "scan.tif" plus that extension, so
								// "a.jpg" and "a.png" don't collide.
								string name = Path.GetFileName(file) + (pages > 1 ? "-" + (page + 1) : "") + ImageFileType.CacheExtension;
								using (System.Drawing.Bitmap thumb = DrawThumbImage(source))
								{
									thumb.Save(Path.Combine(local_thumbnail_path, name), ImageFormat.Jpeg);
								}
							}
						}
					}
					catch (Exception)
					{
						// A file that fails to load, draw or save is skipped, and any pages it
						// already saved stay in the cache.
						continue;
					}
				}
			}
			// The config goes into the image directory, not the thumbnail directory, on the same
			// path that isConfigChanged rebuilds. Without a WriteStartDocument call, no XML
			// declaration is emitted.
			XmlTextWriter xml_writer = new XmlTextWriter(local_image_path + StringTable.LookupStringBi() + ConfigFile, System.Text.Encoding.UTF8);
			xml_writer.WriteStartElement(typeof(Thumbnail).Name);
			// The count comes from a fresh directory listing, so files skipped above as unreadable
			// are still counted.
			xml_writer.WriteElementString(StringTable.LookupStringBl(), GetImageNumber(local_image_path, split_extension).ToString());
			xml_writer.WriteElementString(StringTable.LookupStringBm(), ImageHeight.ToString());
			xml_writer.WriteElementString(StringTable.LookupStringMu(), ImageWidth.ToString());
			xml_writer.WriteElementString(StringTable.LookupStringBn(), RowNumber.ToString());
			xml_writer.WriteElementString(StringTable.LookupStringBo(), ColumnNumber.ToString());
			xml_writer.WriteElementString(StringTable.LookupStringBp(), EnableMultiPageImage.ToString());
			xml_writer.WriteEndElement();
			xml_writer.Close();
			return true;
		}

		/// <summary>
		/// Reads the config saved by CreateThumbImage and returns true when any recorded value
		/// differs from its argument. For example, a stored height of 100 against a height argument
		/// of 120 gives true.
		/// </summary>
		private bool isConfigChanged(string local_image_path, int imageNumber, int height, int width, int row, int column, bool enableMultiPageImage)
		{
			XmlTextReader xml_reader = null;

			try
			{
				bool modify_flag = false;
				string setting_image_number = "";
				string setting_height = "";
				string setting_width = "";
				string setting_row = "";
				string setting_column = "";
				string setting_multi_page = "";

				// The path joins the image directory, the StringTable separator and the ConfigFile
				// key, matching the one CreateThumbImage writes.
				xml_reader = new XmlTextReader(local_image_path + StringTable.LookupStringBi() + ViewState[StringTable.LookupStringBj()].ToString());
				// A null XmlResolver stops the reader from fetching any external DTD or entity
				// that the file refers to.
				xml_reader.XmlResolver = null;

				xml_reader.WhitespaceHandling = WhitespaceHandling.None;
				while (xml_reader.Read())
				{
					if (xml_reader.NodeType == XmlNodeType.Element)
					{
						// Elements are matched by local name at any depth. ReadString takes the
						// element's text, and an element appearing twice keeps its last value.
						if (xml_reader.LocalName.Equals(StringTable.LookupStringBl()))
							setting_image_number = xml_reader.ReadString();
						else if (xml_reader.LocalName.Equals(StringTable.LookupStringBm()))
							setting_height = xml_reader.ReadString();
						else if (xml_reader.LocalName.Equals(StringTable.LookupStringMu()))
							setting_width = xml_reader.ReadString();
						else if (xml_reader.LocalName.Equals(StringTable.LookupStringBn()))
							setting_row = xml_reader.ReadString();
						else if (xml_reader.LocalName.Equals(StringTable.LookupStringBo()))
							setting_column = xml_reader.ReadString();
						else if (xml_reader.LocalName.Equals(StringTable.LookupStringBp()))
							setting_multi_page = xml_reader.ReadString();
					}
				}
				xml_reader.Close();
				// An element missing from the file leaves its string empty, and converting ""
				// throws. Convert.ToBoolean accepts the "True" or "False" text that bool.ToString
				// wrote.
				if (Convert.ToInt32(setting_image_number) != imageNumber) modify_flag = true;
				if (Convert.ToInt32(setting_height) != height) modify_flag = true;
				if (Convert.ToInt32(setting_width) != width) modify_flag = true;
				if (Convert.ToInt32(setting_row) != row) modify_flag = true;
				if (Convert.ToInt32(setting_column) != column) modify_flag = true;
				if (Convert.ToBoolean(setting_multi_page) != enableMultiPageImage) modify_flag = true;

				return modify_flag;
			}
			catch
			{
				// Any failure, including a missing config file, malformed XML or an unparsable
				// value, closes the reader and returns false, the same answer as an unchanged
				// config.
				if (xml_reader != null) xml_reader.Close();

				return false;
			}
		}
	}
}
