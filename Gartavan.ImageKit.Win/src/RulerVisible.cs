namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	RulerVisible 列挙型
	//
	//===========================================================================
	/// <summary>
	/// Which rulers are shown; any value but RULER_TYPE_NONE reserves the ruler margin.
	/// </summary>
	public enum RulerVisible
    {
        RULER_TYPE_NONE,
        RULER_TYPE_HORIZONTAL,
        RULER_TYPE_VERTICAL,
        RULER_TYPE_BOTH,
    }
}
