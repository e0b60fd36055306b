/*
 * Draws a translucent, click-through highlight over the active Excel sheet that follows the
 * current selection. When a workbook is activated, a mask form is created, reparented into the
 * workbook window and driven by a timer. On each tick the selection's screen rectangle is worked
 * out. Its points are turned into pixels using the screen DPI and zoom, and then snapped to real
 * cell borders by probing RangeFromPoint pixel by pixel. The mask gets that rectangle, the Excel
 * usable area, the colour from settings and the fill mode.
 */
using Library.Common;
using Library.Forms;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Library.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    internal partial class SpotLight
    {
        /// <summary>
        /// Four ints in the order GetWindowRect fills a Win32 RECT, so after that call Width and
        /// Height hold the right and bottom coordinates; GetSelectionRect also uses them as right
        /// and bottom edges before turning them into sizes.
        /// </summary>
        struct ScreenRect
        {
            public int Left;
            public int Top;
            public int Width;
            public int Height;
        }

        /// <summary>
        /// Passed on to the mask form to choose whether the selection's row, its column or both are
        /// highlighted.
        /// </summary>
        public enum SpotLightType
        {
            /// <summary>
            /// 行和列
            /// </summary>
            FillBoth = 0,

            /// <summary>
            /// 整行
            /// </summary>
            FillRow,

            /// <summary>
            /// 整列
            /// </summary>
            FillColumn
        }

        #region 字段
        internal static bool State;

        public frmMask MaskForm;

        public Timer Ticker;

        /// <summary>
        /// Timer interval in milliseconds; Tm_Tick copies it into Ticker, so a changed value takes
        /// effect after the next tick.
        /// </summary>
        public Int32 rate = 50;

        /// <summary>
        /// Highlight colour, overwritten from settings by LoadColor before every mask update.
        /// </summary>
        public Color col = Color.FromArgb(255, 255, 0);

        /// <summary>
        /// Mask opacity applied on each update; a minimized window sets the mask back to 0.
        /// </summary>
        public float opt = 0.3f;

        public SpotLightType FillMode;
        #endregion

        #region 方法
        [DllImport("user32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr p0, IntPtr p1, string p2, string p3);
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        static extern int GetDeviceCaps(IntPtr p0, int p1);
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr p0);
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        static extern bool ReleaseDC(IntPtr p0, IntPtr p1);
        [DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
        static extern bool GetWindowRect(IntPtr p0, ref ScreenRect p1);
        [DllImport("user32", EntryPoint = "SetWindowLong")]
        static extern uint SetWindowLong(IntPtr p0, Int32 p1, uint p2);
        [DllImport("user32", EntryPoint = "GetWindowLong")]
        static extern uint GetWindowLong(IntPtr p0, Int32 p1);
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        static extern int SetParent(IntPtr p0, IntPtr p1);

        /// <summary>
        /// Returns the Excel desk window's screen left and top, with the active window's usable
        /// size converted from points to pixels. DPI is read as LOGPIXELSX and LOGPIXELSY. For
        /// example, a UsableHeight of 720 points at 96 DPI and 72 points per inch gives 960 pixels.
        /// </summary>
        static Rectangle GetExcelWindowRect()
        {
            IntPtr dc;
            double pointsPerInch;

            ScreenRect rec = new ScreenRect();

            dc = GetDC(IntPtr.Zero);

            int lif = GetDeviceCaps(dc, 88);
            int top = GetDeviceCaps(dc, 90);

            ReleaseDC(IntPtr.Zero, dc);

            dc = FindWindowEx((IntPtr)Globals.XlsApp.Hwnd, IntPtr.Zero, "XLDESK", String.Empty);
            GetWindowRect(dc, ref rec);

            pointsPerInch = Globals.XlsApp.InchesToPoints(1);

            double hei = (Globals.XlsApp.ActiveWindow.UsableHeight * top) / pointsPerInch;
            // The variable is reused here to hold the width in pixels.
            pointsPerInch = (Globals.XlsApp.ActiveWindow.UsableWidth * lif) / pointsPerInch;

            return new Rectangle(rec.Left, rec.Top, (int)pointsPerInch, (int)hei);
        }

        /// <summary>
        /// Adds WS_EX_TRANSPARENT and WS_EX_LAYERED to the window's extended style (GWL_EXSTYLE) so
        /// mouse input passes through the mask to the sheet beneath.
        /// </summary>
        void MakeClickThrough(IntPtr e)
        {
            uint i = GetWindowLong(e, -20);
            SetWindowLong(e, -20, i | 32u | 0x00080000u);
        }

        /// <summary>
        /// 返回选择区域
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        private static ScreenRect GetSelectionRect(Excel.Range selection)
        {
            ScreenRect ro = new ScreenRect();

            Int32 cx, cy;
            double ratioX;

            IntPtr dc = GetDC(IntPtr.Zero);
            cx = GetDeviceCaps(dc, 88);
            cy = GetDeviceCaps(dc, 90);
            ReleaseDC(IntPtr.Zero, dc);

            ratioX = Globals.XlsApp.InchesToPoints(1);

            double hei = Globals.XlsApp.InchesToPoints(1);

            // Points per screen pixel at the current zoom. At 72 points per inch, 96 DPI and 100%
            // zoom this is 0.75, so a selection Left of 150 points lies 200 pixels right of the
            // sheet origin.
            ratioX = (double)(ratioX / cx * (100 / Globals.XlsApp.ActiveWindow.Zoom));

            hei = (double)(hei / cy * (100 / Globals.XlsApp.ActiveWindow.Zoom));

            // Screen x of the sheet's point 0, used as the origin for the selection's offset.
            cx = Globals.XlsApp.ActiveWindow.PointsToScreenPixelsX(0);

            ro.Left = cx + (Int32)((double)selection.Left / ratioX);

            cy = Globals.XlsApp.ActiveWindow.PointsToScreenPixelsY(0);

            ro.Top = cy + (Int32)((double)selection.Top / hei);

            cx = ro.Left;
            cy = ro.Top;

            // Snaps the rough pixel estimate to the actual left border of the selection's first
            // column, and the row likewise.
            ro.Left = FindColumnEdge(selection.Column, cx, cy);

            ro.Top = FindRowEdge(selection.Row, cx, cy);

            // Right edge estimate, held in Width until the snap and subtraction below turn it into
            // a width.
            ro.Width = ro.Left + (Int32)((float)selection.Width / ratioX);
            ro.Height = ro.Top + (Int32)((float)selection.Height / hei);

            // Snaps to the border of the first column past the selection, so the right edge lies
            // where the next column begins.
            ro.Width = FindColumnEdge(selection.Column + selection.Columns.Count, ro.Width, cy);

            ro.Height = FindRowEdge(selection.Row + selection.Rows.Count, cx, ro.Height);
            ro.Width -= ro.Left;
            ro.Height -= ro.Top;

            return ro;
        }

        /// <summary>
        /// 返回单元格位置
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Rectangle CellLocation(Excel.Range range)
        {
            // Same clamping as UpdateMask, but the result is made relative to the desk window's
            // top-left corner.
            Rectangle cra = GetExcelWindowRect();
            ScreenRect sel = GetSelectionRect(range);

            int wid;
            if (sel.Width < cra.Width)
            {
                wid = sel.Width;
            }
            else
            {
                wid = cra.Width;
            }
            sel.Width = wid;

            int hei;
            if (sel.Height < cra.Height)
            {
                hei = sel.Height;
            }
            else
            {
                hei = cra.Height;
            }
            sel.Height = hei;
            return new Rectangle(sel.Left - cra.Left, sel.Top - cra.Top, sel.Width, sel.Height);
        }

        /// <summary>
        /// Walks one pixel at a time along x from (x, y) to the first pixel whose column is the
        /// given column or greater. Column 1 has no column before it, so the start point is returned
        /// unchanged.
        /// </summary>
        private static Int32 FindColumnEdge(Int32 column, Int32 x, Int32 y)
        {
            if (column == 1)
            {
                return x;
            }

            // If the start pixel is not over a cell, there is nothing to walk along, so the start
            // point is returned.
            Excel.Range range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y) as Excel.Range;
            if (range == null)
            {
                return x;
            }

            if (range.Column >= column)
            {
                do
                {
                    x--;
                    range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y);
                } while (range != null && range.Column >= column);
                // The loop stopped one pixel too far left, so stepping back lands on the leftmost
                // pixel still in the target column or beyond.
                x++;
            }
            else
            {
                // Past the grid's right edge RangeFromPoint gives null, and the walk stops there.
                do
                {
                    x++;
                    range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y);
                } while (range != null && range.Column < column);
                // The step back leaves x on the last pixel before the target column, or on the
                // last pixel over the grid when the walk ran off it.
                x--;
            }
            return x;
        }

        /// <summary>
        /// Same pixel walk as FindColumnEdge, but along y for the given row.
        /// </summary>
        private static Int32 FindRowEdge(Int32 row, Int32 x, Int32 y)
        {
            if (row == 1)
            {
                return y;
            }

            Excel.Range range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y) as Excel.Range;
            if (range == null)
            {
                return y;
            }

            if (range.Row >= row)
            {
                do
                {
                    y--;
                    range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y);
                } while (range != null && range.Row >= row);
                y++;
            }
            else
            {
                do
                {
                    y++;
                    range = Globals.XlsApp.ActiveWindow.RangeFromPoint(x, y);
                } while (range != null && range.Row < row);
                y--;
            }
            return y;
        }

        /// <summary>
        /// The first activation builds the mask hidden and topmost, parents it to the workbook's
        /// EXCEL7 window under XLDESK and starts the timer. Later activations only move the
        /// existing mask into the newly active workbook window. Nothing happens while
        /// ExcelAction.CurrentSpotLight is null.
        /// </summary>
        private void OnWorkbookActivate(Excel.Workbook workbook)
        {
            if (ExcelAction.CurrentSpotLight == null)
            {
                return;
            }

            IntPtr child, i;
            if (MaskForm == null)
            {
                MaskForm = new frmMask
                {
                    ShowInTaskbar = false
                };
                MakeClickThrough(MaskForm.Handle);
                MaskForm.Opacity = 0;
                MaskForm.TopMost = true;

                Ticker = new Timer
                {
                    Interval = rate
                };
                MaskForm.Show();
                IntPtr desk = FindWindowEx((IntPtr)Globals.XlsApp.Hwnd, IntPtr.Zero, "XLDESK", null);
                child = FindWindowEx(desk, IntPtr.Zero, "EXCEL7", null);
                SetParent(MaskForm.Handle, child);
                // Removing before adding keeps a single Tick handler even if this code runs again
                // with the same timer.
                Ticker.Tick -= Tm_Tick;
                Ticker.Tick += Tm_Tick;
                Ticker.Start();
                return;
            }
            i = FindWindowEx((IntPtr)Globals.XlsApp.Hwnd, IntPtr.Zero, "XLDESK", null);
            i = FindWindowEx(i, IntPtr.Zero, "EXCEL7", null);
            SetParent(MaskForm.Handle, i);
        }

        private void OnWorkbookBeforeClose(Excel.Workbook workbook, ref bool cancel)
        {
            if (MaskForm != null)
            {
                StartSpotLight(true);
            }
        }

        /// <summary>
        /// Runs every rate milliseconds. It hides the mask while the window is minimized. When the
        /// selection is not a Range, for example a shape, the mask is left as it was.
        /// </summary>
        public void Tm_Tick(Object sender, EventArgs args)
        {
            if (!Globals.IsRunning)
            {
                return;
            }

            if (Globals.XlsApp.ActiveWindow.WindowState == Excel.XlWindowState.xlMinimized)
            {
                MaskForm.Opacity = 0;
                return;
            }

            Excel.Range range = Globals.XlsApp.Selection as Excel.Range;
            if (range != null)
            {
                UpdateMask(range);
            }

            if (Ticker.Interval != rate)
            {
                Ticker.Interval = rate;
            }
        }

        /// <summary>
        /// Any exception during an update is swallowed, so a failed COM call or a bad colour only
        /// skips that tick and the timer keeps running.
        /// </summary>
        private void UpdateMask(Excel.Range range)
        {

            Rectangle bounds;
            ScreenRect sel;

            try
            {
                if (!Globals.IsRunning)
                {
                    return;
                }

                if (MaskForm != null)
                {
                    // Reloaded on every update, so a colour chosen in settings shows up without
                    // restarting the highlight.
                    LoadColor();
                    bounds = GetExcelWindowRect();
                    MaskForm.Opacity = opt;

                    sel = GetSelectionRect(range);

                    // After SetParent the mask is a child of the workbook window, so (0, 0) is
                    // that window's corner and the mask covers the usable area.
                    MaskForm.Location = new System.Drawing.Point(0, 0);

                    MaskForm.Size = new Size(bounds.Width, bounds.Height);

                    int wid;
                    // Clamps the selection to the usable area, so a selection larger than the
                    // visible sheet never gives the mask a rectangle wider or taller than the
                    // window.
                    if (sel.Width < bounds.Width)
                    {
                        wid = sel.Width;
                    }
                    else
                    {
                        wid = bounds.Width;
                    }
                    sel.Width = wid;

                    int hei;
                    if (sel.Height < bounds.Height)
                    {
                        hei = sel.Height;
                    }
                    else
                    {
                        hei = bounds.Height;
                    }
                    sel.Height = hei;

                    MaskForm.MaxRec = bounds;
                    // The mask receives both the full area and the selection rectangle, and draws
                    // according to col and FillMode.
                    MaskForm.CalcRec = new Rectangle(sel.Left, sel.Top, sel.Width, sel.Height);
                    MaskForm.UpdateRange(col, FillMode);
                }
            }
            catch (Exception ex)
            {
                ex.Data.Clear();
            }
        }
        #endregion

        private void LoadColor()
        {
            // The value is three comma-separated integers for red, green and blue, as
            // Button_juguangdeng_set saves it; yellow until one is chosen.
            // A setting that does not read as three numbers keeps the yellow.
            String[] h = Ini.Gets("RUNTIME", "juguangdeng", "255,255,0", String.Empty, String.Empty).Split(',');
            // A component outside 0 to 255 makes Color.FromArgb throw, and the catch in UpdateMask
            // absorbs it for that tick.
            int r, g, b;
            col = h.Length == 3 && int.TryParse(h[0], out r) && int.TryParse(h[1], out g) && int.TryParse(h[2], out b) ? Color.FromArgb(r, g, b) : Color.FromArgb(255, 255, 0);
        }
    }
}
