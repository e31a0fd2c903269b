/*
 * Keeps the viewer's edit and selection state and draws its dashed outlines. EditLook stores
 * start, current and polyline points in image pixels and maps them to the screen through its own
 * CoordinateMapper at each draw. MarkerRect converts pointer positions to image pixels and writes
 * them into the ImageKit's SelStart/SelEnd fields. MaskPainter shades and outlines its Areas
 * either as given or scaled for the pan window. Callers update these points before asking for a
 * repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Gartavan.ImageKit.Win;

namespace CropTools
{
	/// <summary>
	/// 查看器的编辑状态：bWhole 为真时 ImageCanvas 画出正在编辑的区域。
	/// Start_X/Y 与 Cur_X/Y 是图像坐标，PtPoint 是折线的图像坐标点。
	/// </summary>
	internal class EditLook
	{
		private Gartavan.ImageKit.Win.ImageKit owner;
		private CoordinateMapper mapper;

		internal bool bWhole;
		internal KindOfEdit EditSource = KindOfEdit.None;
		internal KindOfEdit iEditSource = KindOfEdit.None;
		internal bool Move_arrow, DragMove, DblClick_Draw, bDuring_Move, Chr_1_ReSet, Cur_Char_ReSet, Dot_Draw;
		internal bool ArrowMoving, xEntryArea, Sel_hit, Created_else, bChoice_Flag, sButton3_Select, xRoundLine_Flag, sCreated_else;
		internal int iButtonState, iKeyStates;
		internal int Start_X, Start_Y, Cur_X, Cur_Y;
		internal bool Mode_AUTO;
		internal double Mode_AUTO_X, Mode_AUTO_Y;
		internal List<Point> PtPoint = new List<Point>();
		internal string FontName = "Arial";
		internal float FontSize = 12;
		internal bool FontBold, FontItalic, FontStrikeout, FontUnderline;
		/// <summary>
		/// Screen rectangle kept from its last setter and drawn as it is, so it goes stale after a
		/// zoom or scroll until it is set again.
		/// </summary>
		private Rectangle entryArea;

		internal EditLook(Gartavan.ImageKit.Win.ImageKit ik)
		{
			owner = ik;
			mapper = new CoordinateMapper(ik);
		}

		/// <summary>
		/// Orders the mapped corners so a drag up or left still gives a positive size: image
		/// (10,10) and (5,2) at zoom 2, origin 0 → rectangle (10,4)–(20,20).
		/// </summary>
		private Rectangle ScreenRect(int x1, int y1, int x2, int y2)
		{
			int a = mapper.bw(x1), b = mapper.bx(y1), c = mapper.bw(x2), d = mapper.bx(y2);
			return Rectangle.FromLTRB(Math.Min(a, c), Math.Min(b, d), Math.Max(a, c), Math.Max(b, d));
		}

		private static void DrawFrame(Graphics g, Rectangle r)
		{
			using (Pen p = new Pen(Color.Black, 1))
			{
				p.DashStyle = DashStyle.Dash;
				g.DrawRectangle(p, r);
			}
		}

		/// <summary>
		/// 取得屏幕点对应的位置（不吸附时即该点）。
		/// </summary>
		internal void Get_SrcPosit(int x, int y, ref int xs, ref int ys) { xs = x; ys = y; }

		internal void showSrcRect(Graphics g, bool thumbnail) { DrawFrame(g, ScreenRect(Start_X, Start_Y, Cur_X, Cur_Y)); }
		internal void Draw_SrcArea(Graphics g, bool thumbnail) { DrawFrame(g, entryArea); }
		internal void showMoveRect(Graphics g, bool thumbnail) { DrawFrame(g, entryArea); }

		/// <summary>
		/// The pointer goes to image pixels and back, so the far edge lands on an image-pixel
		/// boundary at the current zoom.
		/// </summary>
		internal void _SetMoveEntryArea(int x, int y) { entryArea = ScreenRect(Start_X, Start_Y, mapper.bu(x), mapper.bv(y)); }
		internal void Move_EntryArea(int x, int y) { entryArea = ScreenRect(Start_X, Start_Y, Cur_X, Cur_Y); }
		internal void SetChoiceEntryArea(int x, int y) { _SetMoveEntryArea(x, y); }

		internal void Draw_Area_GR(Graphics g, KindOfEdit kind, bool thumbnail)
		{
			Rectangle r = ScreenRect(Start_X, Start_Y, Cur_X, Cur_Y);
			using (Pen p = new Pen(Color.Black, 1))
			{
				// Only Ellipse draws an ellipse; every other kind is outlined as a plain
				// rectangle.
				if (kind == KindOfEdit.Ellipse) g.DrawEllipse(p, r);
				else g.DrawRectangle(p, r);
			}
		}

		internal void lin_poly_Draw(Graphics g, bool thumbnail)
		{
			List<Point> pts = new List<Point>();
			foreach (Point pt in PtPoint) pts.Add(new Point(mapper.bw(pt.X), mapper.bx(pt.Y)));
			// The current point is the trailing rubber-band vertex, so one stored vertex already
			// draws a segment and none draws nothing.
			pts.Add(new Point(mapper.bw(Cur_X), mapper.bx(Cur_Y)));
			if (pts.Count < 2) return;
			using (Pen p = new Pen(Color.Black, 1))
			{
				g.DrawLines(p, pts.ToArray());
			}
		}

		internal void Init_DrawString(int x, int y) { Start_X = Cur_X = x; Start_Y = Cur_Y = y; }

		internal Font SetRectChrFont(string name, float size, bool bold, bool italic, bool strikeout, bool underline, double scale)
		{
			FontStyle st = FontStyle.Regular;
			if (bold) st |= FontStyle.Bold;
			if (italic) st |= FontStyle.Italic;
			if (strikeout) st |= FontStyle.Strikeout;
			if (underline) st |= FontStyle.Underline;
			// The size is scaled, so 12 at 1.5 gives 18; the caller owns and disposes the returned
			// Font.
			return new Font(name, (float)(size * scale), st);
		}
	}

	/// <summary>
	/// 标记矩形：SelStartX/Y 到 SelEndX/Y（图像坐标）的拖动、移动与缩放。
	/// </summary>
	internal class MarkerRect
	{
		private Gartavan.ImageKit.Win.ImageKit owner;
		private CoordinateMapper mapper;
		private Point moveFrom;

		internal MarkerRect(Gartavan.ImageKit.Win.ImageKit ik)
		{
			owner = ik;
			mapper = new CoordinateMapper(ik);
		}

		/// <summary>
		/// 将屏幕点限制在图像显示区内。
		/// </summary>
		internal void Drag_Point(int x, int y, ref int xs, ref int ys)
		{
			Rectangle r = owner.Panel_rect;
			// Clamps inclusively to Right and Bottom: Panel_rect (0,0,100,50) and point (130,−5) →
			// (100,0).
			xs = Math.Max(r.Left, Math.Min(r.Right, x));
			ys = Math.Max(r.Top, Math.Min(r.Bottom, y));
		}

		internal void Drag_Draw(Graphics g)
		{
			Rectangle r = Rectangle.FromLTRB(Math.Min(mapper.bw(owner.SelStartX), mapper.bw(owner.SelEndX)), Math.Min(mapper.bx(owner.SelStartY), mapper.bx(owner.SelEndY)),
				Math.Max(mapper.bw(owner.SelStartX), mapper.bw(owner.SelEndX)), Math.Max(mapper.bx(owner.SelStartY), mapper.bx(owner.SelEndY)));
			using (Pen p = new Pen(Color.Black, 1))
			{
				p.DashStyle = DashStyle.Dash;
				g.DrawRectangle(p, r);
			}
		}

		/// <summary>
		/// 以起点为基准、保持 SelStart 与 SelEnd 现有的纵横比设定终点。
		/// </summary>
		internal void KeepAspect(int xs, int startX, int ys, int startY, int corner)
		{
			int w = mapper.ToImageX(xs) - startX;
			int h = mapper.ToImageY(ys) - startY;
			int ow = owner.SelEndX - owner.SelStartX, oh = owner.SelEndY - owner.SelStartY;
			// A selection with zero width or zero height has no ratio, so the end point simply
			// follows the pointer.
			if (ow == 0 || oh == 0)
			{
				owner.SelEndX = startX + w;
				owner.SelEndY = startY + h;
				return;
			}
			double ratio = Math.Abs((double)oh / ow);
			owner.SelEndX = startX + w;
			// Height is |w| times the old |height/width|, signed like h (0 counts as down): old
			// 40×20, start (0,0), pointer at image (30,−5) → end (30,−15).
			owner.SelEndY = startY + Math.Sign(h == 0 ? 1 : h) * (int)(Math.Abs(w) * ratio);
		}

		internal void MovePoint(int x, int y)
		{
			int dx = mapper.ToImageX(x) - moveFrom.X, dy = mapper.ToImageY(y) - moveFrom.Y;
			// An empty moveFrom marks the first call, which only records the anchor; later calls
			// shift both corners by the image-pixel change since the previous call.
			if (moveFrom != Point.Empty)
			{
				owner.SelStartX += dx; owner.SelEndX += dx;
				owner.SelStartY += dy; owner.SelEndY += dy;
			}
			moveFrom = new Point(mapper.ToImageX(x), mapper.ToImageY(y));
		}

		internal void ResizePoint(int xs, int ys)
		{
			owner.SelEndX = mapper.ToImageX(xs);
			owner.SelEndY = mapper.ToImageY(ys);
		}
	}

	/// <summary>
	/// 标尺：Reset 在布局改变后清除已画的刻度。
	/// </summary>
	internal class RulerState
	{
		internal int Origin;
		internal void Reset() { Origin = 0; }
	}

	/// <summary>
	/// 预览窗口上的遮罩：Areas 中的每个矩形（图像坐标）半透明覆盖。
	/// </summary>
	internal class MaskPainter
	{
		internal KindOfEdit CurOperation = KindOfEdit.None;
		internal List<Rectangle> Areas = new List<Rectangle>();
		private Gartavan.ImageKit.Win.ImageKit owner;

		internal MaskPainter(Gartavan.ImageKit.Win.ImageKit ik) { owner = ik; }

		private Rectangle ToPan(Rectangle r)
		{
			// The factor is 1 without a pan window or when VWidth is below 1; values truncate, so
			// width 101 at 0.5 → 50.
			double s = owner.panWindow == null || owner.VWidth < 1 ? 1 : owner.panWindow.RatioOfSize;
			return new Rectangle((int)(r.X * s), (int)(r.Y * s), (int)(r.Width * s), (int)(r.Height * s));
		}

		internal void DrawImageMask(Graphics g, bool pan)
		{
			// Alpha 96 of 255 makes the shade about 38% opaque.
			using (SolidBrush b = new SolidBrush(Color.FromArgb(96, Color.Black)))
			{
				foreach (Rectangle r in Areas) g.FillRectangle(b, pan ? ToPan(r) : r);
			}
		}

		internal void ReverseData(Graphics g, bool pan)
		{
			using (Pen p = new Pen(Color.White, 1))
			{
				foreach (Rectangle r in Areas) g.DrawRectangle(p, pan ? ToPan(r) : r);
			}
		}

		internal void ReverseClick(Graphics g, bool pan) { ReverseData(g, pan); }
	}
}
