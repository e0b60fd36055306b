/*
 * Draws text into PNG files and runs the OCR helpers on them. The OCR key settings are set before
 * each test. General text, VAT invoice items, the missing-key case and the ribbon's
 * picture-to-cells job are each checked.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Library.Common;
using Xunit;

namespace Library.Tests
{
    public class OcrTests
    {
        /// <summary>The lines drawn large and black on white, as a PNG file.</summary>
        private static string Picture(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            // The height is 110 px per line plus 60, so two lines give a 900 × 280 canvas.
            using (var bitmap = new Bitmap(900, 110 * lines.Length + 60))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font("DejaVu Sans", 36))
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++) graphics.DrawString(lines[i], font, Brushes.Black, 30, 30 + 110 * i);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static void SetKeys(string id, string key)
        {
            // The client is cleared before both key settings are rewritten. Each test then runs
            // with the keys it sets.
            OCR.Client = null;
            Ini.Sets("config", "腾讯OCR-Key", id, string.Empty, false);
            Ini.Sets("config", "腾讯OCR-Str", key, string.Empty, false);
        }

        [Fact]
        public void General_keeps_the_lines_of_the_image()
        {
            SetKeys("id", "key");
            string text = OCR.General(Picture("HELLO WORLD", "12345"));
            // Recognised lines come back joined by CRLF, in the order they were drawn.
            Assert.Equal(new[] { "HELLO WORLD", "12345" }, text.Trim().Split(new[] { "\r\n" }, System.StringSplitOptions.None));
        }

        [Fact]
        public void Invoice_items_are_the_name_value_lines()
        {
            SetKeys("id", "key");
            // Each "Name: value" line becomes an item keyed by the text before the colon.
            var items = OCR.VatInvoice(Picture("Number: 12345678", "Total: 100"));
            Assert.Equal("12345678", items["Number"]);
            Assert.Equal("100", items["Total"]);
        }

        [Fact]
        public void Without_keys_the_code_asks_for_them_and_recognises_nothing()
        {
            // Empty keys make General return an empty string and send a warning toast. VatInvoice
            // returns no items.
            SetKeys("", "");
            Toasts.Clear();
            Assert.Equal(string.Empty, OCR.General(Picture("X")));
            Assert.Equal("[警告] 没有设置腾讯Key,文件在zimode目录下的：tencent.ini", Toasts.Next());
            Assert.Empty(OCR.VatInvoice(Picture("Total: 100")));
        }

        [Fact]
        public void A_picked_picture_becomes_rows_and_columns_from_the_active_cell()
        {
            SetKeys("id", "key");
            using (var host = new Host("x\n"))
            {
                // The picture path is the InputBox answer. Runs of spaces split columns, and the
                // rows start at the active cell B2.
                host.Click("Button_ocr", "B2", Picture("NAME      PRICE", "APPLE      42"));
                // A recognised 42 lands as the number 42.0, not as text.
                Assert.Equal(new object[] { "NAME", "PRICE", "APPLE", 42.0 }, host.Values("B2:C3"));
            }
        }
    }
}
