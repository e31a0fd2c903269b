using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// The annotation editor's members on the control. This file builds together with the CEdit
	/// files (left out of the project until they compile).
	/// </summary>
	public partial class ImageKit
	{
		/// <summary>
		/// The annotation editor, made on first use (its constructor loads the edit cursors).
		/// </summary>
		internal CEdit mz
		{
			get
			{
				if (edit == null) edit = new CEdit(this);
				return edit;
			}
		}
		private CEdit edit;

		public CEdit Edit { get { return mz; } }

		public event EventHandler EditKindChanged;
		public event EventHandler SelectOnClickChanged;
		public event EventHandler<AnnotationDrawEventArgs> AnnotationDraw;
		public event EventHandler AnnotationChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler TextBoxClick;
		public event EventHandler UndoLimitChanged;

		internal void CallEditKindChanged(EventArgs e) { if (EditKindChanged != null) EditKindChanged(this, e); }
		internal void CallSelectOnClickChanged(EventArgs e) { if (SelectOnClickChanged != null) SelectOnClickChanged(this, e); }

		/// <summary>
		/// Reports a refusal of the licence/ready check b().
		/// </summary>
		internal void __n4b227777d4dd1fc61c6f884f() { OnError(Gartavan.ImageKit.Error.ERROR_LICENSED); }

		/// <summary>
		/// Raises "annotation drawn" (with its points) or "annotation changed".
		/// </summary>
		internal void __n6b86b273ff34fce19d6b804e(EventArgs e)
		{
			mg = true;
			AnnotationDrawEventArgs a = e as AnnotationDrawEventArgs;
			if (a != null) { if (AnnotationDraw != null) AnnotationDraw(this, a); }
			else if (AnnotationChanged != null) AnnotationChanged(this, e);
		}

		/// <summary>
		/// Raises "selection changed".
		/// </summary>
		internal void __n4e07408562bedb8b60ce05c1(EventArgs e) { if (SelectionChanged != null) SelectionChanged(this, e); }

		internal void sw(EventArgs e) { __n6b86b273ff34fce19d6b804e(e); }
		internal void OnUndoLimitChanged(EventArgs e) { if (UndoLimitChanged != null) UndoLimitChanged(this, e); }
		internal void sv(EventArgs e) { if (TextBoxClick != null) TextBoxClick(this, e); }

		/// <summary>
		/// Editor flags: mj editing on, mk/ml selection state, mp pointer pressed, ms multi-select,
		/// mg annotations changed since the last save, mr vector drawing.
		/// </summary>
		internal bool mj, mk, ml, mp, ms, mg, mr;
		internal Point mo;
		internal Point mi;
		internal bool la;
		internal bool Gray { get { return ow != null && ow.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale; } }

		internal DisplayMode dispmode_unactual { get { return DisplayModeSize; } set { DisplayModeSize = value; } }
		internal bool IsDisplayed { get { return ow != null; } }
		internal bool actAsAnnotationTool;
		internal bool viewMode;
		internal bool viewContextMenuDisable;
		internal Cursor currentActualCursor { get { return oo; } }

		/// <summary>
		/// The names ImageKit.Win.CEdit.cs uses for rn, ll, lm, ro and the pan window.
		/// </summary>
		internal bool m_bolChangeSpinRatio { get { return rn; } }
		internal double m_dxRatio { get { return ll; } }
		internal double m_dyRatio { get { return lm; } }
		internal double m_dSpinRatio { get { return ro; } }
		internal CPanWindow m_g_jnFrame { get { return mx; } }

		/// <summary>
		/// File-type check of the property dialogs: mu.ame.GetImageFileType(path, 0).
		/// </summary>
		internal CFile mu { get { return file; } }

		/// <summary>
		/// Effect object the annotation burn-in crops and converts with.
		/// </summary>
		internal CEffect mt { get { return effect; } }
	}
}
