/*
 * Drives the PowerPoint image-cutting window and a plain window button through a slide host.
 * Window actions are queued with Host.OnWindow before Click, because Click only returns after the
 * window the job opens has been used and closed.
 */
using System.Linq;
using System.Windows.Forms;
using Library.Forms;
using Xunit;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace Library.Tests
{
    public class PowerPointTests
    {
        [Fact]
        public void The_selected_picture_is_cut_into_tiles_that_fill_its_place()
        {
            string picture = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "clip.png");
            using (var bitmap = new System.Drawing.Bitmap(300, 200)) bitmap.Save(picture);
            // The layout line places a shape named 图 at left 30, top 40, 300 × 200, filled from
            // the saved PNG.
            using (var host = new Host("[slide]\n图|30|40|300|200|@" + picture + "\n", true))
            {
                host.PowerPoint.SelectedShapes.Add((PP.ShapeClass)host.PowerPoint.CurrentSlide.Shapes["图"]);
                Host.OnWindow<PPTImageClip>(window =>
                {
                    // The upper box holds the rows, the lower one the columns.
                    NumericUpDown[] inputs = Host.Controls(window).OfType<AntdUI.InputNumber>().OrderBy(i => i.Top).ToArray();
                    // Two rows by three columns turn a 300 × 200 shape into six tiles of 100 ×
                    // 100.
                    inputs[0].Value = 2;
                    inputs[1].Value = 3;
                    Button clip = Host.Controls(window).OfType<AntdUI.Button>().First(b => b.Text == "开始裁剪");
                    clip.PerformClick();
                    // The window is closed once the cut has ended and the button is back.
                    new System.Threading.Thread(() =>
                    {
                        while (!clip.Enabled) System.Threading.Thread.Sleep(50);
                        // Close is invoked on the window's thread, because the check runs on a
                        // background thread.
                        window.BeginInvoke((System.Action)window.Close);
                    }) { IsBackground = true }.Start();
                });
                host.Click("Button_PPTImageClip");
                PP.ShapeClass[] tiles = host.PowerPoint.CurrentSlide.Shapes.Cast<PP.ShapeClass>().ToArray();
                Assert.Equal(6, tiles.Length);
                // Three columns starting at 30 give lefts 30, 130 and 230. Two rows starting at 40
                // give tops 40 and 140.
                Assert.Equal(new[] { 30f, 130f, 230f }, tiles.Select(t => t.Left).Distinct());
                Assert.Equal(new[] { 40f, 140f }, tiles.Select(t => t.Top).Distinct());
                Assert.All(tiles, t => Assert.Equal((100f, 100f), (t.Width, t.Height)));
            }
        }

        [Fact]
        public void Without_a_selected_picture_nothing_is_cut_and_the_button_comes_back()
        {
            using (var host = new Host("[slide]\n标题|0|0|100|50|文字\n", true))
            {
                bool enabled = false;
                Host.OnWindow<PPTImageClip>(window =>
                {
                    Button clip = Host.Controls(window).OfType<AntdUI.Button>().First(b => b.Text == "开始裁剪");
                    clip.PerformClick();
                    // The button state is read in a later queued call, after the failed cut has
                    // had time to finish.
                    Host.OnWindow<PPTImageClip>(w => { enabled = clip.Enabled; w.Close(); });
                });
                host.Click("Button_PPTImageClip");
                Assert.True(enabled);
                // The text shape is left untouched when no picture is selected.
                Assert.Equal("文字", ((PP.ShapeClass)host.PowerPoint.CurrentSlide.Shapes[1]).Text);
            }
        }

        [Fact]
        public void A_window_button_opens_its_window()
        {
            using (var host = new Host("[slide]\n", true))
            {
                string title = null;
                Host.OnWindow<BKWindow>(window => { title = window.Text; window.Close(); });
                host.Click("Button_BKWindow");
                Assert.Equal("Window", title);
            }
        }
    }
}
