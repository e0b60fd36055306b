/*
 * Drives the translation, icon-colour and document-upload windows through their private handlers,
 * which are reached by reflection. Host.RunUntil keeps the host running until a private busy flag
 * clears or a control comes back, and only then is the result checked. A static constructor starts
 * one local server on port 18766, which answers translations and stores each upload in a new
 * folder under a unique temporary directory, and points the Translate and Upload API entries at
 * it. Tests that break a setting restore it in a finally block, so later tests see the working
 * server and an empty cookie.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Library.Common;
using Library.Forms;
using Xunit;

namespace Library.Tests
{
    public class DocumentWindowsTests
    {
        /// <summary>
        /// A fresh GUID folder per run, so the single upload folder found later can only come from
        /// this run.
        /// </summary>
        private static readonly string Uploads = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        static DocumentWindowsTests()
        {
            Directory.CreateDirectory(Uploads);
            Server.Start(18766, Uploads);
            Ini.Sets("Api", "Translate", "http://127.0.0.1:18766/Api/Translate", string.Empty, false);
            Ini.Sets("Api", "Upload", "http://127.0.0.1:18766/upload.do", string.Empty, false);
        }

        [Fact]
        public void Translation_closes_without_permission_and_behind_it_replaces_or_appends_paragraphs()
        {
            using (var host = new Host("你好。\n\n再见。\n", word: true))
            {
                Toasts.Clear();
                // Without the translation keys, clicking the ribbon button gives the permission
                // warning and the window is closed again.
                host.Click("Button_Translation");
                Assert.Equal("[警告] 当前账号没有此功能的权限，请登录后使用", Toasts.Next());
                // Closed while it loads: Mono keeps such a window open but never shows it.
                Translation refused = System.Windows.Forms.Application.OpenForms.OfType<Translation>().Single();
                Assert.False(refused.Visible);
                refused.Dispose();

                Ini.Sets("翻译密钥", "KeyID", "id", string.Empty, false);
                Ini.Sets("翻译密钥", "KeyCode", "code", string.Empty, false);
                var translation = new Translation();
                MethodInfo translate = typeof(Translation).GetMethod("button_rotation_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                // work is the flag that is true while a translation runs, and RunUntil polls it to
                // learn when the run has ended.
                FieldInfo work = typeof(Translation).GetField("work", BindingFlags.NonPublic | BindingFlags.Instance);
                translate.Invoke(translation, new object[] { null, EventArgs.Empty });
                host.RunUntil(() => !(bool)work.GetValue(translation));
                // In the default mode each non-empty paragraph is replaced in place by its
                // translation, which the local server returns as "[en] " plus the text. The empty
                // paragraph between them is left alone.
                Assert.Equal("[en] 你好。\r\r[en] 再见。\r", host.Doc.Text);

                // Setting radio to 1 switches to appending: the translation of the selected
                // paragraph is inserted as a new paragraph after it, and the original stays.
                typeof(Translation).GetField("radio", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(translation, 1);
                host.Select("[en] 再见。");
                translate.Invoke(translation, new object[] { null, EventArgs.Empty });
                host.RunUntil(() => !(bool)work.GetValue(translation));
                Assert.Equal("[en] 你好。\r\r[en] 再见。\r[en] [en] 再见。\r", host.Doc.Text);

                // With no translation service, the run is reported, its record closed and the button given back.
                Ini.Sets("Api", "Translate", "http://127.0.0.1:1/Api/Translate", string.Empty, false);
                try
                {
                    Toasts.Clear();
                    translate.Invoke(translation, new object[] { null, EventArgs.Empty });
                    host.RunUntil(() => !(bool)work.GetValue(translation));
                    Assert.False((bool)work.GetValue(translation));
                    // Toasts.Last is used because earlier messages may still be queued ahead of
                    // the warning.
                    Assert.StartsWith("[警告] ", Toasts.Last());
                    // IsRecordingCustomRecord must be false after a failed run, showing the edit
                    // record was closed and not left open.
                    Assert.False(host.Word.IsRecordingCustomRecord);
                }
                finally
                {
                    Ini.Sets("Api", "Translate", "http://127.0.0.1:18766/Api/Translate", string.Empty, false);
                }
            }
        }

        [Fact]
        public void Icon_colours_give_the_button_back_when_drawing_fails()
        {
            using (var host = new Host("x\n"))
            {
                // The save handler needs a ribbon in Globals.UI, so one is supplied before the
                // window is created.
                Globals.UI = new Microsoft.Office.Core.RibbonUI();
                var window = new BKIconFonts();
                FieldInfo generating = typeof(BKIconFonts).GetField("isGenerating", BindingFlags.NonPublic | BindingFlags.Instance);
                // No icon font beside the add-in, so the drawing fails.
                Toasts.Clear();
                typeof(BKIconFonts).GetMethod("btn_Save_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });
                host.RunUntil(() => !(bool)generating.GetValue(window));
                Assert.False((bool)generating.GetValue(window));
                // After the failure, isGenerating is false and btn_Save is enabled again.
                Assert.True(Host.Controls(window).Single(c => c.Name == "btn_Save").Enabled);
                Assert.Equal("[警告] Unable to find the specified file.", Toasts.Last());
            }
        }

        [Fact]
        public void A_document_picked_for_upload_needs_no_cover_and_is_not_read_as_a_picture()
        {
            using (var host = new Host("要上传的文档\n", word: true))
            {
                string document = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".doc");
                File.WriteAllText(document, "不是图片");
                var window = new UploadDoc();
                // The handler is registered before the double click that opens the file dialog. It
                // fills the dialog's empty file-name box with the document's path and presses
                // Open, and the f.Modal filter leaves non-modal windows untouched.
                Host.OnWindow<System.Windows.Forms.Form>(dialog =>
                {
                    var controls = Host.Controls(dialog).ToList();
                    controls.Single(c => c.GetType() == typeof(System.Windows.Forms.ComboBox) && c.Text == "").Text = document;
                    controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "Open").PerformClick();
                }, f => f.Modal);
                typeof(UploadDoc).GetMethod("textBox4_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });
                var inputs = Host.Controls(window).ToDictionary(c => c.Name);
                Assert.Equal(document, inputs["textBox4"].Text);
                // A document is not loaded as a cover picture, so pictureBox1 stays empty.
                Assert.Null(((System.Windows.Forms.PictureBox)inputs["pictureBox1"]).Image);
                // The .doc pick leaves the isPDF flag set to true.
                Assert.True((bool)typeof(UploadDoc).GetField("isPDF", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window));
            }
        }

        [Fact]
        public void A_cookie_that_cannot_be_sent_fails_the_upload_and_gives_the_controls_back()
        {
            using (var host = new Host("要上传的文档\n", word: true))
            {
                var window = new UploadDoc();
                var inputs = Host.Controls(window).ToDictionary(c => c.Name);
                inputs["textBox1"].Text = "标题";
                inputs["textBox2"].Text = "简介";
                string cover = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                new System.Drawing.Bitmap(2, 2).Save(cover);
                // The cover path is set directly in the private File field, so no picture dialog
                // is needed.
                typeof(UploadDoc).GetField("File", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, cover);
                inputs["textBox4"].Text = host.Doc.FullName;
                // The comma in the cookie value makes the cookie impossible to send, so the upload
                // fails before reaching the server.
                Auth.Cookie = "token=a,b";
                try
                {
                    Toasts.Clear();
                    typeof(UploadDoc).GetMethod("button3_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });
                    // The run ends when button3 is enabled again, which the handler does after the
                    // failure.
                    host.RunUntil(() => inputs["button3"].Enabled);
                    Assert.True(inputs["button3"].Enabled);
                    Assert.StartsWith("[警告] ", Toasts.Last());
                }
                finally
                {
                    Auth.Cookie = string.Empty;
                }
            }
        }

        [Fact]
        public void A_copy_of_the_open_document_is_uploaded_with_its_fields_and_cover()
        {
            using (var host = new Host("要上传的文档\n", word: true))
            {
                string cover = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                new System.Drawing.Bitmap(2, 2).Save(cover);
                // The handler runs when the ribbon click shows UploadDoc. It fills the form, picks
                // the open document through textBox4_DoubleClick_1 and starts the upload. textBox1
                // is left empty, so the title must come from the document name.
                Host.OnWindow<UploadDoc>(window =>
                {
                    var inputs = Host.Controls(window).ToDictionary(c => c.Name);
                    inputs["textBox2"].Text = "简介";
                    typeof(UploadDoc).GetField("File", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, cover);
                    typeof(UploadDoc).GetMethod("textBox4_DoubleClick_1", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });
                    var upload = (System.Windows.Forms.Button)inputs["button3"];
                    upload.PerformClick();
                    new Thread(() =>
                    {
                        // This waits up to 200 × 50 ms (10 s) for the server to create the upload
                        // folder, then a further 500 ms for its files to be written. Only then is
                        // the window closed, on its own UI thread through BeginInvoke, which lets
                        // host.Click return.
                        for (int i = 0; i < 200 && Directory.GetDirectories(Uploads).Length == 0; i++) Thread.Sleep(50);
                        Thread.Sleep(500);
                        window.BeginInvoke((Action)window.Close);
                    }) { IsBackground = true }.Start();
                });
                host.Click("Button_UploadDoc");
                string folder = Directory.GetDirectories(Uploads).Single();
                Assert.Equal(new[] { Path.GetFileName(cover), host.Doc.Name, "fields.txt" }.OrderBy(n => n), Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
                // The uploaded document is a saved copy of the open document's text, with one line
                // ending.
                Assert.Equal("要上传的文档" + Environment.NewLine, File.ReadAllText(Path.Combine(folder, host.Doc.Name)));
                string fields = File.ReadAllText(Path.Combine(folder, "fields.txt"));
                Assert.Contains("title=" + Path.GetFileNameWithoutExtension(host.Doc.Name), fields);
                Assert.Contains("content=简介", fields);
                // With no VIP option chosen, the fields include is_vip=False.
                Assert.Contains("is_vip=False", fields);
            }
        }
    }
}
