/*
 * Wraps a Scan instance for an ImageKit owner. Most properties pass straight through to scan, and
 * some setters narrow the int value to short or ushort. Each operation method first checks
 * ik.RegisterStatus. When it is true, the method stores Error.ErrRegNone in ik.errstatus and
 * returns early with false, null, SizeF.Empty or nothing, without touching scan. Otherwise it
 * clears ik.errstatus, runs the scan call, copies scan.ErrorStatus back and reports it through
 * ik.SetErrorStatus. Scan's before, progress and after events are relayed to the owner, and once
 * Dispose has run, scan is null, so any later member use throws.
 */
using System;

using System.Drawing;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// The wrapper and its owner share ik.errstatus, and every operation method overwrites it, so
	/// it must be read right after the call of interest.
	/// </summary>
	public class CScan : IDisposable
	{	bool Disposed = false;
		/// <summary>
		/// Owner whose errstatus field and SetErrorStatus method receive each operation's outcome,
		/// and whose OnBeforeScan, OnScanning and OnAfterScan methods receive the relayed events.
		/// </summary>
		ImageKit ik;
		/// <summary>
		/// Internal rather than private, so other code in the assembly can reach the Scan directly;
		/// calls made that way skip the RegisterStatus check and the error copying done here.
		/// </summary>
		internal Scan scan;
		/// <summary>
		/// ik is stored without a null check; a null ik fails only later, with
		/// NullReferenceException, in the first operation method or relayed event that dereferences
		/// it.
		/// </summary>
		public CScan(ImageKit ik)
		{
			this.ik = ik;
			scan = new Scan();
			// Progress reports go to ik for display. The before and after scan events pass their
			// arguments to ik.OnBeforeScan and ik.OnAfterScan.
			scan.BeforeScan += new BeforeScanEventHandler(scan_BeforeScan);
			scan.Scanning += new ProgressEventHandler(scan_Scanning);
			scan.AfterScan += new AfterScanEventHandler(scan_AfterScan);
		}
		/// <summary>
		/// Runs only if Dispose was not called, since Dispose suppresses finalization; it drops the
		/// scan reference and leaves ik alone.
		/// </summary>
		~CScan()
		{ scan = null; }

		/// <summary>
		/// The disposing flag is not consulted: both paths only null out scan, and the Disposed
		/// flag turns a second call into a no-op.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{	if (Disposed)
				return;
            scan = null;
            Disposed = true;
		}
		public void Dispose()
		{	Dispose(true);
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The properties from here down forward to scan with no RegisterStatus check and no error
		/// copying, so they still work, and leave ik.errstatus untouched, when the operation
		/// methods would refuse.
		/// </summary>
		public bool AutoBright
		{	get { return scan.AutoBright; }
			set { scan.AutoBright = value; }
		}
		public string DllFileName
		{	get { return scan.DllFileName; }
			set { scan.DllFileName = value; }
		}
		public string InformationFileName
		{	get { return scan.InformationFileName; }
			set { scan.InformationFileName = value; }
		}
		public int TextEnhancement
		{	get { return scan.TextEnhancement; }
			set { scan.TextEnhancement = value; }
		}
		public int Border
		{	get {return scan.Border;}
			set { scan.Border = value; }
		}
		public int BorderColor
		{	get {return scan.BorderColor;}
			set { scan.BorderColor = value; }
		}
		public ScanImageMerge ImageMerge
		{	get { return scan.ImageMerge; }
			set { scan.ImageMerge = value; }
		}
		/// <summary>
		/// ContainerType, CurrentIndex, DefaultIndex, Value and Count are read-only views of what
		/// scan reports.
		/// </summary>
		public int ContainerType
		{ get { return scan.ContainerType; } }
		public int CurrentIndex
		{ get { return scan.CurrentIndex; } }
		public int DefaultIndex
		{ get { return scan.DefaultIndex; } }
		public string DataSourceName
		{	get { return scan.DataSourceName; }
			set { scan.DataSourceName = value; }
		}
		public int Value
		{ get { return scan.Value; } }
		public ScanTransfer Transfer
		{ get { return scan.Transfer; }
			set { scan.Transfer = value; }
		}
		public ScanCompression Compression
		{	get { return scan.Compression; }
			set { scan.Compression = value; }
		}
		/// <summary>
		/// Write-only: the file name can be set through this wrapper but not read back.
		/// </summary>
		public string FileName
		{	set { scan.FileName = value; }
		}
		public ScanFileFormat FileFormat
		{	get { return scan.FileFormat; }
			set { scan.FileFormat = value; }
		}
		public ScanUnit Unit
		{	get { return scan.Unit; }
			set { scan.Unit = value; }
		}
		public ScanMode Mode
		{	get { return scan.Mode; }
			set { scan.Mode = value; }
		}
		public ScanUserInterface UserInterface
		{	get { return scan.UserInterface; }
			set { scan.UserInterface = value; }
		}
		public ScanPixelType PixelType
		{	get { return scan.PixelType; }
			set { scan.PixelType = value; }
		}
		public int Count
		{	get { return scan.Count; }
		}

		/// <summary>
		/// The setter casts to ushort, which in an unchecked context keeps only the low 16 bits:
		/// 70000 becomes 4464 and -1 becomes 65535.
		/// </summary>
		public int BitDepth
		{	get { return scan.BitDepth; }
			set { scan.BitDepth = (ushort)value; }
		}
		/// <summary>
		/// In this block most settings are write-only; getters exist only for Orientation, Rect,
		/// XResolution and YResolution.
		/// </summary>
		public ScanBitDepthReduction BitDepthReduction
		{	set { scan.BitDepthReduction = value; }
		}
		public bool BorderDetection
		{	set { scan.BorderDetection = value; }
		}
		/// <summary>
		/// Narrowed to short with the same wrap-around in an unchecked context, so 40000 arrives as
		/// -25536; callers must stay within -32768 to 32767.
		/// </summary>
		public int Brightness
		{	set { scan.Brightness = (short)value;  }
		}
		public float ColorBWRatio
		{	set { scan.ColorBWRatio = value; }
		}
		public int Contrast
		{	set { scan.Contrast = (short)value;  }
		}
		public int Deskew
		{	set { scan.Deskew = (ushort)value; }
		}
		public ScanDropoutColor DropoutColor
		{	set { scan.DropoutColor = value; }
		}
		public int DynamicThreshold
		{	set { scan.DynamicThreshold = (ushort)value; }
		}
		public int ExtendedUserInterface
		{	set { scan.ExtendedUserInterface = (ushort)value; }
		}
		public float Gamma
		{	set { scan.Gamma = value; }
		}
		public string Halftone
		{	set { scan.Halftone = value; }
		}
		public int Highlight
		{	set { scan.Highlight = (short)value; }
		}
		public bool IgnoreBackColor
		{	set { scan.IgnoreBackColor = value; }
		}
		public ScanImageFilter ImageFilter
		{	set { scan.ImageFilter = value; }
		}
		public bool Indicator
		{	set { scan.Indicator = value; }
		}
		public int JpegQuality
		{	set { scan.JpegQuality = (short)value; }
		}
		public int MoireFilter
		{	set { scan.MoireFilter = (ushort)value; }
		}
		public ScanNoiseFilter NoiseFilter
		{	set { scan.NoiseFilter = value; }
		}
		public ScanOrientation Orientation
		{ get { return scan.Orientation; }
			set { scan.Orientation = value; }
		}
		public int PageCount
		{	set { scan.PageCount = (short)value; }
		}
		public ScanPaperSize PaperSize
		{	set { scan.PaperSize = value; }
		}
		public RectangleF Rect
		{	get { return scan.Rect;}
			set { scan.Rect = value; }
		}
		public int RotateBack
		{	set { scan.RotateBack = (ushort)value; }
		}
		/// <summary>
		/// Passed as int without narrowing, unlike RotateBack, so no wrap-around happens here.
		/// </summary>
		public int Rotation
		{	set { scan.Rotation = value; }
		}
		public int ScanningSpeed
		{	set { scan.ScanningSpeed = (ushort)value; }
		}
		public int Shadow
		{	set { scan.Shadow = (short)value; }
		}
		public int Sharpness
		{	set { scan.Sharpness = (ushort)value; }
		}
		public int Threshold
		{	set { scan.Threshold = (short)value; }
		}
		public int XResolution
		{ get { return scan.XResolution; }
			set { scan.XResolution = value; }
		}
		public int YResolution
		{ get { return scan.YResolution; }
			set { scan.YResolution = value; }
		}
		public float XScaling
		{	set {scan.XScaling=value;}
		}
		public float YScaling
		{
			set { scan.YScaling = value; }
		}
		public ScanOverScan OverScan
		{	set { scan.OverScan = value; }
		}
		public int SkipBlankPage
		{	set { scan.SkipBlankPage = value; }
		}
		public float SkipBlankThreshold
		{	set { scan.SkipBlankThreshold = value; }
		}
		public int RemoveHole
		{	set { scan.RemoveHole = value; }
		}
		public int AdjustGamma
		{	set { scan.AdjustGamma = value; }
		}
		public int FocusPosition
		{	set { scan.FocusPosition = value; }
		}
		/// <summary>
		/// hWnd and the identity strings go unchanged to scan.Initialize. The RegisterStatus branch
		/// returns before SetErrorStatus, so in that case only the ik.errstatus field changes.
		/// </summary>
		public bool Initialize(IntPtr hWnd, int majorNum, int minorNum, string versionInfo, string manufacturer, string productFamily, string productName)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			// If scan.Initialize throws, ik.errstatus is left at NoneError, because the copy from
			// scan.ErrorStatus below is never reached.
			ik.errstatus = Error.NoneError;
			bool result = scan.Initialize(hWnd, majorNum, minorNum, versionInfo, manufacturer, productFamily, productName);
			// The returned bool and the error code both come from scan; the wrapper does not
			// derive one from the other.
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// Null is the result of the registration branch, and ik.errstatus equal to
		/// Error.ErrRegNone identifies that case.
		/// </summary>
		public DataSourceInformation SelectDataSource()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			DataSourceInformation result = scan.SelectDataSource();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public DataSourceInformation[] GetDataSources()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			DataSourceInformation[] result = scan.GetDataSources();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public DataSourceInformation GetCurrentDataSource()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			DataSourceInformation result = scan.GetCurrentDataSource();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}	
		public bool OpenDataSource()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.OpenDataSource();
				ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// When RegisterStatus is set, this answers false even if a source is open, since scan is
		/// not asked.
		/// </summary>
		public bool IsOpenDataSource()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.IsOpenDataSource();
				ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public bool CloseDataSource()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.CloseDataSource();
				ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// Here ik.errstatus is reset before the RegisterStatus check, but both branches overwrite
		/// it, so the final value matches the other methods.
		/// </summary>
		public bool Terminate()
		{	ik.errstatus = Error.NoneError;
			if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			bool result = scan.Terminate();
				ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// SizeF.Empty (0 by 0) is the registration-branch result, which a caller cannot tell from
		/// a genuine zero size without checking ik.errstatus.
		/// </summary>
		public SizeF GetPhysicalSize()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return SizeF.Empty;
			}
			ik.errstatus = Error.NoneError;
			SizeF result = scan.GetPhysicalSize();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// dpiX and dpiY reach scan as given; no range check happens here, so zero or negative
		/// values pass through.
		/// </summary>
		public SizeF GetPhysicalSize(int dpiX, int dpiY)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return SizeF.Empty;
			}
			ik.errstatus = Error.NoneError;
			SizeF result = scan.GetPhysicalSize(dpiX, dpiY);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public SizeF GetMinimumSize()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return SizeF.Empty;
			}
			ik.errstatus = Error.NoneError;
			SizeF result = scan.GetMinimumSize();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public SizeF GetMinimumSize(int dpiX, int dpiY)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return SizeF.Empty;
			}
			ik.errstatus = Error.NoneError;
			SizeF result = scan.GetMinimumSize(dpiX, dpiY);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public int[] GetBitDepth()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			int[] result = scan.GetBitDepth();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// IsCapabilitySupported can be asked first, but its false is also what the registration
		/// branch returns.
		/// </summary>
		public CapabilityRange GetCapabilityRange(ScanCapability capability)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			CapabilityRange result = scan.GetCapabilityRange(capability);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public bool IsCapabilitySupported(ScanCapability capability)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.IsCapabilitySupported(capability);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}		
		/// <summary>
		/// The float and string variants share the same guard, so a null array may mean the
		/// registration branch rather than an answer from scan.
		/// </summary>
		public float[] GetCapabilityEnumToSingle(ScanCapability capability)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			float[] result = scan.GetCapabilityEnumToSingle(capability);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public string[] GetCapabilityEnumToString(ScanCapability capability)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return null;
			}
			ik.errstatus = Error.NoneError;
			string[] result = scan.GetCapabilityEnumToString(capability);
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		public bool Execute()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.Execute();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// The index array is neither copied nor checked here, so null or an empty array reaches
		/// scan as is.
		/// </summary>
		public bool Execute(int[] index)
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return false;
			}
			ik.errstatus = Error.NoneError;
			bool result = scan.Execute(index);
				ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
			return result;
		}
		/// <summary>
		/// Returns nothing, so ik.errstatus is the only way to learn whether the call was refused
		/// or failed.
		/// </summary>
		public void ClearProperty()
		{	if (ik.RegisterStatus)
			{	ik.errstatus = Error.ErrRegNone;
				return;
			}
			ik.errstatus = Error.NoneError;
			scan.ClearProperty();
			ik.errstatus = scan.ErrorStatus;
			ik.SetErrorStatus(ik.errstatus);
		}
		/// <summary>
		/// The sender is dropped and only the arguments reach ik, so ik's handlers see the same
		/// BeforeScanEventArgs instance scan raised.
		/// </summary>
		private void scan_BeforeScan(object sender,BeforeScanEventArgs e)
		{	ik.OnBeforeScan(e);
		}
		private void scan_Scanning(object sender,ProgressEventArgs e)
		{	ik.OnScanning(e);
		}
		private void scan_AfterScan(object sender,AfterScanEventArgs e)
		{	ik.OnAfterScan(e);
		}
	}
}
