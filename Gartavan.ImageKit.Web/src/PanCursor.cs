using System;

namespace Gartavan.ImageKit.Web
{
	/// <summary>
	/// Supported Web Standard Cursors for the <see cref="Gartavan.ImageKit.Web.ImageView"/>.
	/// Using the <see cref="Gartavan.ImageKit.Web.PanCursor"/> will override settings made
	/// via <see cref="Gartavan.ImageKit.Web.ImageView.Pan"/>
	/// </summary>
	/// <seealso href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C: cursor Property</seealso>
	/// <seealso href="http://msdn.microsoft.com/library/en-us/winui/winui/windowsuserinterface/userinput/cursors/usingcursors.asp">WinUI Cursors</seealso>
	public enum PanCursor
	{
		/// <summary>
		/// Hand-shaped cursor. For example the cursor used in Windows 2000 Internet Explorer for hyperlinks. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Hand,
		/// <summary>
		/// Used to indicate scrolling in any direction. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		AllScroll,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Auto,
		/// <summary>
		/// Indicates a column-resize. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		ColResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		CrossHair,
		/// <summary>
		/// The platform-dependent default cursor. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Default,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Help,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Move,
		/// <summary>
		/// A 'no-drop' cursor. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		NoDrop,
		/// <summary>
		/// A 'not-allowed' cursor. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		NotAllowed,
		/// <summary>
		/// A cursor that indicates a link. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Pointer,
		/// <summary>
		/// The program is busy in the background, but the user can still interact with the interface. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Progress,
		/// <summary>
		/// Indicates a row-resize. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		RowResize,
		/// <summary>
		/// Indicates text that may be selected. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Text,
		/// <summary>
		/// Indicates vertical-text that may be selected. Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		VerticalText,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		Wait,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		NResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		NEResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		NWResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		SResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		SEResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		SWResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		EResize,
		/// <summary>
		/// Source: <a href="http://www.w3.org/TR/CSS21/ui.html#cursor-props">W3C CSS</a>
		/// </summary>
		WResize
	}
}
