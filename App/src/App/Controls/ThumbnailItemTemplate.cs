using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Gartavan.ImageKit.Web;
using Gartavan.ImageKit.Web.Resources;
using System.Xml;
namespace App.Controls
{
	/// <summary>
	/// Create a custom thumbnail template for a DataList control.
	/// </summary>
	internal class ThumbnailItemTemplate : ITemplate
    {
		#region Property Declarations

		private string theoriginalpath;
		private string theimagepath;
		private string thethumbpath;
		private string theFileNameTextFile;
		private string theHyperLinkFile;
		private string thesetText;
		private bool enableHyperLink;
		private ButtonMode mode;
		private int imageWidth;
		private DataList TheDataList=null;
		private TargetMode theTargetMode;

		#endregion

		#region Constructor
		public ThumbnailItemTemplate(string PhysicalImageDirectory, string ImageDirectory, string ThumbnailImageDirectory, ButtonMode ShowFileName, bool EnableHyperLink, TargetMode HyperlinkTarget, int Imagewidth, string FileNameSetText, string HyperLinkFile, string ShowFileNameText, Object TheObject)
		{
			//Assign local variables
			this.theoriginalpath	= PhysicalImageDirectory;
			this.theimagepath		= ImageDirectory;
			this.thethumbpath		= ThumbnailImageDirectory;
			this.mode				= ShowFileName;
			this.enableHyperLink	= EnableHyperLink;
			this.imageWidth				= Imagewidth;
			this.TheDataList		= (DataList)TheObject;
			this.thesetText			= FileNameSetText;
			this.theHyperLinkFile		= HyperLinkFile;
			theTargetMode			= HyperlinkTarget;
			this.theFileNameTextFile		= ShowFileNameText;
		}
		#endregion

		#region InstantiateIn
		/// <summary>
		/// Instantiates a new Hyperlink object and bind up the DataBinding event
		/// Checks if the ShowFileName Property of Thumbnail control is not ButtonMode.None and
		///	instantiates a new Panel object if true
		/// </summary>
		public void InstantiateIn(Control datalistitem)
		{
			HyperLink tDataListItemHyperLink = new HyperLink();
			// NotSet maps to an empty Target so no target attribute is forced; every other value
			// is passed by its enum name.
			if(theTargetMode.ToString() == TargetMode.NotSet.ToString())
			{
				tDataListItemHyperLink.Target			= "";
			}
			else
			{
				tDataListItemHyperLink.Target			= theTargetMode.ToString();
			}
			tDataListItemHyperLink.DataBinding += new EventHandler(BindThumbnailLink);
			datalistitem.Controls.Add(tDataListItemHyperLink);
			// With None no caption panel is created, so BindPanelText never runs for that item.
			if(this.mode.ToString()!=ButtonMode.None.ToString())
			{
				Panel TheDataListItemPanel = new Panel();
				TheDataListItemPanel.DataBinding += new EventHandler(BindPanelText);
				TheDataListItemPanel.HorizontalAlign = HorizontalAlign.Center;
				// The caption panel is as wide as the image width passed in, so captions line up
				// under their thumbnails.
				TheDataListItemPanel.Width = Unit.Pixel(this.imageWidth);
				datalistitem.Controls.Add(TheDataListItemPanel);
			}
		}
		#endregion

		#region DataListItemHyperLink_DataBinding
		/// <summary>
		/// To create a HyperLink object that sets the ImageUrl property to ThumbnailPath and image path
		/// and  the NavigateUrl property to ImageDirectory or Getting the NavigateUrl from Xml file
		/// if that is not given through MetaData.
		/// Creates the image object to set the path for Thumbnail image according to the Image name
		/// </summary>
        public void BindThumbnailLink(Object sender, EventArgs e) 
		{
			HyperLink tDataListItemHyperLink				= (HyperLink)sender; 
			DataListItem tTheDataListItem					= (DataListItem)tDataListItemHyperLink.NamingContainer;
			string tOriginalImageName						= "";
			string tLargeImageName							= "";
			string tMetaDataName							= "";
			
			try
			{
				// Cleared first so a disabled list or a disabled link leaves the thumbnail without
				// a target.
				tDataListItemHyperLink.NavigateUrl			= "";
				if(enableHyperLink)
				{
					ParseImageName(tTheDataListItem, ref tOriginalImageName, ref tLargeImageName, ref tMetaDataName);
					if(TheDataList.Enabled)
					{
						string lstrFilePath = theoriginalpath+StringTable.LookupStringBi()+theHyperLinkFile;
						if(File.Exists(lstrFilePath))
						{
							XmlTextReader tXmlTextRdr = new XmlTextReader(lstrFilePath);
							// A null resolver stops the reader from fetching external entities or
							// DTDs named in the file.
							tXmlTextRdr.XmlResolver				= null;
							tXmlTextRdr.WhitespaceHandling		= WhitespaceHandling.None;
							while (tXmlTextRdr.Read())
							{
								if (tXmlTextRdr.NodeType == XmlNodeType.Element)
								{
									// Elements are matched by the image name without extension and
									// metadata suffix; the first match wins and its text is the
									// link.
									if(tXmlTextRdr.LocalName.Equals(tLargeImageName))
									{
										tDataListItemHyperLink.NavigateUrl	= tXmlTextRdr.ReadString();
										break;
									}
								}
							}
							tXmlTextRdr.Close();
							// An empty or missing XML entry falls back to the full image under the
							// image directory.
							if(tDataListItemHyperLink.NavigateUrl=="")
							{
								tDataListItemHyperLink.NavigateUrl	= theimagepath+StringTable.LookupStringBi()+tOriginalImageName;
							}
						}
						else
						{
							tDataListItemHyperLink.NavigateUrl	= theimagepath+StringTable.LookupStringBi()+tOriginalImageName;
						}
					}
				}
			}
			catch
			{
				return;
			}
			Image tDataListItemImage							= new Image();
			// The thumbnail keeps the full file name, extension included, unlike the names used
			// for XML lookup.
			tDataListItemImage.ImageUrl							= thethumbpath+StringTable.LookupStringBi()+Path.GetFileName(tTheDataListItem.DataItem.ToString());
			tDataListItemHyperLink.Controls.Add(tDataListItemImage);
		}
		#endregion 

