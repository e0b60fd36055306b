using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;
using XL = Microsoft.Office.Interop.Excel;
using PP = Microsoft.Office.Interop.PowerPoint;
using WD = Microsoft.Office.Interop.Word;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    /// <summary>Office's part, as the example plays it: a document, the connected add-in, ribbon clicks.</summary>
    public sealed class Host : IDisposable
    {
        public readonly XL.ApplicationClass Excel;
        public readonly PP.ApplicationClass PowerPoint;
        public readonly WD.ApplicationClass Word;
        public WD.DocumentClass Doc => Word.ActiveDocument;
        public readonly Microsoft.Office.UiThread Ui = Microsoft.Office.UiThread.Install();
        public readonly AddIn AddIn = new AddIn();
        public readonly XElement Ribbon;
        public XL.WorksheetClass Sheet => (XL.WorksheetClass)Excel.ActiveSheet;

        // Windows has Explorer on its path; the Explorer stand-in stands beside the tests.
        static Host() => Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

        /// <summary>A workbook made from CSV text, or with slides, a presentation from its layout text,
        /// or with word, a Word document of the text's lines.</summary>
        public Host(string content, bool slides = false, bool word = false)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + (slides ? ".slides" : word ? ".txt" : ".csv"));
            File.WriteAllText(path, content);
            Array custom = new object[0];
            if (word)
            {
                Word = new WD.ApplicationClass();
                Word.Open(path);
                AddIn.OnConnection(Word, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                Ribbon = XElement.Parse(AddIn.GetCustomUI("Microsoft.Word.Document"));
                return;
            }
            if (slides)
            {
                PowerPoint = new PP.ApplicationClass();
                PowerPoint.OpenFile(path, true);
                AddIn.OnConnection(PowerPoint, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                Ribbon = XElement.Parse(AddIn.GetCustomUI("Microsoft.PowerPoint.Presentation"));
                return;
            }
            Excel = new XL.ApplicationClass();
            Excel.Workbooks.Open(path);
            AddIn.OnConnection(Excel, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Ribbon = XElement.Parse(AddIn.GetCustomUI("Microsoft.Excel.Workbook"));
        }

        /// <summary>Selects, answers the InputBoxes in turn, and clicks the button with this id as Office would.</summary>
        public void Click(string id, string selection = null, params string[] answers)
        {
            if (selection != null && Word != null) Select(selection);
            else if (selection != null) Excel.ResolveRange(selection).Select();
            if (Excel != null) Excel.Input = new StringReader(string.Join("\n", answers) + "\n");
            XElement button = Ribbon.Descendants().Single(e => (string)e.Attribute("id") == id);
            AddIn.GetType().GetMethod((string)button.Attribute("onAction"))
                .Invoke(AddIn, new object[] { new RibbonControl { Id = id, Tag = (string)button.Attribute("tag") } });
            Ui.RunUntilIdle();
        }

        public object this[string address] => Excel.ResolveRange(address).Value;

        /// <summary>Runs the UI thread's work and window messages until the job is done (a minute at most), as
        /// Office's message loop would.</summary>
        public void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 6000 && !done(); i++) { Ui.RunUntilIdle(); System.Windows.Forms.Application.DoEvents(); Thread.Sleep(10); }
        }

        public void Await(System.Threading.Tasks.Task task)
        {
            RunUntil(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        /// <summary>A web server on 127.0.0.1:port answering every address with the body (headers alone
        /// for HEAD), until it is stopped.</summary>
        public static System.Net.HttpListener Serve(int port, string contentType, byte[] body)
        {
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        System.Net.HttpListenerContext context = listener.GetContext();
                        context.Response.ContentType = contentType;
                        if (context.Request.HttpMethod != "HEAD") context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) when (!listener.IsListening) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>Selects the first place this text stands in the Word document.</summary>
        public void Select(string text) => Doc.Selection.SetRange(Doc.Text.IndexOf(text), Doc.Text.IndexOf(text) + text.Length);

        /// <summary>Runs the action on the window of type T once it is shown, as a user would use it.</summary>
        public static void OnWindow<T>(Action<T> use, Func<T, bool> which = null) where T : System.Windows.Forms.Form
        {
            new Thread(() =>
            {
                for (int i = 0; i < 200; i++, Thread.Sleep(50))
                {
                    T window = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(w => which == null || which(w));
                    if (window == null || !window.IsHandleCreated) continue;
                    window.BeginInvoke((Action)(() => use(window)));
                    return;
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The control and every control inside it.</summary>
        public static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Controls(System.Windows.Forms.Control parent) =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        public object[] Values(string address) => ((Array)Excel.ResolveRange(address).Value).Cast<object>().ToArray();


        public void Dispose()
        {
            Array custom = new object[0];
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }
    }

    /// <summary>Listens on the notification pipe in place of the service and keeps what arrives.</summary>
    public static class Toasts
    {
        private static readonly BlockingCollection<string> Received = new BlockingCollection<string>();

        static Toasts()
        {
            var thread = new Thread(() =>
            {
                NamedPipeServerStream server = null;
                while (true)
                {
                    try
                    {
                        server = server ?? Listen();
                        server.WaitForConnection();
                        var next = Listen();
                        using (server)
                        {
                            string message = new StreamReader(server, Encoding.UTF8).ReadToEnd();
                            if (message.Length > 0) Received.Add(message);
                        }
                        server = next;
                    }
                    catch (IOException)
                    {
                        // A broken connection or a busy pipe: listen again.
                        server?.Dispose();
                        server = null;
                    }
                }
            }) { IsBackground = true };
            thread.Start();
        }

        private static NamedPipeServerStream Listen() =>
            new NamedPipeServerStream("ZMToastService", PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);

        /// <summary>Starts listening and forgets what came before.</summary>
        public static void Clear()
        {
            while (Received.TryTake(out _, 200)) { }
        }

        /// <summary>The next message, or null if none comes within two seconds.</summary>
        public static string Next() => Received.TryTake(out string message, 2000) ? message : null;

        /// <summary>The last toast, loading texts left aside, once none comes for two seconds.</summary>
        public static string Last()
        {
            string last = null;
            for (string message; (message = Next()) != null;) if (!message.StartsWith("[加载")) last = message;
            return last;
        }
    }
}
