/*
 * Checks the shared helpers of Library.Common one by one: the ID-card birth-date lookup through a
 * local server, random data generators, QR and barcode pictures decoded again with ZXing, font
 * loading, the timer, the memory cache, natural sorting, the toast channel, INI and cookie
 * storage, logs, and the Globals that answer for a connected host. Tests that change System.ini or
 * the lookup address write the values they need through Ini.Sets, and the downloaded-settings test
 * puts the earlier file back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Library.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Library.Tests
{
    public class CommonTests
    {
        [Fact]
        public void Id_lookup_gives_the_birth_date_or_the_fallback()
        {
            // Starts the local server on port 18765, and the Api/IdCard entry is then pointed at
            // it, with the ID appended after "id=".
            Server.Start(18765, Path.GetTempPath());
            Ini.Sets("Api", "IdCard", "http://127.0.0.1:18765/Api/IdCard?id=", string.Empty, false);
            Assert.Equal("1990-03-07", IDCard.GetBirthDate("110101199003071233"));
            // This number differs only in its check digit. Under the GB 11643 weights the first 17
            // digits sum to 174, and 174 mod 11 = 9 gives check digit 3, so a final 4 is invalid
            // and the 1970-01-01 fallback comes back.
            Assert.Equal("1970-01-01", IDCard.GetBirthDate("110101199003071234"));
        }

        [Fact]
        public void Random_id_numbers_are_valid_and_lottery_numbers_distinct()
        {
            for (int i = 0; i < 50; i++)
            {
                string id = MyRandom.RandomIdCard();
                Assert.True(Excel.ExcelFunction.IsIdCardValid(id), id);
            }
            List<int> numbers = MyRandom.SJ_Number(1, 33, 6);
            // Counting distinct values inside 1 to 33 proves at once that there are six numbers,
            // that none repeats, and that all of them are in range.
            Assert.Equal(6, numbers.Distinct().Count(n => n >= 1 && n <= 33));
        }

        [Fact]
        public void Codes_are_written_as_pictures_that_read_back()
        {
            var reader = new ZXing.BarcodeReader();
            using (var qr = new Bitmap(QR.SaveQrCodeToFile("二维码 QR")))
                Assert.Equal("二维码 QR", reader.Decode(qr).Text);
            using (var code128 = new Bitmap(QR.SaveBarCode128ToFile("ABC-123", string.Empty)))
                Assert.Equal("ABC-123", reader.Decode(code128).Text);
            using (var ean = new Bitmap(QR.SaveBarEAN13ToFile("690123456789", string.Empty)))
                Assert.Equal("6901234567892", reader.Decode(ean).Text);
        }

        [Fact]
        public void A_font_file_loads_once_under_its_family_name()
        {
            string folder = Path.Combine(Info.AppPath, "Res", "Font");
            Directory.CreateDirectory(folder);
            // The DejaVu file is copied under a different file name, so the test shows LoadFont
            // answers with the family name found inside the file.
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", Path.Combine(folder, "正文.ttf"), true);
            Assert.Equal("DejaVu Sans", FontManager.LoadFont("正文"));
            // A second load of the same file still answers the family name.
            Assert.Equal("DejaVu Sans", FontManager.LoadFont("正文"));
            // For a name with no file in Res/Font, the name asked for is returned unchanged.
            Assert.Equal("没有", FontManager.LoadFont("没有"));
        }

        [Fact]
        public void Timer_cache_and_natural_order()
        {
            TimeTracker.StartTime();
            Assert.True(TimeTracker.EndTime() >= 0);
            // A second EndTime without a new StartTime gives 0.
            Assert.Equal(0, TimeTracker.EndTime());
            MemoryCacheUtilTools.Add("tests", "k", 1);
            Assert.Equal(1, MemoryCacheUtilTools.Get("tests", "k"));
            MemoryCacheUtilTools.Remove("tests", "k");
            Assert.Null(MemoryCacheUtilTools.Get("tests", "k"));
            var names = new List<string> { "第10章", "第2章", "第1章", "x12345678901", "x9" };
            names.Sort(new NaturalSortComparer());
            // Digit runs are compared by value, so 9 sorts before 12345678901, which is beyond the
            // int range. The same holds for 第1章, 第2章 and 第10章. The x-prefixed names come before
            // the 第 ones.
            Assert.Equal(new[] { "x9", "x12345678901", "第1章", "第2章", "第10章" }, names);
        }

        [Fact]
        public void A_toast_reaches_the_service_as_json()
        {
            Toasts.Clear();
            // The second argument marks the toast as an error; it comes back in the JSON as Err
            // "True". The quotes in the text must survive JSON escaping.
            ToastManager.ShowToast("他说\"好\"", true).Wait();
            // Loading commands of earlier jobs may still arrive; the toast is the JSON object.
            string message;
            while ((message = Toasts.Next()) != null && !message.StartsWith("{")) { }
            JObject toast = JObject.Parse(message);
            Assert.Equal("他说\"好\"", (string)toast["Be"]);
            Assert.Equal("True", (string)toast["Err"]);
        }

        [Fact]
        public void Downloaded_settings_and_the_cookie_read_back()
        {
            string ini = Path.Combine(Info.AppPath, "System.ini");
            // The current System.ini is kept, with an empty string if none exists, so the finally
            // block can put it back.
            string before = File.Exists(ini) ? File.ReadAllText(ini) : string.Empty;
            try
            {
                // DownloadIni stores the given INI text as System.ini, so its sections read back
                // through Ini.Gets.
                Ini.DownloadIni("[Logs]\r\nShowErr=1\r\n[下载]\r\n键=值\r\n");
                Assert.Equal("值", Ini.Gets("下载", "键"));
                Ini.Sets("下载", "新", "新值", string.Empty, false);
                Assert.Equal("新值", Ini.Gets("下载", "新"));
            }
            finally
            {
                File.WriteAllText(ini, before);
            }
            // The Login folder is created first so that SetCookie has a folder to write into.
            Directory.CreateDirectory(Path.Combine(Info.AppPath, "Login"));
            Ini.SetCookie("k=v; a=b");
            Assert.Equal("k=v; a=b", Ini.GetCookie());
        }

        [Fact]
        public void Logs_are_written_to_their_files()
        {
            Log.Write("写日志", false);
            Log.WriteTemp("临时日志");
            Assert.Contains("写日志", File.ReadAllText(Info.AppPath + BKStrings.属性.系统日志文件));
            Assert.Contains("临时日志", File.ReadAllText(Info.AppPath + BKStrings.属性.临时系统日志文件));
        }

        [Fact]
        public void Globals_answer_for_the_connected_host()
        {
            using (var host = new Host("x\n"))
            {
                var ribbon = new Microsoft.Office.Core.RibbonUI();
                host.AddIn.OnLoad(ribbon);
                // After OnLoad has received the ribbon, the globals answer for Excel 16.0, its
                // active workbook, and a host that is not WPS.
                Assert.Equal("16.0", Globals.GetOfficeVersion());
                Assert.Same(host.Excel.ActiveWorkbook, Globals.GetActiveDocument());
                Assert.False(Globals.NoWPS());
                Globals.RefreshRibbon();
                // RefreshRibbon invalidates the ribbon handed to OnLoad exactly once.
                Assert.Equal(1, ribbon.Invalidations);
            }
            using (var host = new Host("x\n", word: true))
            {
                Assert.Same(host.Doc, Globals.GetActiveDocument());
                // Word with no document open: no active document, and no error.
                host.Doc.Close();
                Assert.Null(Globals.GetActiveDocument());
            }
        }
    }
}
