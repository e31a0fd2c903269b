/*
 * Draws the crop controller's overlay clipped to a given rectangle, and does nothing once
 * disposed, without a controller, or for an empty area.
 */
using System;
using System.Drawing;

namespace CropTools
{
	/// <summary>
	/// 在给定区域内（裁剪到该区域）画出裁剪框。
	/// </summary>
	internal class FramePainter : IDisposable
	{
		private Gartavan.ImageKit.Win.ImageKit imageKit;

		internal FramePainter(Gartavan.ImageKit.Win.ImageKit ik)
		{
			this.imageKit = ik;
		}

		public void Dispose()
		{
			imageKit = null;
		}

		internal void Draw(Graphics g, int x, int y, int width, int height)
		{
			if (imageKit == null || imageKit.cropController == null || width < 1 || height < 1)
				return;
			// Restoring the old clip afterwards keeps the overlay's clip from limiting later
			// drawing on g.
			Region old = g.Clip;
			g.SetClip(new Rectangle(x, y, width, height));
			imageKit.cropController.DrawCropOverlay(g);
			g.Clip = old;
		}

		internal void Draw(Graphics g, Rectangle area)
		{
			Draw(g, area.X, area.Y, area.Width, area.Height);
		}
	}
}
