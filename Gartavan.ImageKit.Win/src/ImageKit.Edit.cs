using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// The annotation editor's members on the control.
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
				if (edit == null)
				{
					edit = new CEdit(this);
					Paint += new PaintEventHandler(PaintAnnotations);
					MouseDown += new MouseEventHandler(EditMouseDown);
					MouseMove += new MouseEventHandler(EditMouseMove);
					MouseUp += new MouseEventHandler(EditMouseUp);
					DoubleClick += new EventHandler(EditDoubleClick);
					KeyDown += new KeyEventHandler(EditKeyDown);
				}
				return edit;
			}
		}
		private CEdit edit;

		public CEdit Edit { get { return mz; } }

		/// <summary>
		/// Draws the annotations over the image while editing: the stored objects, then the shape
		/// being drawn or changed by the mouse, and in MultiSelect mode the drag box and selection.
		/// </summary>
		private void PaintAnnotations(object sender, PaintEventArgs e)
		{
			if (edit == null || !edit.EditEnabled || currentImage == null) return;
			edit.DrawAllObjects(e.Graphics, false);
			if (editDrawing || edit.vy || edit.uy) edit.DrawDraggedObject(e.Graphics, false);
			if (edit.vz) edit.DrawRubberBandBox(e.Graphics, edit.wq, false);
			if (edit.wq == KindOfEdit.MultiSelect) edit.DrawSelectionState(e.Graphics, false);
		}

		public event EventHandler EditKindChanged;
		public event EventHandler SelectOnClickChanged;
		public event EventHandler<AnnotationDrawEventArgs> AnnotationDraw;
		public event EventHandler AnnotationChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler TextBoxClick;
		public event EventHandler UndoLimitChanged;

		internal void CallEditKindChanged(EventArgs e) { if (EditKindChanged != null) EditKindChanged(this, e); }
		internal void CallSelectOnClickChanged(EventArgs e) { if (SelectOnClickChanged != null) SelectOnClickChanged(this, e); }

		#region mouse and key input of the editor

		/// <summary>
		/// True while the left button draws a new object (set on press, ended on release).
		/// </summary>
		private bool editDrawing;

		/// <summary>
		/// The selected object's frame (ub, ud, uc, ue) at the press that starts a move or resize.
		/// </summary>
		private Rectangle editFrame;

		private bool EditActive { get { return edit != null && edit.EditEnabled && currentImage != null && !rn; } }

		private static bool IsBoxKind(KindOfEdit kind)
		{
			return kind == KindOfEdit.Rectangle || kind == KindOfEdit.Ellipse || kind == KindOfEdit.RoundRectangle;
		}

		/// <summary>
		/// Press: a drawing tool starts a new object at the point (line, pen and box kinds by drag,
		/// polyline and polygon one vertex per click); the selection tools pick the action under the
		/// point for the selected object, or select the topmost object there.
		/// </summary>
		private void EditMouseDown(object sender, MouseEventArgs e)
		{
			// A right press opens the menu: its point is where a paste lands; the items follow the state.
			if (EditActive && e.Button == MouseButtons.Right) { contextMenuPoint = new Point(mapper.bu(e.X), mapper.bv(e.Y)); edit.CtxtControl(); }
			if (!EditActive || e.Button != MouseButtons.Left) return;
			CEdit ed = edit;
			Point p = new Point(mapper.bu(e.X), mapper.bv(e.Y));
			KindOfEdit kind = ed.wq;
			if (kind == KindOfEdit.Line || kind == KindOfEdit.Pen || IsBoxKind(kind))
			{
				ed.ty.Clear();
				ed.ty.Add(p);
				ed.ub = ed.uc = p.X;
				ed.ud = ed.ue = p.Y;
				editDrawing = true;
			}
			else if (kind == KindOfEdit.Polyline || kind == KindOfEdit.Polygon)
			{
				ed.vy = true;
				ed.ty.Add(p);
				ed.ub = ed.uc = p.X;
				ed.ud = ed.ue = p.Y;
			}
			else if (kind == KindOfEdit.Text || kind == KindOfEdit.Stamp)
			{
				// A press opens the in-place text box at the point (a drag sizes it); the next
				// press outside the box stores the typed text as an object and closes the box.
				if (ed.wb != null) { ed.xf = ed.wb.Text; ed.AddTextObject(); if (ed.wb != null) ed.ResetEditState(); }
				else { ed.ub = ed.uc = p.X; ed.ud = ed.ue = p.Y; ed.vz = ed.wa = true; ed.CreateTextBox(); }
			}
			else
			{
				ed.moused_on_control = p;
				if (ed.xp > 0)
				{
					ed.UpdateSelectionFrame();
					ed.EditMouseDown(e.X, e.Y);
				}
				if (ed.ux != 0)
				{
					// A move, resize or rotation of the selected object starts: the drag offsets
					// keep the grabbed point under the pointer.
					ed.uy = true;
					dragOffsetX = ed.uc - p.X;
					dragOffsetY = ed.ue - p.Y;
					editFrame = Rectangle.FromLTRB(ed.ub, ed.ud, ed.uc, ed.ue);
				}
				else
				{
					ed.uz = true;
					using (Graphics g = CreateGraphics()) ed.SelectObjectAt(g, false);
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Drag: stretches the object being drawn, or moves, resizes or rotates the selected object
		/// by the action picked on press; without a button it only updates cursor and action.
		/// </summary>
		private void EditMouseMove(object sender, MouseEventArgs e)
		{
			if (!EditActive) return;
			CEdit ed = edit;
			Point p = new Point(mapper.bu(e.X), mapper.bv(e.Y));
			if (e.Button != MouseButtons.Left)
			{
				if (ed.xp > 0) ed.EditMouseMove(e.X, e.Y);
				return;
			}
			if (editDrawing)
			{
				if (ed.wq == KindOfEdit.Pen) ed.ty.Add(p);
				else if (ed.ty.Count > 1) ed.ty[1] = p;
				else ed.ty.Add(p);
				ed.uc = p.X;
				ed.ue = p.Y;
			}
			else if (ed.vz && ed.wb != null)
			{
				ed.uc = p.X;
				ed.ue = p.Y;
			}
			else if (ed.xp > 0 && ed.ux != 0)
			{
				// DragSelectedTo() measures each move from the frame of the press, as the selection frame is.
				ed.ub = editFrame.Left; ed.uc = editFrame.Right; ed.ud = editFrame.Top; ed.ue = editFrame.Bottom;
				ed.DragSelectedTo(e.X, e.Y);
			}
			Invalidate();
		}

		/// <summary>
		/// Release: stores the object being drawn, or commits the moved, resized or rotated object.
		/// </summary>
		private void EditMouseUp(object sender, MouseEventArgs e)
		{
			if (!EditActive || e.Button != MouseButtons.Left) return;
			CEdit ed = edit;
			KindOfEdit kind = ed.wq;
			if (editDrawing)
			{
				editDrawing = false;
				if (kind == KindOfEdit.Line || kind == KindOfEdit.Pen)
				{
					ed.AddLineObject(null, kind);
				}
				else if (ed.ub != ed.uc && ed.ud != ed.ue)
				{
					int l = Math.Min(ed.ub, ed.uc), r = Math.Max(ed.ub, ed.uc), t = Math.Min(ed.ud, ed.ue), b = Math.Max(ed.ud, ed.ue);
					ed.ub = l; ed.uc = r; ed.ud = t; ed.ue = b;
					ed.AddShapeObject(kind);
				}
				ed.ty.Clear();
			}
			else if (ed.xp > 0 && ed.ux != 0 && ed.ux != 99)
			{
				ed.EndDraw(ed.xp);
				ed.uy = false;
				ed.ux = 0;
			}
			Invalidate();
		}

		/// <summary>
		/// Double click ends the polyline or polygon being drawn.
		/// </summary>
		private void EditDoubleClick(object sender, EventArgs e)
		{
			if (!EditActive) return;
			if (edit.wq == KindOfEdit.Polyline || edit.wq == KindOfEdit.Polygon) edit.ty.RemoveAt(edit.ty.Count - 1);
			edit.CtxtDrawFinish();
			Invalidate();
		}

		/// <summary>
		/// Keys while editing reach the editor commands its context menu calls: Delete, Ctrl+X/C/V
		/// cut, copy and paste, Ctrl+Z/Y undo and redo, Ctrl+A selects all; Escape calls DeselectObjects.
		/// </summary>
		private void EditKeyDown(object sender, KeyEventArgs e)
		{
			if (!EditActive) return;
			switch (e.KeyData)
			{
				case Keys.Delete: edit.DeleteSelectedObjects(); break;
				case Keys.Control | Keys.X: edit.CutSelectedObjects(); break;
				case Keys.Control | Keys.C: edit.CopySelectedObjects(); break;
				case Keys.Control | Keys.V: edit.PasteCopiedObjects(); break;
				case Keys.Control | Keys.Z: edit.Undo(); break;
				case Keys.Control | Keys.Y: edit.Redo(); break;
				case Keys.Control | Keys.A: edit.SelectAllObjects(); break;
				case Keys.Escape: edit.DeselectObjects(); break;
				default: return;
			}
			Invalidate();
		}

		#endregion

		/// <summary>
		/// Reports a refusal of the licence/ready check b().
		/// </summary>
		internal void __n4b227777d4dd1fc61c6f884f() { OnError(Gartavan.ImageKit.Error.ERROR_LICENSED); }

		/// <summary>
		/// Raises "annotation drawn" (with its points) or "annotation changed".
		/// </summary>
		internal void OnAnnotationChanged(EventArgs e)
		{
			annotationsModified = true;
			AnnotationDrawEventArgs a = e as AnnotationDrawEventArgs;
			if (a != null) { if (AnnotationDraw != null) AnnotationDraw(this, a); }
			else if (AnnotationChanged != null) AnnotationChanged(this, e);
		}

		/// <summary>
		/// Raises "selection changed".
		/// </summary>
		internal void OnSelectionChanged(EventArgs e) { if (SelectionChanged != null) SelectionChanged(this, e); }

		internal void OnUndoLimitChanged(EventArgs e) { if (UndoLimitChanged != null) UndoLimitChanged(this, e); }
		internal void OnTextBoxClick(EventArgs e) { if (TextBoxClick != null) TextBoxClick(this, e); }

		/// <summary>
		/// Editor flags: constrainDrag keeps drawn and resized shapes square and lines at 0, 45 or 90 degrees,
		/// mk/ml selection state, mp pointer pressed, ms multi-select,
		/// annotationsModified set when the annotations changed since the last save, mr vector drawing.
		/// </summary>
		internal bool constrainDrag, mk, ml, mp, ms, annotationsModified, mr;
		internal Point mo;

		/// <summary>
		/// Image point of the last right press, where a paste from the context menu lands.
		/// </summary>
		internal Point contextMenuPoint;

		internal bool la;
		internal bool Gray { get { return currentImage != null && currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale; } }

		internal DisplayMode dispmode_unactual { get { return DisplayModeSize; } set { DisplayModeSize = value; } }
		internal bool IsDisplayed { get { return currentImage != null; } }
		internal bool actAsAnnotationTool;
		internal bool viewMode;
		internal bool viewContextMenuDisable;
		internal Cursor currentActualCursor { get { return defaultCursor; } }

		/// <summary>
		/// The names ImageKit.Win.CEdit.cs uses for rn, fZoomRatioX, fZoomRatioY, linkScale and the pan window.
		/// </summary>
		internal bool m_bolChangeSpinRatio { get { return rn; } }
		internal double m_dxRatio { get { return fZoomRatioX; } }
		internal double m_dyRatio { get { return fZoomRatioY; } }
		internal double m_dSpinRatio { get { return linkScale; } }
	}
}
