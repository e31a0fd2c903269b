using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using ijkEffect = Gartavan.ImageKit;
namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// The CEffect class provides the effect method.
	/// </summary>
	public class CEffect : IDisposable
	{
		#region field

		private bool isDisposed;
		private ImageKit imageKit;
		internal ijkEffect.Effect effect;
		/// <summary>
		/// Holds a result only after a run with DestinationAsImageKitImage false. It is disposed
		/// and cleared once a later run writes into the kit.
		/// </summary>
		private Image destinationImage;
		/// <summary>
		/// Defaults to true, so results replace the kit image. When false, results are cloned into
		/// DestinationImage and the kit image is left unchanged.
		/// </summary>
		private bool destinationAsImageKitImage = true;
		
		#endregion



		#region constructor

		/// <summary>
		/// A constructor.
		/// </summary>
		public CEffect(ImageKit ik)
		{
			imageKit=ik;
			effect=new ijkEffect.Effect();
			// Progress events from effect are forwarded to imageKit.OnProgress. The handler is never
			// detached in this class.
			effect.Progress += new ijkEffect.ProgressEventHandler(OnProgress);
		}


		/// <summary>
		/// A destructor.
		/// </summary>
		~CEffect()
		{
			// The finalizer only drops the reference and disposes nothing.
			effect=null;
		}


		/// <summary>
		/// Releases the unmanaged resources used by an application and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if(this.isDisposed)
				return;
						
			// Only the effect reference is dropped here. Masks, the source image and
			// destinationImage are not disposed by this method. Any public method called
			// afterwards dereferences the null effect and throws NullReferenceException.
			effect=null;   
			
			isDisposed=true;
		}

		


		/// <summary>
		/// Releases all resources used by a CEffect.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		#endregion
		
		#region public property

		/// <summary>
		/// Gets or set the DestinationAsImageKitImage property.
		/// </summary>
		public bool DestinationAsImageKitImage
		{
			get{return destinationAsImageKitImage;}
			set{destinationAsImageKitImage=value;}
		}
	

		/// <summary>
		/// Gets the DestinationImage property.
		/// </summary>
		public Image DestinationImage
		{
			// The image returned here is disposed by this object when a later effect succeeds in
			// kit mode.
			get{return destinationImage;}
		}


		/// <summary>
		/// Gets or set the SourceMask property.
		/// </summary>
		public Image SourceMask
		{
			get{return effect.SourceMask;}
			set
			{
				// The setter takes ownership of the assigned image. The mask held before is
				// disposed, so an image must not be used again once another one has replaced it.
				if(effect.SourceMask!=null && effect.SourceMask!=value)
				{
					effect.SourceMask.Dispose();
				}
				effect.SourceMask=value;
			}
		}
		

		/// <summary>
		/// Gets or set the DestinationMask property.
		/// </summary>
		public Image DestinationMask
		{
			get{return effect.DestinationMask;}
			set
			{
				// Same ownership rule as SourceMask: the previous mask is disposed on every
				// assignment of another image.
				if(effect.DestinationMask!=null && effect.DestinationMask!=value)
				{
					effect.DestinationMask.Dispose();
				}
				effect.DestinationMask=value;
			}
		}


		/// <summary>
		/// Gets or set the SelectMode property.
		/// </summary>
		public AreaSelectMode SelectMode
		{
			// These selection settings live on the shared effect object and stay in force for
			// every later effect call until changed.
			get{return effect.SelectMode;}
			set{effect.SelectMode=value;}
		}


		/// <summary>
		/// Gets or set the Inside property.
		/// </summary>
		public bool Inside
		{
			get{return effect.Inside;}
			set{effect.Inside=value;}
		}


		/// <summary>
		/// Gets or set the Point property.
		/// </summary>
		public Point[] Point
		{
			get{return effect.Point;}
			set{effect.Point=value;}
		}


		/// <summary>
		/// Gets or set the Rect property.
		/// </summary>
		public Rectangle Rect
		{
			get{return effect.Rect;}
			set{effect.Rect=value;}
		}
		
		#endregion


		#region public method

		/// <summary>
		/// Sets image brightness.
		/// </summary>
		/// <param name="level">Brittle level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetBrightness(int level)
		{
			// Every effect follows the same order: check the image, PrepareSource to hand the
			// current image to effect, run the effect, then UpdateImage to store the result and
			// report the status. Skipping PrepareSource would make the effect work on whatever
			// image an earlier call left.
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}
			
			bool flg=false;

			PrepareSource();
			flg=effect.SetBrightness(level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets image contrast.
		/// </summary>
		/// <param name="level">Contrast level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetContrast(int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.SetContrast(level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Performs an Affine transfom.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Affine()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Affine();

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Performs an antialias manipulation.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool AntiAlias()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.AntiAlias();

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Auto choice range of image.
		/// </summary>
		/// <param name="red">Color for red (0 to 255).</param>
		/// <param name="green">Color for green (0 to 255).</param>
		/// <param name="blue">Color for blue (0 to 255).</param>
		/// <param name="mode">Choice mode.</param>
		/// <param name="level">Sets degree of accuracy (0 to 100)</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool AutoSelectImage(Byte red,Byte green,Byte blue,int mode,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.AutoSelectImage(red,green,blue,mode,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets image blur level. 
		/// </summary>
		/// <param name="level">Blur level (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Blur(int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}
			
			bool flg=false;

			PrepareSource();
			flg=effect.Blur(level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Performs an canvas manipulation.
		/// </summary>
		/// <param name="direction">Canvas size direction.</param>
		/// <param name="depth">Depth of canvas.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Canvas(int direction,int depth)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Canvas(direction,depth);

			flg=UpdateImage(flg);

			return flg;
		}
		

		/// <summary>
		/// De-slope.
		/// </summary>
		/// <param name="bWhite">Color of end.(false is black.)</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Deskew(bool bWhite)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Deskew(bWhite);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws a glass tile.
		/// </summary>
		/// <param name="xSize">X-axis of the size is tiled.</param>
		/// <param name="ySize">Y-axis of the size is tiled.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool GlassTile(int xSize,int ySize)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.GlassTile(xSize,ySize);

			flg=UpdateImage(flg);

			return flg;
		}
	
	
		/// <summary>
		/// Checks secret image.
		/// </summary>
		/// <param name="keyImage">Key image.</param>
		/// <param name="secretImage">Secret image.</param>
		/// <param name="level">Sets degree of accuracy (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool CheckSecretImage(Image keyImage,Image secretImage,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			// With imageKit.ImageState above 1 this returns false without setting imageKit.ou or reporting
			// a status.
			if(imageKit.ImageState>1)
			{
				return false;
			}
			
			// No PrepareSource: the effect works on the two images passed in, and imageKit.ou is
			// not reset to Success first.
			flg=effect.CheckSecretImage(keyImage,secretImage,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Adjusts a color.
		/// </summary>
		/// <param name="level">Chroma level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetChroma(int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.SetChroma(level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Adjusts a color.
		/// </summary>
		/// <param name="level">Chroma level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Chroma(int level)
		{
			// Hidden from IntelliSense by EditorBrowsable. It delegates to SetChroma so both names
			// behave identically.
			return SetChroma(level);
		}


		/// <summary>
		/// Conversion of image colors.
		/// </summary>
		/// <param name="pixelType">The number of colors.</param>
		/// <param name="fixPalette">This is true, there is an inconsistency in the palette when they are different colors.</param>
		/// <param name="dithering">Sets dithering.</param>
		/// <param name="level">Dithering level (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool ConvertColor(int pixelType,bool fixPalette,bool dithering,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.ConvertColor(pixelType,fixPalette,dithering,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets the custom filter data.
		/// </summary>
		/// <param name="matrix">Factor.</param>
		/// <param name="div">Divisor for level.</param>
		/// <param name="level">Level (0 to 100).</param>
		/// <param name="red">Sets effect of red color.</param>
		/// <param name="green">Sets effect of green color.</param>
		/// <param name="blue">Sets effect of blue color.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool CustomFilter(int[,] matrix,int div,int level,bool red,bool green,bool blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.CustomFilter(matrix,div,level,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}
	
	
		/// <summary>
		/// Cuts image rectangee.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool CutRectImage()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.CutRectImage();

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws embossed imaging.
		/// </summary>
		/// <param name="pattern">Emboss pattern (0 to 15).</param>
		/// <param name="edge">Edge level (0 to 100).</param>
		/// <param name="level">Blur level (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Emboss(int pattern,int edge,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Emboss(pattern,edge,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Ends access of the bitmap of source image.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool EndBitmapAccess()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;			

			// No PrepareSource here: the image edited since StartBitmapAccess must stay in
			// effect.SourceImage so UpdateSourceImage can copy it back.
			flg=effect.EndBitmapAccess(imageKit.m_nIndex);
			imageKit.ou=effect.ErrorStatus;

			// The method returns effect's own result, not the value UpdateSourceImage returns.
			UpdateSourceImage(flg);

			return flg;
		}


		/// <summary>
		/// Gets the bitmap pixel.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="palette">Palette image.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool GetBitmapPixel(int x,int y,ref Byte palette,ref Byte red,ref Byte green,ref Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			// Pixel reads skip PrepareSource, so the kit image is neither replaced nor disposed by
			// a read.
			bool flg=effect.GetBitmapPixel(imageKit.m_nIndex,x,y,ref palette,ref red,ref green,ref blue);
			imageKit.ou=effect.ErrorStatus;		

			return flg;
		}
	

		/// <summary>
		/// Gets the bitmap pixel.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="palette">Palette image.</param>
		/// <param name="alpha">Value of alpha.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool GetBitmapPixel(int x,int y,ref Byte palette,ref Byte alpha,ref Byte red,ref Byte green,ref Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			// Unlike the six-argument overload, this one leaves imageKit.ou unchanged.
			return effect.GetBitmapPixel(imageKit.m_nIndex,x,y,ref palette,ref alpha,ref red,ref green,ref blue);
		}


		/// <summary>
		/// Lays upper image on lower image.
		/// </summary>
		/// <param name="bottomImage">Lower image.</param>
		/// <param name="topImage">Top image.</param>
		/// <param name="transLevel">Transparent level(0 to 100).</param>
		/// <param name="transColor">Transparent color.</param>
		/// <param name="transRed">value of red.</param>
		/// <param name="transGreen">Value of green.</param>
		/// <param name="transBlue">Value of blue.</param>
		/// <param name="backRed">value of red.</param>
		/// <param name="backGreen">Value of green.</param>
		/// <param name="backBlue">Value of blue.</param>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="clip">Clip.</param>
		/// <param name="alpha">alpha flag.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Layer(Image bottomImage,Image topImage,int transLevel,bool transColor,Byte transRed,Byte transGreen,Byte transBlue,Byte backRed,Byte backGreen,Byte backBlue,int x,int y,bool clip,bool alpha)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			// No PrepareSource: the effect works on the two images passed in, while
			// effect.SourceImage and imageKit.ou keep what an earlier call left.
			flg=effect.Layer(bottomImage,topImage,transLevel,transColor,transRed,transGreen,transBlue,backRed,backGreen,backBlue,x,y,clip,alpha);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws a lens.
		/// </summary>
		/// <param name="refract">Lens index.</param>
		/// <param name="backColor">True is background color effect is valid.</param>
		/// <param name="red">Background color for red.</param>
		/// <param name="green">Background color for green.</param>
		/// <param name="blue">Background color for blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Lens(double refract,bool backColor,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Lens(refract,backColor,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Combines the RGBA image(four bitmabp) from one image.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool CombineRGBAImage()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.CombineRGBAImage();

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws a mosaic.
		/// </summary>
		/// <param name="xSize">X-axis size.</param>
		/// <param name="ySize">Y-axis size.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Mosaic(int xSize,int ySize)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Mosaic(xSize,ySize);

			flg=UpdateImage(flg);

			return flg;		
		}


		/// <summary>
		/// Draws the motion blur image. 
		/// </summary>
		/// <param name="mode">Motion type.</param>
		/// <param name="length">Setlength of blur.</param>
		/// <param name="angle">Sets angle of motion blur.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool MotionBlur(int mode,int length,int angle)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.MotionBlur(mode,length,angle);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Performs oil painting operations on a raster image.
		/// </summary>
		/// <param name="mode">Sets paint mode.</param>
		/// <param name="size">Sets paint size.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool OilPaint(int mode,int size)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.OilPaint(mode,size);

			flg=UpdateImage(flg);

			return flg;		
		}


		/// <summary>
		/// Sorts by palette using usles an outline.
		/// </summary>
		/// <param name="plane">Plane.</param>
		/// <param name="mode">Mode.</param>
		/// <param name="level">Level (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Outline(int plane,int mode,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Outline(plane,mode,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Connects image.
		/// </summary>
		/// <param name="bottomImage">Source image.</param>
		/// <param name="topImage">Destination image.</param>
		/// <param name="cutMode">Cut mode.</param>
		/// <param name="x11">X coordinate.</param>
		/// <param name="y11">Y coordinate.</param>
		/// <param name="x12">X coordinate.</param>
		/// <param name="y12">Y coordinate.</param>
		/// <param name="x21">X coordinate.</param>
		/// <param name="y21">Y coordinate.</param>
		/// <param name="x22">X coordinate.</param>
		/// <param name="y22">Y coordinate.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Panorama(Image bottomImage,Image topImage,int cutMode,int x11,int y11,int x12,int y12,int x21,int y21,int x22,int y22,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			// As in Layer, the images come from the arguments, and PrepareSource is not called.
			flg=effect.Panorama(bottomImage,topImage,cutMode,x11,y11,x12,y12,x21,y21,x22,y22,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Pastes image.
		/// </summary>
		/// <param name="bottomImage">Lower image.</param>
		/// <param name="angle">Angle.</param>
		/// <param name="xTurn">Turn X coordinate.</param>
		/// <param name="yTurn">Turn Y coordinate.</param>
		/// <param name="transLevel">Transparent level(0 to 100).</param>
		/// <param name="transColor">True is effective.</param>
		/// <param name="transRed">Transparent color for red</param>
		/// <param name="transGreen">Transparent color for green.</param>
		/// <param name="transBlue">Transparent color for blue.</param>
		/// <param name="backRed">Background color for red.</param>
		/// <param name="backGreen">Background color for green.</param>
		/// <param name="backBlue">Background color for blue.</param>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="clip">True to valid a clip.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool PasteImage(Image bottomImage,int angle,bool xTurn,bool yTurn,int transLevel,bool transColor,Byte transRed,Byte transGreen,Byte transBlue,Byte backRed,Byte backGreen,Byte backBlue,int x,int y,bool clip)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			// Unlike Layer, this calls PrepareSource, so the current kit image is supplied to
			// effect alongside bottomImage.
			PrepareSource();
			flg=effect.PasteImage(bottomImage,angle,xTurn,yTurn,transLevel,transColor,transRed,transGreen,transBlue,backRed,backGreen,backBlue,x,y,clip);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Fixes a red-eye.
		/// </summary>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <param name="level">Degreee of accuracy (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RemoveRedEye(Byte red,Byte green,Byte blue,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RedEyeRemoval(red,green,blue,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Fixes a red-eye.
		/// </summary>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <param name="level">Degreee of accuracy (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool RedEyeRemoval(Byte red,Byte green,Byte blue,int level)
		{
			// Hidden old name. It delegates to RemoveRedEye so both stay identical.
			return RemoveRedEye(red,green,blue,level);
		}


		/// <summary>
		/// Removes noise.
		/// </summary>
		/// <param name="mode">Mode.</param>
		/// <param name="level">Level.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RemoveNoise(int mode,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RemoveNoise(mode,level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Changes image size.
		/// </summary>
		/// <param name="xSize">X-axis side length.</param>
		/// <param name="ySize">Y-axis side length.</param>
		/// <param name="mode">Enlargement mode.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Resize(int xSize,int ySize,bool mode)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}
		
			bool flg=false;

			PrepareSource();
			flg=effect.Resize(xSize,ySize,mode);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets RGB gamma.
		/// </summary>
		/// <param name="red">Gamma for red (0 to 10).</param>
		/// <param name="green">Gamma for green (0 to 10).</param>
		/// <param name="blue">Gamma for blue (0 to 10).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RGBGamma(double red,double green,double blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RGBGamma(red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets RGB level.
		/// </summary>
		/// <param name="red">Red level (-100 to 100).</param>
		/// <param name="green">Green level level (-100 to 100).</param>
		/// <param name="blue">Blue level level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RGBLevel(int red,int green,int blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RGBLevel(red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Reverses Gamma.
		/// </summary>
		/// <param name="red">Reverse flag for red.</param>
		/// <param name="green">Reverse flag for green.</param>
		/// <param name="blue">Reverse flag for blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RGBReverse(bool red,bool green,bool blue)
		{
			// Unlike every other effect here, this one also proceeds when imageKit.rn is set, as
			// long as imageKit.rr is set too.
			if(imageKit.rn && !imageKit.rr)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RGBReverse(red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets RGB spline.
		/// </summary>
		/// <param name="spline">Points.</param>
		/// <param name="red">True is red is affected.</param>
		/// <param name="green">True is green is affected.</param>
		/// <param name="blue">True is blue is affected.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool RGBSpline(Point[] spline,bool red,bool green,bool blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.RGBSpline(spline,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}
		
		
		/// <summary>
		/// Ripples an image.
		/// </summary>
		/// <param name="amplitude">Amplitude of wave.</param>
		/// <param name="waveLength">Wavelength of wave.</param>
		/// <param name="phase">Phase of wave.</param>
		/// <param name="smear">Edge effect.</param>
		/// <param name="reflective">Rotation (false is clockwise.).</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Ripple(double amplitude,double waveLength,double phase,bool smear,bool reflective,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Ripple(amplitude,waveLength,phase,smear,reflective,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


        /// <summary>
        /// Rotates an image.
        /// </summary>
        /// <param name="angle">Rotation angle.</param>
        /// <param name="xTurn">Vertical mirror flag.</param>
        /// <param name="yTurn">Horizontal mirror flag.</param>
        /// <param name="mode">Antialias mode.</param>
        /// <param name="red">Red value of background color.</param>
        /// <param name="green">Green value of background color.</param>
        /// <param name="blue">Blue value of background color.</param>
        /// <param name="clip">Enables the clip.</param>
        /// <returns>If a method is successed, a return value is true.</returns>
        public bool Rotate(int angle, bool xTurn, bool yTurn, bool mode, Byte red, Byte green, Byte blue, bool clip)
        {
            if (imageKit.rn)
            {
                imageKit.ou = Error.NoImage;
                return false;
            }

            bool flg = false;

            PrepareSource();
            flg = effect.Rotate(angle, xTurn, yTurn, mode, red, green, blue, clip);

            flg = UpdateImage(flg);

            return flg;
        }


        /// <summary>
        /// Rotates an image.
        /// </summary>
        /// <param name="angle">Rotation angle.</param>
        /// <param name="xTurn">Vertical mirror flag.</param>
        /// <param name="yTurn">Horizontal mirror flag.</param>
        /// <param name="mode">Antialias mode.</param>
        /// <param name="alpha">The 0-255 alpha value of background color.</param>
        /// <param name="red">Red value of background color.</param>
        /// <param name="green">Green value of background color.</param>
        /// <param name="blue">Blue value of background color.</param>
        /// <param name="clip">Enables the clip.</param>
        /// <returns>If a method is successed, a return value is true.</returns>
        public bool Rotate(int angle, bool xTurn, bool yTurn, bool mode, Byte alpha, Byte red, Byte green, Byte blue, bool clip)
        {
            if (imageKit.rn)
            {
                imageKit.ou = Error.NoImage;
                return false;
            }

            bool flg = false;

            PrepareSource();
            // Same as the other Rotate overload, except that the background colour also carries an
            // alpha value.
            flg = effect.Rotate(angle, xTurn, yTurn, mode, alpha, red, green, blue, clip);

            flg = UpdateImage(flg);

            return flg;
        }


		/// <summary>
		/// Rotates an image.
		/// </summary>
		/// <param name="angle">Rotation angle.</param>
		/// <param name="xTurn">Vertical mirror flag.</param>
		/// <param name="yTurn">Horizontal mirror flag.</param>
		/// <param name="mode">Antialias mode.</param>
		/// <param name="red">Red value of background color.</param>
		/// <param name="green">Green value of background color.</param>
		/// <param name="blue">Blue value of background color.</param>
		/// <param name="clip">Enables the clip.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Rotation(int angle,bool xTurn,bool yTurn,bool mode,Byte red,Byte green,Byte blue,bool clip)
		{
			// Hidden old name for the overload without alpha only. There is no old-name form of
			// the alpha overload.
			return Rotate(angle,xTurn,yTurn,mode,red,green,blue,clip);
		}


		/// <summary>
		/// Auto selects color images.
		/// </summary>
		/// <param name="red">Color for red (0 to 255).</param>
		/// <param name="green">Color for green (0 to 255).</param>
		/// <param name="blue">Color for blue (0 to 255).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SelectImage(Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.SelectImage(red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}
		
		
		/// <summary>
		/// Sets the bitmap pixel.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="palette">Palette image.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetBitmapPixel(int x,int y,Byte palette,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			// Nothing here writes back to the kit or updates imageKit.ou. In this class only
			// EndBitmapAccess copies effect.SourceImage back.
			return effect.SetBitmapPixel(imageKit.m_nIndex,x,y,palette,red,green,blue);
		}


		/// <summary>
		/// Sets the bitmap pixel.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <param name="palette">Palette image.</param>
		/// <param name="alpha">Value of alpha.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetBitmapPixel(int x,int y,Byte palette,Byte alpha,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			// As with the other overload, there is no status update and no copy back.
			return effect.SetBitmapPixel(imageKit.m_nIndex,x,y,palette,alpha,red,green,blue);
		}


		/// <summary>
		/// Sets gray color(single palette).
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetGray()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.SetGray();

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets secret image.
		/// </summary>
		/// <param name="sourceImage">Secret image.</param>
		/// <param name="maskImage">Key image.</param>
		/// <param name="text">Text information.</param>
		/// <param name="font">Font information.</param>
		/// <param name="rect">Rectangle.</param>
		/// <param name="level">Degree of accuracy (0 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SetSecretImage(Image sourceImage,Image maskImage,String text,System.Drawing.Font font,Rectangle rect,int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			// As in CheckSecretImage, imageKit.ImageState above 1 returns false with no status set or
			// reported.
			if(imageKit.ImageState>1)
			{
				return false;
			}

			// No PrepareSource: the images come from the arguments, and imageKit.ou is not reset
			// before UpdateImage reports it.
			flg=effect.SetSecretImage(sourceImage,maskImage,text,font,rect,level);

			flg=UpdateImage(flg);

			return flg;		
		}


		/// <summary>
		/// Sharpens image.
		/// </summary>
		/// <param name="level">Sharpen level(1-100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Sharpen(int level)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Sharpen(level);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sharpens image.
		/// </summary>
		/// <param name="level">Sharpen level(1-100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Sharp(int level)
		{
			// Hidden old name. It delegates to Sharpen so both stay identical.
			return Sharpen(level);
		}


		/// <summary>
		/// Splits image into Red, Green, Blue and Alpha.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool SplitRGBAImage()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.SplitRGBAImage();

			flg=UpdateImage(flg);

			return flg;
		}
		

		/// <summary>
		/// Starts access of the bitmap of source image.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool StartBitmapAccess()
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}
			
			// Any effect run between this call and EndBitmapAccess replaces effect.SourceImage
			// through PrepareSource, and EndBitmapAccess then copies back that newer image instead
			// of this one.
			PrepareSource();			
			bool flg=effect.StartBitmapAccess(imageKit.m_nIndex);
			imageKit.ou=effect.ErrorStatus;

			// The status is reported only on failure. A successful start reports nothing.
			if(!flg)
			{
				imageKit.OnError(imageKit.ou);
			}

			return flg;
		}
	

		/// <summary>
		/// Unifies the color.
		/// </summary>
		/// <param name="red">The 0-255 value of red.</param>
		/// <param name="green">The 0-255 value of green.</param>
		/// <param name="blue">The 0-255 value of blue.</param>
		/// <param name="error">The 0-255 value of error.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool UnifyColor(Byte red, Byte green, Byte blue, int error)
		{
			if (imageKit.rn)
			{
				imageKit.ou = Error.NoImage;
				return false;
			}

			bool flg = false;

			PrepareSource();
			flg = effect.UnifyColor(red, green, blue, error);

			flg = UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws a waves.
		/// </summary>
		/// <param name="direction">Wave direction.</param>
		/// <param name="type">Wave type.</param>
		/// <param name="period">Wave period.</param>
		/// <param name="amplitude">Wave amplitude.</param>
		/// <param name="phase">Wave phase.</param>
		/// <param name="edge">Edge effect.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool Waves(int direction,int type,int period,int amplitude,double phase,int edge,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.Waves(direction,type,period,amplitude,phase,edge,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Draws a whirl and pinch.
		/// </summary>
		/// <param name="whirl">Whirl index.</param>
		/// <param name="pinch">Pinch index.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="red">Value of red.</param>
		/// <param name="green">Value of green.</param>
		/// <param name="blue">Value of blue.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool WhirlPinch(double whirl,double pinch,double radius,Byte red,Byte green,Byte blue)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}
		
			bool flg=false;

			PrepareSource();
			flg=effect.WhirlPinch(whirl,pinch,radius,red,green,blue);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets YCC gamma.
		/// </summary>
		/// <param name="yb">Yb gamma (0 to 10).</param>
		/// <param name="cr">Cr gamma (0 to 10).</param>
		/// <param name="cb">Cb gamma (0 to 10).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool YCCGamma(double yb,double cr,double cb)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.YCCGamma(yb,cr,cb);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Sets YCC level.
		/// </summary>
		/// <param name="yb">Yb level (-100 to 100).</param>
		/// <param name="cr">Cr level (-100 to 100).</param>
		/// <param name="cb">Cb level (-100 to 100).</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool YCCLevel(int yb,int cr,int cb)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.YCCLevel(yb,cr,cb);

			flg=UpdateImage(flg);

			return flg;
		}


		/// <summary>
		/// Reverses flag.
		/// </summary>
		/// <param name="yb">Reverse flag for YB.</param>
		/// <param name="cr">Reverse flag for Cr.</param>
		/// <param name="cb">Reverse flag for Cb.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool YCCRevers(bool yb,bool cr,bool cb)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.YCCReverse(yb,cr,cb);

			flg=UpdateImage(flg);

			return flg;
		}
		

		/// <summary>
		/// Sets YCC spline.
		/// </summary>
		/// <param name="spline">Points.</param>
		/// <param name="yb">True is YB is affected.</param>
		/// <param name="cr">True is Cr is affected.</param>
		/// <param name="cb">True is Cb is affected.</param>
		/// <returns>If a method is successed, a return value is true.</returns>
		public bool YCCSpline(Point[] spline,bool yb,bool cr,bool cb)
		{
			if(imageKit.rn)
			{
				imageKit.ou=Error.NoImage;
				return false;
			}

			bool flg=false;

			PrepareSource();
			flg=effect.YCCSpline(spline,yb,cr,cb);
		
			flg=UpdateImage(flg);
		
			return flg;
		}

		#endregion

		#region private method

		/// <summary>
		/// Occurs when the progress.
		/// </summary>
		private void OnProgress(object sender,ijkEffect.ProgressEventArgs args)
		{
			// Passes each progress event's arguments straight on, unchanged.
			imageKit.OnProgress(args);
		}


		/// <summary>
		/// Initializes the effect.
		/// </summary>
		private void PrepareSource()
		{
			// When results go back into the kit, the image given to effect by the previous call is
			// disposed here before a new one is assigned. In detached mode that image is left as
			// it is.
			if(destinationAsImageKitImage && effect.SourceImage!=null)
			{
				effect.SourceImage.Dispose();
			}
			
			// With imageKit.ImageState above 1 no source is assigned and imageKit.ou keeps its previous
			// value, so the effect call that follows runs with a null SourceImage.
			if(imageKit.ImageState>1)
			{
				effect.SourceImage=null;
			}
			else
			{
				// The status is reset to Success before each effect, so UpdateImage reports
				// Success unless the effect fails and ErrorStatus is copied in.
				imageKit.ou=Error.Success;
				// An m_nIndex of -1 selects imageKit.currentImage. Any other value is used as an index into
				// imageKit.mi_Image, so it must be a valid index there.
				if(imageKit.m_nIndex==-1)
				{
					effect.SourceImage=imageKit.currentImage;
				}
				else
				{
					effect.SourceImage=imageKit.mi_Image[imageKit.m_nIndex];
				}				
			}
		}


		/// <summary>
		/// Update image.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		private bool UpdateImage(bool flg)
		{
			// Moves a finished effect result to the place DestinationAsImageKitImage selects, or
			// clears that place when flg is false. In every case the final status is passed to
			// imageKit.OnError.
			bool bl=false;
			
			if(flg==true)
			{
				if(destinationAsImageKitImage)
				{
					// For example, with m_nIndex = 2 the result goes through imageKit.StoreMultiImage(result, 2), and
					// a failure sets imageKit.mi_Image[2] to null.
					if(imageKit.m_nIndex==-1)
					{
						// imageKit.li is cleared only on the m_nIndex == -1 path, before the result is
						// handed to imageKit.ReplaceImage.
						imageKit.li=false;
						bl=imageKit.ReplaceImage(effect.DestinationImage);
					}
					else
					{
						bl=imageKit.StoreMultiImage(effect.DestinationImage,imageKit.m_nIndex);
					}
					// A copy kept from an earlier detached run is disposed once a result goes into
					// the kit, so DestinationImage then returns null. Callers who need that image
					// after the next successful effect must clone it themselves.
					if(destinationImage!=null)
					{
						destinationImage.Dispose();
					}
					
					destinationImage=null;

				}
				else
				{
					// Image.Clone gives an independent copy, so the image kept here is not tied to
					// effect.DestinationImage, which a later effect call can replace.
					destinationImage=(Image)effect.DestinationImage.Clone();
					if(destinationImage!=null)
					{
						bl=true;
					}
				}
			}
			else
			{
				// A failed effect in kit mode leaves the target slot empty instead of keeping the
				// old image.
				if(destinationAsImageKitImage)
				{
					if(imageKit.m_nIndex==-1)
					{
						imageKit.ReplaceImage(null);
					}
					else
					{
						imageKit.mi_Image[imageKit.m_nIndex]=null;
					}
				}
				else
				{
					destinationImage=null;
				}

				// Only the failure path copies effect.ErrorStatus. On success imageKit.ou keeps
				// what PrepareSource or an earlier call left there.
				imageKit.ou=effect.ErrorStatus;
				bl=false;
			}

			// The status is reported after success and failure alike.
			imageKit.OnError(imageKit.ou);


			return bl;
		}


		/// <summary>
		/// Updates the temp image.
		/// </summary>
		/// <returns>If a method is successed, a return value is true.</returns>
		private bool UpdateSourceImage(bool flg)
		{
			// Used after direct pixel access. Unlike UpdateImage, it copies effect.SourceImage,
			// the image PrepareSource handed over in StartBitmapAccess, rather than
			// effect.DestinationImage.
			bool bl=false;
			
			if(flg==true)
			{
				if(destinationAsImageKitImage)
				{
					if(imageKit.m_nIndex==-1)
					{
						// Cloned so the kit slot holds its own image, independent of the one
						// effect still holds.
						imageKit.currentImage=(Image)effect.SourceImage.Clone();
						if(imageKit.currentImage!=null)
						{
							bl=true;
						}
					}
					else
					{
						imageKit.mi_Image[imageKit.m_nIndex]=(Image)effect.SourceImage.Clone();
						if(imageKit.mi_Image[imageKit.m_nIndex]!=null)
						{
							bl=true;
						}
					}
					// Same rule as in UpdateImage: a detached copy from an earlier run is disposed
					// once the kit receives the result.
					if(destinationImage!=null)
					{
						destinationImage.Dispose();
					}										

					destinationImage=null;
				}
				else
				{
					destinationImage=(Image)effect.SourceImage.Clone();
					if(destinationImage!=null)
					{
						bl=true;
					}
				}
			}
			else
			{
				if(destinationAsImageKitImage)
				{
					// As in UpdateImage, a failure clears the target slot.
					if(imageKit.m_nIndex==-1)
					{
						imageKit.ReplaceImage(null);
					}
					else
					{
						imageKit.mi_Image[imageKit.m_nIndex]=null;
					}
				}
				else
				{
					destinationImage=null;
				}

				imageKit.ou=effect.ErrorStatus;
				bl=false;
			}


			// This step runs only after a successful copy, and only when imageKit.PWHandle is non-zero
			// and imageKit.panWindow is visible.
			if(bl && imageKit.PWHandle!=IntPtr.Zero && imageKit.panWindow.Visible)
			{
				imageKit.IsSaveBackImage=true;
				imageKit.panWindow.PWDraw();
			}

			// This step runs whether or not the copy succeeded.
			if(imageKit.linkedView!=null && imageKit.linkedView.rn)
			{
				imageKit.linkedView.RedrawLinkedView(imageKit,true);
			}

			imageKit.OnError(imageKit.ou);


			return bl;
		}

		#endregion
	}
}