		#region Panel_DataBinding
		///<summary>
		///To create a Label or Button object and sets the text property to the Image name
		/// <para>
		/// Setting the text property to the attachment image name is done at runtime, the image name is
		/// obtained from the Xml file if that is not given through MetaData.The text property of
		/// object is determined based on the ShowFileName property 
		/// </para>
		/// </summary>
        public void BindPanelText(Object sender, EventArgs e) 
		{
			Panel tDataListItemPanel				= (Panel)sender; 
			DataListItem tTheDataListItem			= (DataListItem)tDataListItemPanel.NamingContainer;
			HyperButton captionButton						= new HyperButton();
			string tOriginalImageName				= "";
			string tLargeImageName					= "";
			string tMetaDataName					= "";

			try
			{
				ParseImageName(tTheDataListItem, ref tOriginalImageName, ref tLargeImageName, ref tMetaDataName);
				
				captionButton.Text_Event					= tOriginalImageName;
				string lstrFilePath = theoriginalpath+StringTable.LookupStringBi()+theFileNameTextFile;
				if(File.Exists(lstrFilePath))
				{
					captionButton.Text_Show				= "";
					XmlTextReader tXmlTextRdr = new XmlTextReader(lstrFilePath);
					tXmlTextRdr.XmlResolver			= null;
					tXmlTextRdr.WhitespaceHandling	= WhitespaceHandling.None;
					while (tXmlTextRdr.Read())
					{
						if (tXmlTextRdr.NodeType == XmlNodeType.Element)
						{
							if(tXmlTextRdr.LocalName.Equals(tLargeImageName))
							{
								captionButton.Text_Show	= tXmlTextRdr.ReadString();
								break;
							}
						}
					}
					tXmlTextRdr.Close();
					
					// Caption order: XML text, then the fixed text if it is not empty, then the
					// parsed file name.
					if(captionButton.Text_Show=="")
					{
						captionButton.Text_Show			= tLargeImageName;
						if(thesetText.Length>0)
						{
							captionButton.Text_Show		= thesetText;
						}
					}
				}
				else
				{
					captionButton.Text_Show				= tLargeImageName;
					if(thesetText.Length>0)
					{
						captionButton.Text_Show			= thesetText;
					}
				}
			}
			catch
			{
				return;
			}
			
			captionButton.ClickTarget = (Thumbnail)TheDataList;
			// A metadata suffix that is not numeric, for example "photo-abc.jpg", leaves the item
			// without a caption.
			try
			{
				captionButton.Number						= Convert.ToInt32(tMetaDataName); 
			}
			catch
			{
				return;
			}
			//If TheDataList.Enabled equal false then only Label object should be displayed
			if(TheDataList.Enabled)
			{
				captionButton.Mode						= mode;
			}
			else
			{
				captionButton.Mode						= ButtonMode.Label;
			}
			tDataListItemPanel.Controls.Add(captionButton);
		}
		#endregion

		#region ParseImageName
		/// <summary>
		/// Get the original image name, the large image name (name in Xml) and the Metadata number of the DataList item
		/// </summary>
		public void ParseImageName(DataListItem item, ref string originalName, ref string largeName, ref string metaDataName)
		{
			try
			{
				largeName		= Path.GetFileName(item.DataItem.ToString());
				// Drops the extension: "cat-12.jpg" gives "cat-12"; "x.jpeg" gives "x".
				largeName		= Path.GetFileNameWithoutExtension(largeName);
				originalName	= largeName;
				metaDataName	= Resource._1;
				int dotIndex	= largeName.LastIndexOf('.');
				int dashIndex	= largeName.LastIndexOf('-');
				// A dash after the last dot marks a metadata suffix: "cat-12" gives number "12"
				// and original name "cat". With no dash, dashIndex is -1 and nothing is split.
				if(dashIndex>dotIndex)
				{
					metaDataName	= largeName.Substring(dashIndex+1);
					originalName	= largeName.Remove(dashIndex,originalName.Length-dashIndex);
				}
			}
			catch
			{
				originalName	= "";
				largeName		= "";
				metaDataName	= Resource._1;
			}

		}
		#endregion

    }
}
