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

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    /// <summary>Office's part, as the example plays it: a document, the connected add-in, ribbon clicks.</summary>
    public sealed class Host : IDisposable
    {
        public readonly XL.ApplicationClass Excel = new XL.ApplicationClass();
        public readonly Microsoft.Office.UiThread Ui = Microsoft.Office.UiThread.Install();
        public readonly AddIn AddIn = new AddIn();
        public readonly XElement Ribbon;
        public XL.WorksheetClass Sheet => (XL.WorksheetClass)Excel.ActiveSheet;

        public Host(string csv)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllText(path, csv);
            Excel.Workbooks.Open(path);
            Array custom = new object[0];
            AddIn.OnConnection(Excel, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Ribbon = XElement.Parse(AddIn.GetCustomUI("Microsoft.Excel.Workbook"));
        }

        /// <summary>Selects, answers the InputBoxes in turn, and clicks the button with this id as Office would.</summary>
        public void Click(string id, string selection = null, params string[] answers)
        {
            if (selection != null) Excel.ResolveRange(selection).Select();
            Excel.Input = new StringReader(string.Join("\n", answers) + "\n");
            XElement button = Ribbon.Descendants().Single(e => (string)e.Attribute("id") == id);
            AddIn.GetType().GetMethod((string)button.Attribute("onAction"))
                .Invoke(AddIn, new object[] { new RibbonControl { Id = id, Tag = (string)button.Attribute("tag") } });
            Ui.RunUntilIdle();
        }

        public object this[string address] => Excel.ResolveRange(address).Value;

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
                var server = Listen();
                while (true)
                {
                    server.WaitForConnection();
                    var next = Listen();
                    using (server)
                    {
                        string message = new StreamReader(server, Encoding.UTF8).ReadToEnd();
                        if (message.Length > 0) Received.Add(message);
                    }
                    server = next;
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
    }
}
