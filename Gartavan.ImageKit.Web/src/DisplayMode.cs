namespace Gartavan.ImageKit.Web
{
	/// <summary>
	/// Specifies image display mode
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Image is displayed at its actual or specified dimensions within the web control.
		/// </summary>
		Clear,
		/// <summary>
		/// Image is displayed by preserving the original aspect-ratio.
		/// </summary>
		Scale,
		/// <summary>
		/// Image is displayed by resizing it to fit into the dimensions of the web control on each side.
		/// </summary>
		Stretch,
		/// <summary>
		/// Image is displayed at its actual or specified dimensions within the web control.
		/// </summary>
		ActualSize
	}
}
