/*
 * Window-shape and transparency helpers for WinForms forms, built on user32 and gdi32 calls that
 * pass handles as 32-bit ints. MakeWindowLayered has to run before SetOpacity, because the alpha
 * value only applies to a window that has the layered extended style. Trans_FormW starts from a
 * rectangular region, removes each corner pixel whose background colour matches a key colour, and
 * hands the result to the window, keeping the region handles in CurRgn and TempRgn between steps.
 * g_TransparentWindow instead moves a form and sets its WinForms Opacity.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace MediaEvravelStart
{
    public class csModTrans
    {
        #region { Trans Form Window }

        [DllImport("user32", EntryPoint = "SetWindowRgn", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetWindowRgn(int hwnd, int hRgn, bool bRedraw);

		[DllImport("gdi32", EntryPoint = "CreateRectRgn", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateRectRgn(int X1, int Y1, int X2, int Y2);

		[DllImport("gdi32", EntryPoint = "CombineRgn", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CombineRgn(int hDestRgn, int hSrcRgn1, int hSrcRgn2, int nCombineMode);

		public const int WM_NCLBUTTONDOWN = 161;
		public const int HTCAPTION = 2;
		/// <summary>
		/// CombineRgn mode that keeps the part of the first source region not covered by the
		/// second.
		/// </summary>
		public const int RGN_DIFF = 4;

		[DllImport("user32", EntryPoint = "ReleaseCapture", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern void ReleaseCapture();

		[DllImport("gdi32", EntryPoint = "DeleteObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int DeleteObject(int hObject);

		/// <summary>
		/// CurRgn accumulates the shape while Trans_FormW runs; TempRgn holds one 1x1 pixel region
		/// at a time and is deleted right after use.
		/// </summary>
		private int CurRgn,TempRgn;

        #endregion


        #region { Trans Form Window - Winapi }

        [DllImport("user32", EntryPoint = "SetWindowLongA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern int SetWindowLong(int hwnd, int nIndex, int dwNewLong);

		[DllImport("user32", EntryPoint = "GetWindowLongA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern int GetWindowLong(int hwnd, int nIndex);

		[DllImport("user32", EntryPoint = "SetLayeredWindowAttributes", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern int SetLayeredWindowAttributes(int hwnd, int crKey, byte bAlpha, int dwFlags);

		private const int LWA_COLORKEY = 1;
		private const int LWA_ALPHA = 2;

		private const int GWL_EXSTYLE = -20;

		private const int WS_EX_LAYERED = 0x80000;

		/// <summary>
		/// Reads the current extended style and ORs in WS_EX_LAYERED, so the other style bits stay
		/// intact.
		/// </summary>
		public void MakeWindowLayered(ref int hwnd)
		{
            int wl = GetWindowLong(hwnd, GWL_EXSTYLE);
			wl = wl | WS_EX_LAYERED;
			SetWindowLong(hwnd, GWL_EXSTYLE, wl);
		}

		public void SetOpacity(ref int hwnd, ref byte Opacity)
		{
			// With only LWA_ALPHA set, the colour-key argument 0 is ignored; an Opacity of 0 is
			// fully transparent and 255 is opaque.
			SetLayeredWindowAttributes(hwnd, 0, Opacity, LWA_ALPHA);
		}

        #endregion


        #region { Trans Form Window - RGN Option }

        public void Trans_FormW(Form frmName, Color trans_Color, int wiSize, int heSize)
        {
            int x = 0,y = 0;
            // Copies the background image so GetPixel can read it. BackgroundImage must be set and
            // at least wiSize by heSize pixels, or GetPixel throws.
            Bitmap bmpBackground = new Bitmap(frmName.BackgroundImage);

            // Starts from the whole wiSize by heSize rectangle; only matching corner pixels are
            // removed, and the interior is never tested.
            CurRgn = CreateRectRgn(0, 0, wiSize, heSize);

            // Top-left corner: x and y run from 0 through 6 inclusive, a 7x7 block, while each
            // other corner scans only 6 pixels on its far sides.
            while (y <= 6)
            {
                while (x <= 6)
                {
                    Color clr = bmpBackground.GetPixel(x, y);
                    // Only R, G and B are compared, so alpha is ignored; the & operator evaluates
                    // all three comparisons.
                    if (clr.R == trans_Color.R & clr.G == trans_Color.G & clr.B == trans_Color.B)
                    {
                        TempRgn = CreateRectRgn(x, y, x + 1, y + 1);

                        // RGN_DIFF writes CurRgn minus the pixel back into CurRgn. TempRgn remains
                        // owned by this code, which is why DeleteObject follows.
                        CombineRgn(CurRgn, CurRgn, TempRgn, RGN_DIFF);

                        DeleteObject(TempRgn);
                    }
                    x++;
                }

                y++;
                x = 0;
            }

            x = 0;
            y = heSize - 6;
            while (y < heSize)
            {
                while (x <= 6)
                {
                    Color clr = bmpBackground.GetPixel(x, y);
                    if (clr.R == trans_Color.R & clr.G == trans_Color.G & clr.B == trans_Color.B)
                    {
                        TempRgn = CreateRectRgn(x, y, x + 1, y + 1);

                        CombineRgn(CurRgn, CurRgn, TempRgn, RGN_DIFF);

                        DeleteObject(TempRgn);
                    }
                    x++;
                }

                y++;
                x = 0;
            }

            x = wiSize - 6;
            y = 0;
            while (y <= 6)
            {
                while (x < wiSize)
                {
                    Color clr = bmpBackground.GetPixel(x, y);
                    if (clr.R == trans_Color.R & clr.G == trans_Color.G & clr.B == trans_Color.B)
                    {
                        TempRgn = CreateRectRgn(x, y, x + 1, y + 1);

                        CombineRgn(CurRgn, CurRgn, TempRgn, RGN_DIFF);

                        DeleteObject(TempRgn);
                    }
                    x++;
                }

                y++;
                x = wiSize - 6;
            }

            // Bottom-right corner is a 6x6 block: with wiSize 300 and heSize 200, x runs 294 to
            // 299 and y runs 194 to 199.
            x = wiSize - 6;
            y = heSize - 6;
            while (y < heSize)
            {
                while (x < wiSize)
                {
                    Color clr = bmpBackground.GetPixel(x, y);
                    if (clr.R == trans_Color.R & clr.G == trans_Color.G & clr.B == trans_Color.B)
                    {
                        TempRgn = CreateRectRgn(x, y, x + 1, y + 1);

                        CombineRgn(CurRgn, CurRgn, TempRgn, RGN_DIFF);

                        DeleteObject(TempRgn);
                    }
                    x++;
                }

                y++;
                x = wiSize - 6;
            }

          // Once SetWindowRgn succeeds, the system owns the region, so CurRgn is not deleted here;
          // passing true makes the window redraw with its new shape.
          SetWindowRgn(frmName.Handle.ToInt32(), CurRgn, true);
          bmpBackground.Dispose();

        }

        public void g_TransparentWindow(Form formName, int x, int y, float sgValue)
        {

            // Sets Form.Opacity, where 1.0 is opaque and 0.0 invisible, rather than using the
            // layered-window calls above.
            formName.Left = x;
            formName.Top = y;
            formName.Opacity = sgValue;
        }

        #endregion

    }
}
