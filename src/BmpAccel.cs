/*
 * Edits a bitmap's pixels through a managed byte copy: Lock locks the bitmap's bits and copies
 * every row into rgbValues, SetPixel writes into that copy, and Unlock copies it back and releases
 * the bits. Calls must run in the order Lock, SetPixel, Unlock. PaintBackground follows that order
 * to draw a vertical gradient with a shaded edge.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EQ2GuildChat
{
	class BmpAccel
	{
		private Bitmap m_bitmap;
		public System.Drawing.Bitmap bitmap
		{
			get { return m_bitmap; }
			set { m_bitmap = value; }
		}
		private BitmapData bmpData;
		private bool Locked = false;

		/// <summary>
		/// Holds Stride * Height bytes, including any row padding, so row y starts at offset y *
		/// Stride.
		/// </summary>
		private byte[] rgbValues;

		public void Lock()
		{
			System.Drawing.Rectangle rect;

			// A second Lock returns early, which keeps the existing copy and its pending edits.
			if (Locked) return;
			rect = new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height);
			bmpData = m_bitmap.LockBits(rect, ImageLockMode.ReadWrite, m_bitmap.PixelFormat); 
			IntPtr ptr = bmpData.Scan0;
			int bytes = bmpData.Stride * m_bitmap.Height;
			rgbValues = new byte[bytes];

			System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, bytes);
			Locked = true;
		}
		public void Unlock()
		{
			if (!Locked) return;
			IntPtr ptr = bmpData.Scan0;
			int bytes = bmpData.Stride * m_bitmap.Height;
			// Edits reach the bitmap only here, so skipping Unlock loses them.
			System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, ptr, bytes);
			m_bitmap.UnlockBits(bmpData);
			Locked = false;
		}
		public void SetPixel(int x, int y, byte r, byte g, byte b)
		{
			// Each pixel takes three bytes, stored blue, green, red. For example, x=2, y=1 and
			// Stride=12 give p = 1*12 + 2*3 = 18.
			int p = y * bmpData.Stride + x * 3;
			rgbValues[p++] = b;
			rgbValues[p++] = g;
			rgbValues[p++] = r;
		}
		public void SetPixel(int x, int y, Color c)
		{
			SetPixel(x, y, c.R, c.G, c.B);
		}

		/// <summary>
		/// p counts from s, and e equal to s divides by zero. Example: r1=0xe3 (227),
		/// r2=0x87 (135), s=0, e=10, p=5 gives (-92*5/10)+227 = 181.
		/// </summary>
		private Color InterpolateColor(int r1, int g1, int b1, int r2, int g2, int b2, int s, int e, int p)
		{
			int r = ((r2 - r1) * (p - s) / (e - s)) + r1;
			int g = ((g2 - g1) * (p - s) / (e - s)) + g1;
			int b = ((b2 - b1) * (p - s) / (e - s)) + b1;
			return Color.FromArgb(r, g, b);
		}

		private void PaintBackground(Color BGColor)
		{
			int wd, ht;
			wd = bitmap.Width;
			ht = bitmap.Height;
			Lock();
			for (int i = 0; i < ht; i++)
			{
				// Row i blends from the first color at the top (i=0) to the second at the bottom
				// (i=ht-1).
				Color lc = InterpolateColor(0xe3, 0xef, 0xe1, 0x87, 0xad, 0xe4, 0, ht - 1, i);
				for (int j = 0; j < wd; j++)
					SetPixel(j, i, lc);
			}

			SetPixel(1, 0, 0xcb, 0xe1, 0xfc); // Top
			SetPixel(0, 1, 0xcb, 0xe1, 0xfc);

			SetPixel(0, ht - 3, 0x7b, 0xa4, 0xe0);
			SetPixel(1, ht - 2, 0x7b, 0xa4, 0xe0); // Left

			for (int i = 2; i < wd - 2; i++)
				SetPixel(i, ht - 1, 0x3b, 0x61, 0x9c);
			SetPixel(wd - 2, ht - 2, 0x3b, 0x61, 0x9c);
	
			for (int i = 2; i < ht - 2; i++)
				SetPixel(wd - 1, i, InterpolateColor(0x7F, 0xB1, 0xFA, 0x11, 0x46, 0x9F, 2, ht - 3, i)); // Right

			// The corner pixels are painted last in BGColor, overwriting the gradient and border
			// there.
			SetPixel(0, 0, BGColor);
			SetPixel(0, ht - 2, BGColor);

			SetPixel(1, ht - 1, BGColor);
			SetPixel(0, ht - 1, BGColor); // Bottom
	
			SetPixel(wd - 1, ht - 2, BGColor);
			SetPixel(wd - 2, ht - 1, BGColor);
			SetPixel(wd - 1, ht - 1, BGColor);	// Right

			SetPixel(wd - 2, 0, BGColor);
			SetPixel(wd - 1, 0, BGColor);
			SetPixel(wd - 1, 1, BGColor);

			Unlock();
		}

	}
}
