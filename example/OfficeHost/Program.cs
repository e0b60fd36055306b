// Does Office's part for the add-in: opens a document in the stand-in application, connects
// Library.AddIn, selects and clicks ribbon buttons as the command line says, prints the document.
// Usage: OfficeHost <file.csv|file.txt|file.slides> [--select <range>] [--click <button id>] [--key <hotkey>] ...
// In Word, --select names the text to select and --key presses a hotkey ("Ctrl + E").
// A .slides file is PowerPoint's plain layout (see stubs/Office/PowerPoint.cs); there --select
// names a shape of the first slide, or "slides:1,2" selects slides.
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        // Windows has Explorer on its path; the Explorer stand-in stands beside the host.
        Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: OfficeHost <file.csv|file.txt|file.slides> [--select <range>] [--click <button id>] ...");
            return 2;
        }
        object app, document;
        string ribbonId;
        if (args[0].EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
        {
            var excel = new Excel.ApplicationClass();
            document = excel.Workbooks.Open(args[0]);
            (app, ribbonId) = (excel, "Microsoft.Excel.Workbook");
        }
        else if (args[0].EndsWith(".slides", StringComparison.OrdinalIgnoreCase))
        {
            var ppt = new PowerPoint.ApplicationClass();
            document = ppt.OpenFile(args[0], true);
            (app, ribbonId) = (ppt, "Microsoft.PowerPoint.Presentation");
        }
        else
        {
            var word = new Word.ApplicationClass();
            document = word.Open(args[0]);
            (app, ribbonId) = (word, "Microsoft.Word.Document");
        }

        UiThread ui = UiThread.Install();
        var addIn = new Library.AddIn();
        Array custom = new object[0];
        addIn.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
        XElement ribbon = XElement.Parse(addIn.GetCustomUI(ribbonId));
        Callback(addIn, (string)ribbon.Attribute("onLoad"), new RibbonUI());

        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            if (args[i] == "--select" && app is PowerPoint.ApplicationClass ppt)
            {
                var slides = ((PowerPoint.PresentationClass)document).Slides;
                if (value.StartsWith("slides:")) ppt.SelectedSlides.AddRange(value.Substring(7).Split(',').Select(n => (PowerPoint.SlideClass)slides[int.Parse(n)]));
                else ppt.SelectedShapes.Add((PowerPoint.ShapeClass)ppt.CurrentSlide.Shapes[value]);
            }
            else if (args[i] == "--select" && app is Word.ApplicationClass word)
            {
                Word.DocumentClass doc = word.ActiveDocument;
                doc.Selection.SetRange(doc.Text.IndexOf(value), doc.Text.IndexOf(value) + value.Length);
            }
            else if (args[i] == "--key")
            {
                Console.WriteLine("[key] " + value);
                Library.Word.HotKeys.HotkeyListener.Press(value);
                ui.RunUntilIdle();
            }
            else if (args[i] == "--select")
            {
                ((Excel.ApplicationClass)app).ResolveRange(value).Select();
                // Office's loop runs on while the user selects: a shown window's timer sees the selection.
                ui.RunUntilIdle(200);
            }
            else if (args[i] == "--click")
            {
                XElement button = ribbon.Descendants().FirstOrDefault(e => (string)e.Attribute("id") == value)
                    ?? throw new ArgumentException("no ribbon button " + value);
                Console.WriteLine("[click] " + value + " (" + (string)button.Attribute("label") + ")");
                Callback(addIn, (string)button.Attribute("onAction"), new RibbonControl { Id = value, Tag = (string)button.Attribute("tag") });
                ui.RunUntilIdle();
            }
        }

        Console.WriteLine(app is Word.ApplicationClass open ? open.ActiveDocument : document);
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        return 0;
    }

    static void Callback(object addIn, string name, object argument) =>
        addIn.GetType().GetMethod(name).Invoke(addIn, new[] { argument });
}
