using System;
using System.ComponentModel;
using System.Drawing;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// ImageKit중 하나의 Layer를 표현하는 Class
	/// </summary>
	public class CLayer : IDisposable
	{
		private bool	mDisposed = false;
		private const int mcLAYER_NUMBER = 0;
		private const int mcATTR_IMAGEKIND = 1;
		private const int mcATTR_BITCOUNT = 2;
		private const int mcATTR_PALETTECOUNT = 3;
		private const int mcATTR_IMAGESIZE = 4;
		/// <summary>
		/// Number of layer slots. Valid layer numbers are 0..99.
		/// </summary>
		private const int mcATTR_COUNT = 100;

		private ImageKit	mIK;
		private int	mLayerNumber;
		
		/// <summary>
		/// Contructor 함수
		/// </summary>
		/// <param name="ik"></param>
		public CLayer(ImageKit ik)
		{
			mIK	= ik;
		}

		/// <summary>
		/// Destructor 함수
		/// </summary>
		~CLayer()
		{
		}

		/// <summary>
		/// Dispose합니다.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if(!this.mDisposed) {
				mDisposed = true;			
			}
		}
		
		/// <summary>
		/// Layer를 Dispose합니다.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Values outside 0..99 are ignored, so the layer keeps its previous number (0 until first
		/// set). This number indexes every per-layer array in ImageKit.
		/// </summary>
		internal int Index
		{
			set
			{
				if (value >= 0 && value < mcATTR_COUNT)
				{
					mLayerNumber = value;
				}
			}
		}

		/// <summary>
		/// Layer가 가지고 있는 Image를 리턴합니다.
		/// </summary>
		public Image Image
		{
			get
			{
				try
				{
					// Returns a clone that the caller owns and must dispose. An empty slot or any
					// failure while cloning yields null.
					return (Image)(mIK.mpoage[mLayerNumber].Clone());
				}
				catch
				{
					return null;
				}
			}
			set
			{
				// The image held in the slot is disposed before the new one is stored. The slot
				// then holds its own clone, so the caller keeps ownership of the image it passed
				// in.
				if (mIK.mpoage[mLayerNumber] != null)
				{
					mIK.mpoage[mLayerNumber].Dispose();
				}

				// The stored image is about to change, so the viewer's backup is marked as no
				// longer matching.
				mIK.mbBackupOK = false;

				// Null is passed through unchanged, which leaves the layer without an image.
				if (value == null) {
					mIK.SetImage(value, mLayerNumber);
				} else {
					mIK.SetImage((Image)(value.Clone()), mLayerNumber);
				}
			}
		}

		/// <summary>
		/// Layer가 가지고 있는 Image의 bit 수를 리턴합니다.
		/// </summary>
		public int BitCount
		{
			get
			{
				// Every getter here returns 0 or false when there is no viewer, instead of
				// throwing.
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiBitCount[mLayerNumber];
			}
		}
		
		/// <summary>
		/// Layer가 가지고 있는 Image의 pixel 정보 중, 0 = Black인지 1 = Black인지를 
		/// 리턴합니다. true이면 0 = Black
		/// </summary>
		public bool DXFBlack
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Layer가 가지고 있는 Image의 색상이 Gray인지의 여부를 리턴합니다.
		/// </summary>
		public bool Gray
		{
			get
			{
				if (mIK == null)
				{
					return false ;
				}
				return mIK.mpbGray[mLayerNumber] ;
			}
		}
		
		/// <summary>
		/// Layer가 가지고 있는 Image가 Bitmap/Metafile인지 Image.FileName에 
		/// 따라 그 외 다른 형태인지를 리턴합니다.
		/// </summary>
		public int ImageKind
		{
			get
			{
				if (mIK == null) {
					return 0;
				}
				return mIK.mpiImageKind[mLayerNumber];
			}
		}
		
		/// <summary>
		/// Layer가 가지고 있는 Image의 Size를 리턴합니다.(Byte단위)
		/// </summary>
		public int ImageSize
		{
			get
			{
				if ( mIK == null )
				{
					return 0 ;
				}
				return mIK.mpiImageSize[mLayerNumber] ;
			}
		}

		/// <summary>
		/// Layer가 가지고 있는 Image의 색상 Count를 리턴합니다.
		/// </summary>
		public int PaletteCount
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiPaletteCount[mLayerNumber] ;
			}
		}

		/// <summary>
		/// Show Image이냐의 여부를 조회/설정합니다.
		/// </summary>
		public bool ShowImage
		{
			get
			{
				if (mIK == null)
				{
					return false;
				}
				return mIK.mpbShowImage[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpbShowImage[mLayerNumber] = value;
					// Changing visibility redraws the viewer at once. The position and
					// transparency setters below only store their value.
					mIK.mCommonAllFunction.DrawImageKit();
				}
			}
		}

		/// <summary>
		/// 축소 화면의 보여지는 것의 여부를 조회/설정합니다.
		/// </summary>
		public bool ShowPanWindowImage
		{
			get
			{
				if (mIK == null)
				{
					return false;
				}
				return mIK.mpbShowPanWindowImage[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpbShowPanWindowImage[mLayerNumber] = value;
				}
				// The pan window is rebuilt. If it is showing, it is shown again and the viewer is
				// refreshed.
				mIK.mProgressDraw = true;
				mIK.RefreshPanWindowAllImage(true);
				if (mIK.panWindow != null && mIK.panWindow.Visible)
				{
					mIK.panWindow.Show(true);
					mIK.Refresh();
				}
			}
		}

		/// <summary>
		/// Image.Rectangle.Left를 조회/설정
		/// </summary>
		public int  StartX
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiStartX[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					// Only stored. The new position shows on the next draw, and the magnifier
					// subtracts it from its per-layer source offsets.
					mIK.mpiStartX[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// Image.Rectangle.Top를 조회/설정
		/// </summary>
		public int StartY
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiStartY[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpiStartY[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// Image 투명 Pen의  Red 값을 조회/설정
		/// </summary>
		public int TransparentRed
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiTransparentRed[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					// The magnifier builds a colour from these three components with
					// Color.FromArgb, which requires each to be 0..255. Outside that range the
					// magnifier skips this layer.
					mIK.mpiTransparentRed[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// Image 투명 Pen의  Green 값을 조회/설정
		/// </summary>
		public int TransparentGreen
		{
			get
			{
				if (mIK == null)
				{
					return 0 ;
				}
				return mIK.mpiTransparentGreen[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpiTransparentGreen[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// Image 투명 Pen의  Blue 값을 조회/설정
		/// </summary>
		public int TransparentBlue
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiTransparentBlue[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpiTransparentBlue[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// 투명처리 여부를 조회/설정
		/// </summary>
		public bool Transparent
		{
			get
			{
				if (mIK == null)
				{
					return false;
				}
				return mIK.mpbTransparent[mLayerNumber];
			}
			set
			{
				if (mIK != null)
				{
					mIK.mpbTransparent[mLayerNumber] = value;
				}
			}
		}
		
		/// <summary>
		/// 한 줄의 byte 수
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int WidthByte
		{
			get
			{
				if (mIK == null)
				{
					return 0;
				}
				return mIK.mpiWidthByte[mLayerNumber];
			}
		}
		
		public int ImageWidthByte
		{
			get
			{
                                if (mIK == null)
                                {
                                return 0;
                                }
                                return mIK.mpiWidthByte[mLayerNumber];

			}
		}

	}
}
