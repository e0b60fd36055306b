/*
 * Exercises the objects a web page calls through (WebScript.Base, Excel, Word and PPT) and the
 * WebView2 helper, each against a Host opened on the given content. A test makes a bridge object,
 * calls it, then reads back what the call left in the host's cells, text, shapes, copied data or
 * macro list, on disk, or in the toast queue. Download calls are answered by listeners from
 * Host.Serve, which are stopped once their data has been fetched. Toasts.Clear is called before a
 * call whose message is checked, so that Toasts.Next returns that call's message.
 */
using System;
using System.IO;
using System.Linq;
using Library.Common;
using Xunit;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace Library.Tests
{
    /// <summary>The calls a web page makes through the bridge objects the web window hands it.</summary>
    public class BridgeTests
    {
        /// <summary>
        /// A static constructor runs once, before the first test of the class, so every test sees
        /// the adjusted Info.AppPath.
        /// </summary>
        static BridgeTests()
        {
            // Office's application folder ends with a separator, which the code's paths rely on; the
            // test runner's does not.
            if (!Info.AppPath.EndsWith(Path.DirectorySeparatorChar.ToString())) Info.AppPath += Path.DirectorySeparatorChar;
        }

        [Fact]
        public void Base_answers_settings_files_images_and_permissions()
        {
            using (var host = new Host("1\n"))
            {
                var page = new WebScript.Base();
                // GetMessageInfo and GetV are checked together as one tuple, so a failure shows
                // both values.
                Assert.Equal(("OK", Info.AppV), (page.GetMessageInfo(), page.GetV()));
                Assert.Contains("DejaVu Sans", page.GetFonts().Split(','));
                // SaveIni and GetIni use the section and key from the page, so a value saved under
                // 网页/键 reads back from the same pair.
                page.SaveIni("网页", "键", "值");
                Assert.Equal("值", page.GetIni("网页", "键"));
                page.WriteFile("bridge.txt", "内容");
                // Relative names passed to WriteFile land under Info.AppPath, and the file is read
                // back from there.
                Assert.Equal("内容", File.ReadAllText(Path.Combine(Info.AppPath, "bridge.txt")).Trim());
                // A name that climbs out of the application folder with ".." is refused with
                // UnauthorizedAccessException instead of being written.
                Assert.Throws<UnauthorizedAccessException>(() => page.WriteFile("../outside.txt", "x"));
                // Explorer (its stand-in) shows the file and the add-in's folder.
                page.OpenFile("bridge.txt");
                page.ShowPath();
                var bitmap = new System.Drawing.Bitmap(3, 2);
                var png = new MemoryStream();
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                // SaveBase64Image returns the path of the file it wrote. Reading the decoded
                // picture back and keeping its 3 by 2 size shows the base64 text was written out
                // as a real image.
                using (var saved = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(page.SaveBase64Image(Convert.ToBase64String(png.ToArray()))))))
                    Assert.Equal((3, 2), (saved.Width, saved.Height));
                // GetAuth answers false for any feature name while no account is logged in.
                Assert.False(page.GetAuth("任何功能"));
                Assert.Equal("{\"token\":\"nihao\",\"user_id\":\"nihao\"}", page.GetUserInfo());
                // An address that answers nothing downloads nothing.
                Assert.False(page.OpenNetFile("http://127.0.0.1:1/a.png").Success);
                Toasts.Clear();
                // The lowercase toast method is queued with the "[提示]" prefix, which is the label
                // for information messages, as against "[警告]" for warnings elsewhere.
                page.toast("完成");
                Assert.Equal("[提示] 完成", Toasts.Next());
            }
        }

        [Fact]
        public void Web_helper_matches_domains_fills_addresses_caches_scripts_and_picks_autoload_scripts()
        {
            // ContainsDomain matches a bare host name, while the same host given as a full URL
            // with scheme and path is not matched.
            Assert.True(WebView2Helper.ContainsDomain("example.org"));
            Assert.False(WebView2Helper.ContainsDomain("https://example.org/a"));
            // ReplaceUrl swaps the {Version} placeholder for Info.AppV.
            Assert.Equal("v" + Info.AppV, WebView2Helper.ReplaceUrl("v{Version}"));

            var listener = Host.Serve(18767, "text/javascript", System.Text.Encoding.UTF8.GetBytes("alert('甲方科技')"));
            // The GUID in the path gives each run a URL that no earlier call could have cached.
            string url = "http://127.0.0.1:18767/js/a" + Guid.NewGuid().ToString("N") + ".js";
            // The expected script is not the text the listener serves, so GetScript does not hand
            // back the raw response body.
            Assert.Equal("alert('乙方软件')", WebView2Helper.GetScript(url));
            listener.Stop();
            // This call gets the same answer after the listener has stopped, so it is served from
            // what the first call kept for this URL.
            Assert.Equal("alert('乙方软件')", WebView2Helper.GetScript(url));

            string autoLoad = Path.Combine(Info.AppPath, "bin", "WebView2", "js", "AutoLoad.json");
            string shipped = File.ReadAllText(autoLoad);
            // The shipped AutoLoad.json is swapped for two entries on the same match pattern:
            // "start" runs for Word at request start, and "done" runs for Word and Excel at
            // completion. The App value may list several applications separated by a comma.
            File.WriteAllText(autoLoad, "[{\"Name\":\"start\",\"Matches\":[\"https://a.org/*\"],\"App\":\"Word\",\"RequestStart\":true,\"RequestComplate\":false}," +
                "{\"Name\":\"done\",\"Matches\":[\"https://a.org/*\"],\"App\":\"Word,Excel\",\"RequestStart\":false,\"RequestComplate\":true}]");
            try
            {
                // With the default flags, GetScriptsForUrl selects only completion-time scripts,
                // which here is "done".
                Assert.Equal(new[] { "done" }, WebViewScriptAutoLoad.GetScriptsForUrl("https://a.org/p", "Word").Select(s => s.Name));
                // Passing (true, false) asks for start-time scripts only, so only "start" is
                // picked.
                Assert.Equal(new[] { "start" }, WebViewScriptAutoLoad.GetScriptsForUrl("https://a.org/p", "Word", true, false).Select(s => s.Name));
                Assert.Empty(WebViewScriptAutoLoad.GetScriptsForUrl("https://b.org/p", "Word"));
            }
            finally
            {
                // The shipped file is written back even when an assertion fails, so later tests
                // see the normal script list.
                File.WriteAllText(autoLoad, shipped);
            }
        }

        [Fact]
        public void Excel_bridge_fills_keys_names_columns_and_types()
        {
            using (var host = new Host("姓名,城市\n张三,北京\n"))
            {
                var page = new WebScript.Excel();
                // ReplaceKey fills each @column key with that column's cell in the given row: for
                // row 2, @A is A2 "张三" and @B is B2 "北京".
                Assert.Equal("张三 住在 北京", page.ReplaceKey("@A 住在 @B", 2));
                host.Excel.ResolveRange("AB2").Value = "海淀";
                // With AB2 filled in, @AB must resolve to column AB and not to @A followed by a
                // literal "B". This checks that the longer key is matched whole.
                Assert.Equal("张三 海淀 北京", page.ReplaceKey("@A @AB @B", 2));
                // NumToChar counts in bijective base 26. For example 27 gives AA, 702 = 26×26 + 26
                // gives ZZ, and 703 = 676 + 26 + 1 gives AAA.
                Assert.Equal(new[] { "A", "Z", "AA", "ZZ", "AAA" }, new[] { 1, 26, 27, 702, 703 }.Select(page.NumToChar));
                host.Excel.ResolveRange("C1").Select();
                // Without a target address, TypeText writes into the active cell, C1. With an
                // address, as on the next line, it writes into that cell.
                page.TypeText("备注");
                page.TypeText("甲", "D2");
                Assert.Equal(("备注", "甲"), ((string)host["C1"], (string)host["D2"]));
                page.MoveDown();
                // MoveDown moves the active cell from C1 to the next row down.
                Assert.Equal("$C$2", (string)host.Excel.ActiveCell.Address);
                host.Excel.Input = new StringReader("A1:B2\n");
                // GetRange reads the range typed at the host's input prompt and returns it
                // qualified by the sheet name, with absolute references.
                Assert.Equal(host.Sheet.Name + "!$A$1:$B$2", page.GetRange());
                Assert.Contains(host.Sheet.Name, page.GetSheets());
                host.Excel.ResolveRange("A1:B2").Select();
                // GetData2String joins cells in a row with commas and rows with "\n", and adds no
                // trailing newline.
                Assert.Equal("姓名,城市\n张三,北京", page.GetData2String());
                page.CopySelect();
                host.Excel.ResolveRange("E1").Select();
                page.Pasate();
                // A1:B2 pasted at E1 shifts by four columns, so B2 "北京" lands in F2.
                Assert.Equal("北京", (string)host["F2"]);
                string picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                new System.Drawing.Bitmap(5, 5).Save(picture);
                // InsertImage takes a data URI and returns a task, which host.Await waits on
                // before the shape count is checked.
                host.Await(page.InsertImage("data:image/png;base64," + Convert.ToBase64String(File.ReadAllBytes(picture)), "", ""));
                Assert.Single(host.Sheet.Shapes.Cast<object>());
            }
        }

        [Fact]
        public void Word_bridge_types_replaces_and_runs_vba_behind_its_checks()
        {
            using (var host = new Host("甲乙甲\n第二段\n", word: true))
            {
                var page = new WebScript.Word();
                host.Select("甲乙");
                Assert.Equal("甲乙", page.GetText());
                page.CopySelect();
                host.Doc.Selection.SetRange(0, 0);
                // After the two characters are copied, they are pasted at the start of the
                // document, giving "甲乙甲乙甲".
                page.Paste();
                // The text is typed at the cursor, which the paste left after the pasted "甲乙",
                // giving "甲乙丙甲乙甲\r第二段\r".
                page.TypeText("丙");
                // Each rule replaces Old with _New, and Rex marks Old as a regular expression.
                // Every literal "甲" becomes "丁", and the pattern "第.段" turns "第二段" into "末段".
                page.SuperReplace("[{\"Old\":\"甲\",\"_New\":\"丁\",\"Rex\":false},{\"Old\":\"第.段\",\"_New\":\"末段\",\"Rex\":true}]");
                Assert.Equal("丁乙丙丁乙丁\r末段\r", host.Doc.Text);
                Toasts.Clear();
                page.HandWrite("宋体", "12", 1);
                // HandWrite needs a feature permission, and without a login it only posts this
                // warning.
                Assert.Equal("[警告] 当前账号没有此功能的权限，请登录后使用", Toasts.Next());
                // The code defines no macro named "不在", so nothing is run. Only the second call
                // adds "排版" to MacrosRun.
                page.ExecuteVBAText("Sub 缺()\nEnd Sub", "不在");
                page.ExecuteVBAText("Sub 排版()\nEnd Sub", "排版");
                Assert.Equal(new[] { "排版" }, host.Word.MacrosRun);
                // No VBA component is left after the runs, so the module added to hold the macro
                // text is removed again.
                Assert.Empty(((Microsoft.Vbe.Interop.VBEClass)host.Word.VBE).Components);
            }
        }

        [Fact]
        public void PowerPoint_bridge_types_runs_vba_and_opens_a_browser_on_the_slide()
        {
            using (var host = new Host("[slide]\n标题|10|10|200|50|旧\n", true))
            {
                var page = new WebScript.PPT();
                // With no shape selected, TypeText adds a new text box holding the text.
                page.TypeText("新文本框");
                host.PowerPoint.SelectedShapes.Add((PP.ShapeClass)host.PowerPoint.CurrentSlide.Shapes["标题"]);
                // With the "标题" shape selected, TypeText replaces that shape's text "旧" with "新".
                page.TypeText("新");
                page.CopySelect();
                PP.ShapeClass[] shapes = host.PowerPoint.CurrentSlide.Shapes.Cast<PP.ShapeClass>().ToArray();
                Assert.Equal(new[] { "新", "新文本框" }, shapes.Select(s => s.Text));
                // When one shape with text is selected, CopySelect copies the text itself.
                Assert.Equal("新", host.PowerPoint.Copied);
                host.PowerPoint.SelectedShapes.Add(shapes[1]);
                page.CopySelect();
                // With two shapes selected, CopySelect copies the shapes rather than the text.
                Assert.Equal(shapes, host.PowerPoint.Copied);
                host.PowerPoint.SelectedShapes.Remove(shapes[1]);
                page.ExecuteVBAText("Sub 动画()\nEnd Sub", "动画");
                // PowerPoint records the macro run as "动画()", whereas the Word bridge's run was
                // recorded by the bare name.
                Assert.Equal(new[] { "动画()" }, host.PowerPoint.MacrosRun);
                var bitmap = new System.Drawing.Bitmap(96, 48);
                var png = new MemoryStream();
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                host.Await(page.InsertImage("data:image/png;base64," + Convert.ToBase64String(png.ToArray()), "", ""));
                PP.ShapeClass picture = host.PowerPoint.CurrentSlide.Shapes.Cast<PP.ShapeClass>().Last();
                // The 96 by 48 pixel picture comes in at 72 by 36 points, which is 0.75 points per
                // pixel (72 points against 96 pixels per inch).
                Assert.Equal((72f, 36f, 444f, 252f), (picture.Width, picture.Height, picture.Left, picture.Top));
                var listener = Host.Serve(18768, "video/mp4", new byte[64]);
                host.Await(page.InsertVideo("http://127.0.0.1:18768/v.mp4", "", ""));
                listener.Stop();
                // The video is downloaded to a numbered .mp4 file before it is inserted. The
                // shape's text gives that file's name and its size, the 64 bytes served.
                Assert.Matches(@"^\[媒体 \d+\.mp4 64 字节\]$", host.PowerPoint.CurrentSlide.Shapes.Cast<PP.ShapeClass>().Last().Text);
                page.InsertWebBrowser(400, 300, "https://example.org/");
                var browser = (PP.OleControl)host.PowerPoint.CurrentSlide.Shapes.Cast<PP.ShapeClass>().Last().OLEFormat.Object;
                // InsertWebBrowser places an OLE control of class Shell.Explorer.2 whose Url is
                // the address passed in.
                Assert.Equal(("Shell.Explorer.2", "https://example.org/"), (browser.ClassName, browser.Url));
            }
        }
    }
}
