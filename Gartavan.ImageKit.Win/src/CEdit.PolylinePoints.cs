/*
 * Adds a midpoint to the selected polyline, polygon or pen object and backs its point context
 * menu, which moves, inserts or deletes at point vc. It also exposes two text box colours and a
 * flag for selecting objects with keys. InsertPolylinePoint checks state and range, then builds an
 * array one point longer and passes it to SetDrawPoints. The menu handlers call it and
 * DeletePolylinePoint with vc + 1 as the one-based point number.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// ImageKit library Edit object.
	/// </summary>
	public partial class CEdit : IDisposable
	{
		private static readonly string to = aa.ag.bji();

        /// <summary>Inserts the new Polyline point.</summary>
		/// <param name="ins_num">Point number, after which a new point is inserted.</param>
		/// <returns><c>true</c> if a new 
		/// Polyline point is inserted.</returns>
		public bool InsertPolylinePoint( int ins_num )
		{
			// The flags and tp.ou are reset before any check, so after a failure tp.ou holds the
			// Error code that explains it.
			bool Op = false;
			ua = false;
			vy = false;
			tp.ou = 0;

			if( !editByPoint || !agn || xp == 0 ||
				(selectedObject.Kind != KindOfEdit.Polyline && 
				 selectedObject.Kind != KindOfEdit.Polygon &&
				 selectedObject.Kind != KindOfEdit.Pen ) )
			{
				tp.ou = Error.iki_ErrorEditObject_NotExisting;
				return false;
			}
			// The upper bound keeps DrawPoints[ins_num] in range as the segment's far end; with
			// three points only 1 and 2 pass.
			if( ins_num < 1 || ins_num >= selectedObject.DrawPoints.Length )
			{
				tp.ou = Error.iki_NumberOutOfRange;
				return false;
			}

			Point[] disparr = new Point[selectedObject.DrawPoints.Length + 1];
			
			try
			{
				for(int k = 0; k < disparr.Length; k++)
				{
					if( k < ins_num - 1 )
					{
						disparr[k] = selectedObject.DrawPoints[k];
					}
					else if( k == ins_num - 1 )
					{
						disparr[k] = selectedObject.DrawPoints[k];
						// The midpoint of points ins_num-1 and ins_num fills slot ins_num, which
						// the loop then skips. For example, A(0,0) and B(10,5) with ins_num 1 give
						// X 5 and Y 2, because Convert.ToInt32 rounds 2.5 to the even value.
						disparr[k + 1].X = Convert.ToInt32( selectedObject.DrawPoints[k].X + (selectedObject.DrawPoints[k+1].X - selectedObject.DrawPoints[k].X) / 2.0 );
						disparr[k + 1].Y = Convert.ToInt32( selectedObject.DrawPoints[k].Y + (selectedObject.DrawPoints[k+1].Y - selectedObject.DrawPoints[k].Y) / 2.0 );
					}
					else if( k > (ins_num - 1 + 1) )
					{
						// Every later point moves one slot right.
						disparr[k] = selectedObject.DrawPoints[k-1];
					}
				}
				Op = SetDrawPoints(disparr);
			}
			catch
			{
				// An exception while building or setting the points is reported as
				// iki_NoGDIObject.
				tp.ou = Error.iki_NoGDIObject;
				Op = false;
			}
			return Op;
		}
		internal void UpdatePointMenu()
		{
			// Items 0 and 1 swap their enabled state depending on whether vc is the last point
			// index.
			if( vc == selectedObject.DrawPoints.Length - 1 )
			{
				agj.Items[0].Enabled = true;
				agj.Items[1].Enabled = false;
			}
			else
			{
				agj.Items[0].Enabled = false;
				agj.Items[1].Enabled = true;
			}
		}
		private void Context_menu_Movenode_Click(object sender, EventArgs e)
		{
			ago = true;
			uy = true;
			if( tp.linkedView != null && tp.linkedView.rn )
			{
				tp.linkedView.mz.uy = true;
			}
			ux = 49;		
		}
		private void Context_menu_InsertPoint_Click(object sender, EventArgs e)
		{
			ago = false;
			// On the last point, vc + 1 equals Length, which InsertPolylinePoint rejects.
			InsertPolylinePoint( vc + 1 );
		}
		private void Context_menu_DeletePoint_Click(object sender, EventArgs e)
		{
			ago = false;
			DeletePolylinePoint( vc + 1 );
		}

		/// <summary>Gets/sets EDIT control text box color.</summary>
		public Color TextBoxForeColor
		{
			get
			{
				return afz;
			}
			set
			{
				afz = value;
			}
		}
		/// <summary>Gets/sets EDIT control text box background color.</summary>
		public Color TextBoxBackColor
		{
			get
			{
				return aga;
			}
			set
			{
				aga = value;
			}
		}
		/// <summary>Gets/sets a flag enabling/disabling objects 
		/// selection with the keyboard.</summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool SelectObjectWithKeys
		{
			get
			{
				return agp;
			}
			set 
			{
				agp = value;
				// Turning the flag on also calls Focus on tp.
				if( agp ) tp.Focus();
			}		
		}
	}
}
