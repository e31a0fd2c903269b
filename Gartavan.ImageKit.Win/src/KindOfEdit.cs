/*
 * Editing tools and drawn object kinds, numbered from 0 for Select through 14 for Highlight.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	KindOfEdit 列挙型
	//
	//===========================================================================
    public enum KindOfEdit
    {
        Select,
        MultiSelect,
        Line,
        Polyline,
    	Polygon,
		Pen,
        Rectangle,
        Ellipse,
        Text,
		Image,
        RoundRectangle,
        Stamp,
        Edit,
        Angle,
        Highlight,
        /// <summary>
        /// Set to 99 so that members added after Highlight do not collide with it.
        /// </summary>
        None = 99,
    }
}
