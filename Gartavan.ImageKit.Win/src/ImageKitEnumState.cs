namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	ImageKitEnumState 列挙型
	//
	//===========================================================================
	/// <summary>
	/// State of the mouse crop rectangle: Free (none), Select (drawing a new one), SelectFinished,
	/// Strich (stretching by a handle), ROI (moving it).
	/// </summary>
	public enum ImageKitEnumState
    {
        Free,
        Select,
        SelectFinished,
        Strich,
        ROI,
    }
}
