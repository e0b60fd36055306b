// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): the interfaces with the
// members the add-in calls, and classes that hold documents in memory.
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public interface Application
    {
        Document ActiveDocument { get; }
        string Version { get; }
    }

    public interface Document
    {
        string Name { get; }
        string FullName { get; }
    }

    /// <summary>Word itself: its open documents.</summary>
    public class ApplicationClass : ComObject, Application
    {
        public List<DocumentClass> Documents { get; } = new List<DocumentClass>();
        public DocumentClass ActiveDocument { get; internal set; }
        Document Application.ActiveDocument => ActiveDocument;
        public string Version => "16.0";

        /// <summary>Opens a .txt file as a document of its lines as paragraphs.</summary>
        public DocumentClass Open(string FileName)
        {
            var doc = new DocumentClass { FullName = System.IO.Path.GetFullPath(FileName), Text = File.ReadAllText(FileName).Replace("\r\n", "\r").Replace('\n', '\r') };
            Documents.Add(doc);
            ActiveDocument = doc;
            return doc;
        }
    }

    public class DocumentClass : ComObject, Document
    {
        public string FullName { get; set; }
        public string Name => System.IO.Path.GetFileName(FullName);
        /// <summary>The whole text; paragraphs end with '\r'.</summary>
        public string Text { get; set; } = "";
        public override string ToString() => Text.Replace("\r", System.Environment.NewLine);
    }
}
