using System;
using System.Collections;
using System.IO;
using System.Web.UI.WebControls;
using App.Controls;

namespace Gartavan.ImageKit.Web
{
	public partial class Thumbnail
	{
		/// <summary>
		/// Shows one page of the gallery. The thumbnail cache is made again when it is missing, when
		/// the gallery's config file is missing, or when the config file records other settings than
		/// the current ones. The cache files are sorted by name, the page's slice (ColumnNumber by
		/// RowNumber; all of them with paging off or no rows) is bound, and a pager is added when
		/// there is more than one page.
		/// </summary>
		private bool ShowThumbnailPage(int page)
		{
			try
			{
				if (ThumbnailImageDirectory.Length < 1)
				{
					ViewState[ConstValues.Key.ErrorState] = Error.SetCacheDirectory;
					return false;
				}
				string local_image_path = MapPathSecure(ImageDirectory);
				string local_thumbnail_path = MapPathSecure(ThumbnailImageDirectory);
				ViewState[ConstValues.Key.LocalThumbnailDirectory] = local_thumbnail_path;
				int image_number = GetImageNumber(local_image_path, ImageFileExtension.Split(';'));
				if (!Directory.Exists(local_thumbnail_path)
					|| !System.IO.File.Exists(local_image_path + StringTable.LookupStringBi() + ConfigFile)
					|| isConfigChanged(local_image_path, image_number, ImageHeight, ImageWidth, RowNumber, ColumnNumber, EnableMultiPageImage))
				{
					if (!CreateThumbImage()) return false;
				}

				ArrayList thumbs = new ArrayList(Directory.GetFiles(local_thumbnail_path, ImageFileType.Cache));
				if (SortDirection != SortOrder.None) thumbs.Sort(new SortOrderComparer(SortDirection));
				int per_page = ColumnNumber * RowNumber;
				if (!EnablePaging || per_page < 1) per_page = Math.Max(1, thumbs.Count);
				int total_page = Math.Max(1, (thumbs.Count + per_page - 1) / per_page);
				if (page > total_page) page = total_page;
				if (page < 1) page = 1;

				ViewState[StringTable.LookupStringBl()] = thumbs.Count;
				ViewState[ConstValues.Key.CurrentPage] = page;
				ViewState[ConstValues.Key.TotalPage] = total_page;
				RepeatColumns = ColumnNumber;
				ItemTemplate = new ThumbnailItemTemplate(local_image_path, ImageDirectory, ThumbnailImageDirectory, ShowFileName, EnableHyperLink, HyperlinkTarget, ImageWidth, FileNameSetText, HyperLinkURLFile, ShowFileNameText, this);
				ShowFooter = EnablePaging && total_page > 1;
				if (ShowFooter) FooterTemplate = new PagerTemplate(total_page, page, (string)ViewState[ConstValues.Key.EnvLang]);
				int first = (page - 1) * per_page;
				DataSource = thumbs.GetRange(first, Math.Min(per_page, thumbs.Count - first));
				DataBind();
				ViewState[ConstValues.Key.ErrorState] = Error.Normal;
			}
			catch
			{
				ViewState[ConstValues.Key.ErrorState] = Error.Exception;
				return false;
			}
			OnShowThumbnail(EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// One thumbnail: the image fitted into ImageWidth by ImageHeight inside a raised bevel
		/// ImageBevelWidth wide, lit from the top left, its contrast set by ImageBevelDepth.
		/// </summary>
		private System.Drawing.Bitmap DrawThumbImage(System.Drawing.Image source)
		{
			int width = Math.Max(1, ImageWidth);
			int height = Math.Max(1, ImageHeight);
			int bevel = ImageBevelWidth;
			System.Drawing.Bitmap thumb = new System.Drawing.Bitmap(width, height);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
			{
				g.Clear(System.Drawing.Color.White);
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				double rate = Math.Min((double)(width - 2 * bevel) / source.Width, (double)(height - 2 * bevel) / source.Height);
				int w = Math.Max(1, (int)(source.Width * rate));
				int h = Math.Max(1, (int)(source.Height * rate));
				g.DrawImage(source, (width - w) / 2, (height - h) / 2, w, h);
				int alpha = ImageBevelDepth * 25;
				using (System.Drawing.Pen light = new System.Drawing.Pen(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.White)))
				using (System.Drawing.Pen dark = new System.Drawing.Pen(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Black)))
				{
					for (int i = 0; i < bevel; i++)
					{
						g.DrawLine(light, i, i, width - 1 - i, i);
						g.DrawLine(light, i, i, i, height - 1 - i);
						g.DrawLine(dark, i, height - 1 - i, width - 1 - i, height - 1 - i);
						g.DrawLine(dark, width - 1 - i, i, width - 1 - i, height - 1 - i);
					}
				}
			}
			return thumb;
		}

		/// <summary>
		/// A pager link asks for another page.
		/// </summary>
		protected override void OnItemCommand(DataListCommandEventArgs e)
		{
			base.OnItemCommand(e);
			if (e.CommandName == ConstValues.Key.CurrentPage) ShowThumbnailImages(Convert.ToInt32(e.CommandArgument));
		}
	}
}
