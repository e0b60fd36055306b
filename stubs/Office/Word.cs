// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): the interfaces with the
// members the add-in calls, and classes that hold documents in memory.
// A document is a list of characters, each with its font and its paragraph's format; paragraphs end
// with '\r', table cells with '\a', an inline picture is the character '\u0001'. Ranges are live:
// they move with the edits before them. A .txt file opens as paragraphs, "{@file.png}" in it is an
// inline picture; Save writes that form back, SaveAs2 with format 12 (docx) writes a zip with
// word/document.xml and word/media. Pages are laid out from the fonts and margins and drawn with
// System.Drawing; EnhMetaFileBits gives that drawing as PNG bytes. Run finds the macro in the VBA
// project and records the call; there is no VBA engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSelectionType { wdNoSelection = 0, wdSelectionIP = 1, wdSelectionNormal = 2, wdSelectionInlineShape = 7, wdSelectionShape = 8 }
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdParagraph = 4, wdLine = 5, wdStory = 6, wdCell = 12 }
    public enum WdMovementType { wdMove = 0, wdExtend = 1 }
    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3, wdAlignParagraphDistribute = 4 }
    public enum WdLineSpacing { wdLineSpaceSingle = 0, wdLineSpace1pt5 = 1, wdLineSpaceDouble = 2, wdLineSpaceAtLeast = 3, wdLineSpaceExactly = 4, wdLineSpaceMultiple = 5 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1, wdFindAsk = 2 }
    public enum WdFieldType { wdFieldEmpty = -1 }
    public enum WdInformation { wdActiveEndPageNumber = 3, wdWithInTable = 12 }
    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop = 0, wdCellAlignVerticalCenter = 1, wdCellAlignVerticalBottom = 3 }
    public enum WdTextOrientation { wdTextOrientationHorizontal = 0, wdTextOrientationUpward = 2, wdTextOrientationDownward = 3 }
    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }
    public enum WdDefaultTableBehavior { wdWord8TableBehavior = 0, wdWord9TableBehavior = 1 }
    public enum WdAutoFitBehavior { wdAutoFitFixed = 0, wdAutoFitContent = 1, wdAutoFitWindow = 2 }
    public enum WdRowAlignment { wdAlignRowLeft = 0, wdAlignRowCenter = 1, wdAlignRowRight = 2 }
    public enum WdOrientation { wdOrientPortrait = 0, wdOrientLandscape = 1 }

    public interface Application
    {
        Document ActiveDocument { get; }
        Documents Documents { get; }
        Selection Selection { get; }
        bool ScreenUpdating { get; set; }
        string StatusBar { get; set; }
        UndoRecord UndoRecord { get; }
        string Version { get; }
        Microsoft.Vbe.Interop.VBE VBE { get; }
        float LinesToPoints(float Lines);
        float CentimetersToPoints(float Centimeters);
        object Run(string MacroName, object varg1 = null);
    }

    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document Open(object FileName);
    }

    public interface _Document
    {
        void Close(object SaveChanges = null);
    }

    public interface Document : _Document
    {
        string Name { get; }
        string FullName { get; }
        string Path { get; }
        Range Content { get; }
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        PageSetup PageSetup { get; }
        Window ActiveWindow { get; }
        bool EmbedTrueTypeFonts { get; set; }
        bool SaveSubsetFonts { get; set; }
        bool DoNotEmbedSystemFonts { get; set; }
        Range Range(object Start = null, object End = null);
        Range Range(ref object Start, ref object End);
        void Activate();
        void Save();
        void SaveAs2(object FileName = null, object FileFormat = null, object LockComments = null, object Password = null, object AddToRecentFiles = null);
    }

    public interface Range
    {
        string Text { get; set; }
        int Start { get; set; }
        int End { get; set; }
        Range Duplicate { get; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Paragraphs Paragraphs { get; }
        Characters Characters { get; }
        Find Find { get; }
        Fields Fields { get; }
        InlineShapes InlineShapes { get; }
        Cells Cells { get; }
        Indexed<dynamic> Information { get; }
        WdTextOrientation Orientation { get; set; }
        void Select();
        int Delete();
        void SetRange(int Start, int End);
        void Collapse(object Direction = null);
        void InsertAfter(string Text);
        int MoveEnd(object Unit = null, object Count = null);
        void Copy();
        void Paste();
    }

    public interface Selection : Range
    {
        WdSelectionType Type { get; }
        Range Range { get; }
        void TypeText(string Text);
        void TypeParagraph();
        int MoveRight(object Unit = null, object Count = null, object Extend = null);
        int MoveLeft(object Unit = null, object Count = null, object Extend = null);
        int HomeKey(ref object Unit, ref object Extend);
    }

    public interface Font
    {
        string Name { get; set; }
        string NameFarEast { get; set; }
        string NameAscii { get; set; }
        float Size { get; set; }
        int Bold { get; set; }
        int Italic { get; set; }
        int Superscript { get; set; }
        int Subscript { get; set; }
        int Position { get; set; }
        float Spacing { get; set; }
    }

    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
        WdLineSpacing LineSpacingRule { get; set; }
        float LineSpacing { get; set; }
        float FirstLineIndent { get; set; }
        float LeftIndent { get; set; }
        float CharacterUnitFirstLineIndent { get; set; }
        float CharacterUnitLeftIndent { get; set; }
        float CharacterUnitRightIndent { get; set; }
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
        int SpaceBeforeAuto { get; set; }
        int SpaceAfterAuto { get; set; }
    }

    public interface Paragraph
    {
        Range Range { get; }
        ParagraphFormat Format { get; }
        WdParagraphAlignment Alignment { get; set; }
        WdLineSpacing LineSpacingRule { get; set; }
        float LineSpacing { get; set; }
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
        int SpaceBeforeAuto { get; set; }
        int SpaceAfterAuto { get; set; }
    }

    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
    }

    public interface Characters : IEnumerable
    {
        int Count { get; }
        Range this[int Index] { get; }
    }

    public interface Find
    {
        string Text { get; set; }
        Replacement Replacement { get; }
        bool Forward { get; set; }
        WdFindWrap Wrap { get; set; }
        bool Format { get; set; }
        bool MatchCase { get; set; }
        bool MatchWholeWord { get; set; }
        bool MatchByte { get; set; }
        bool MatchWildcards { get; set; }
        bool MatchSoundsLike { get; set; }
        bool MatchAllWordForms { get; set; }
        void ClearFormatting();
        bool Execute();
        bool Execute(object FindText = null, object MatchCase = null, object MatchWholeWord = null, object MatchWildcards = null, object MatchSoundsLike = null,
            object MatchAllWordForms = null, object Forward = null, object Wrap = null, object Format = null, object ReplaceWith = null, object Replace = null,
            object MatchKashida = null, object MatchDiacritics = null, object MatchAlefHamza = null, object MatchControl = null);
        bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl);
    }

    public interface Replacement
    {
        string Text { get; set; }
        void ClearFormatting();
    }

    public interface Fields
    {
        int Count { get; }
        Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting);
    }

    public interface Field
    {
        Range Code { get; }
    }

    public interface InlineShapes
    {
        int Count { get; }
        InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null);
        InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range);
    }

    public interface InlineShape
    {
        Range Range { get; }
    }

    public interface Shape
    {
        MsoShapeType Type { get; }
        string Name { get; }
        string AlternativeText { get; }
    }

    public interface PageSetup
    {
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
        float LeftMargin { get; set; }
        float RightMargin { get; set; }
        WdOrientation Orientation { get; set; }
    }

    public interface Window
    {
        Pane ActivePane { get; }
        Selection Selection { get; }
    }

    public interface Pane
    {
        Pages Pages { get; }
    }

    public interface Pages : IEnumerable
    {
        int Count { get; }
        Page this[object Index] { get; }
    }

    public interface Page
    {
        object EnhMetaFileBits { get; }
    }

    public interface UndoRecord
    {
        bool IsRecordingCustomRecord { get; }
        string CustomRecordName { get; }
        void StartCustomRecord(string Name = "");
        void EndCustomRecord();
    }

    public interface Tables : IEnumerable
    {
        int Count { get; }
        Table Add(Range Range, int NumRows, int NumColumns, object DefaultTableBehavior = null, object AutoFitBehavior = null);
    }

    public interface Table
    {
        Range Range { get; }
        Borders Borders { get; }
        Rows Rows { get; }
    }

    public interface Borders
    {
        WdLineStyle OutsideLineStyle { get; set; }
    }

    public interface Rows
    {
        WdRowAlignment Alignment { get; set; }
    }

    public interface Cells
    {
        int Count { get; }
        Cell this[int Index] { get; }
    }

    public interface Cell
    {
        Range Range { get; }
        float Width { get; set; }
        float Height { get; set; }
        WdCellVerticalAlignment VerticalAlignment { get; set; }
        void Select();
    }

    /// <summary>One character of a document: its text, font and paragraph format (copied on write).</summary>
    public struct Glyph
    {
        public char C;
        public Dictionary<string, object> Font, Para;
        public string Picture;
    }

    /// <summary>Word itself: its open documents, the clipboard, the undo records, the VBA project.</summary>
    public class ApplicationClass : ComObject, Application, Documents, UndoRecord
    {
        public List<DocumentClass> OpenDocuments = new List<DocumentClass>();
        public DocumentClass ActiveDocument { get; internal set; }
        Document Application.ActiveDocument => ActiveDocument ?? throw new System.Runtime.InteropServices.COMException("此命令无效，因为没有打开的文档。");
        public Documents Documents => this;
        public Selection Selection => ActiveDocument?.Selection;
        /// <summary>
        /// ScreenUpdating and StatusBar are only stored in this stub, unlike Word, which stops or
        /// resumes redrawing its window and shows the status bar text.
        /// </summary>
        public bool ScreenUpdating { get; set; } = true;
        public string StatusBar { get; set; }
        /// <summary>
        /// Version is fixed at "16.0" here, unlike Word, which reports the version of the installed
        /// application.
        /// </summary>
        public string Version => "16.0";
        public UndoRecord UndoRecord => this;
        public bool IsRecordingCustomRecord { get; private set; }
        public string CustomRecordName { get; private set; }
        public Microsoft.Vbe.Interop.VBE VBE { get; } = new Microsoft.Vbe.Interop.VBEClass();
        /// <summary>The macros run, with their arguments.</summary>
        public List<string> MacrosRun = new List<string>();
        internal List<Glyph> Clipboard = new List<Glyph>();

        public float LinesToPoints(float Lines) => Lines * 12;
        public float CentimetersToPoints(float Centimeters) => Centimeters * 72 / 2.54f;

        /// <summary>Opens a .txt file as paragraphs; "{@file}" is an inline picture.</summary>
        public DocumentClass Open(object FileName)
        {
            var doc = new DocumentClass(this) { FullName = System.IO.Path.GetFullPath((string)FileName) };
            string text = File.ReadAllText(doc.FullName).Replace("\r\n", "\r").Replace('\n', '\r');
            if (!text.EndsWith("\r")) text += "\r";
            foreach (Match m in Regex.Matches(text, @"\{@([^}]+)\}|[^{]+|\{"))
            {
                if (m.Groups[1].Success) doc.Insert(doc.Glyphs.Count, "\u0001", System.IO.Path.Combine(doc.Path, m.Groups[1].Value));
                else doc.Insert(doc.Glyphs.Count, m.Value);
            }
            doc.Undos.Clear();
            OpenDocuments.Add(doc);
            ActiveDocument = doc;
            return doc;
        }
        Document Documents.Open(object FileName) => Open(FileName);
        int Documents.Count => OpenDocuments.Count;
        IEnumerator IEnumerable.GetEnumerator() => OpenDocuments.GetEnumerator();

        public void StartCustomRecord(string Name = "")
        {
            ActiveDocument?.Checkpoint();
            (IsRecordingCustomRecord, CustomRecordName) = (true, Name);
        }

        public void EndCustomRecord() => IsRecordingCustomRecord = false;

        /// <summary>Runs a macro of the VBA project: finds its Sub and records the call.</summary>
        public object Run(string MacroName, object varg1 = null)
        {
            // Unlike Word, which executes the macro and returns its result, this stub writes the
            // recorded call to the console and returns null.
            if (!((Microsoft.Vbe.Interop.VBEClass)VBE).HasSub(MacroName)) throw new COMException("无法运行指定的宏: " + MacroName, unchecked((int)0x80020009));
            MacrosRun.Add(varg1 == null ? MacroName : MacroName + "(" + varg1 + ")");
            Console.WriteLine("[Word] 运行宏 " + MacrosRun.Last());
            return null;
        }
    }

    public class DocumentClass : ComObject, Document, PageSetup, Window, Pane, Pages, Tables
    {
        internal readonly ApplicationClass App;
        public List<Glyph> Glyphs = new List<Glyph>();
        internal readonly List<WeakReference<RangeClass>> Ranges = new List<WeakReference<RangeClass>>();
        internal readonly Stack<List<Glyph>> Undos = new Stack<List<Glyph>>();
        internal readonly List<TableClass> TableList = new List<TableClass>();
        public SelectionClass Selection { get; }
        public string FullName { get; set; }
        public string Name => System.IO.Path.GetFileName(FullName);
        public string Path => System.IO.Path.GetDirectoryName(FullName);
        /// <summary>
        /// These three font-embedding flags are only stored and change nothing SaveAs2 writes,
        /// unlike Word, which embeds TrueType fonts in the saved file when EmbedTrueTypeFonts is
        /// set.
        /// </summary>
        public bool EmbedTrueTypeFonts { get; set; }
        public bool SaveSubsetFonts { get; set; }
        public bool DoNotEmbedSystemFonts { get; set; }
        public float TopMargin { get; set; } = 72;
        public float BottomMargin { get; set; } = 72;
        public float LeftMargin { get; set; } = 90;
        public float RightMargin { get; set; } = 90;
        public WdOrientation Orientation { get; set; }
        public static readonly Dictionary<string, object> DefaultFont = new Dictionary<string, object>
        {
            ["NameAscii"] = "Times New Roman", ["NameFarEast"] = "宋体", ["Size"] = 10.5f, ["Bold"] = 0, ["Italic"] = 0,
            ["Superscript"] = 0, ["Subscript"] = 0, ["Position"] = 0, ["Spacing"] = 0f,
        };
        public static readonly Dictionary<string, object> DefaultPara = new Dictionary<string, object>
        {
            ["Alignment"] = WdParagraphAlignment.wdAlignParagraphJustify, ["LineSpacingRule"] = WdLineSpacing.wdLineSpaceSingle, ["LineSpacing"] = 12f,
            ["FirstLineIndent"] = 0f, ["LeftIndent"] = 0f, ["CharacterUnitFirstLineIndent"] = 0f, ["CharacterUnitLeftIndent"] = 0f,
            ["CharacterUnitRightIndent"] = 0f, ["SpaceBefore"] = 0f, ["SpaceAfter"] = 0f, ["SpaceBeforeAuto"] = 0, ["SpaceAfterAuto"] = 0,
            ["Orientation"] = WdTextOrientation.wdTextOrientationHorizontal,
        };

        internal DocumentClass(ApplicationClass app)
        {
            App = app;
            Selection = new SelectionClass(this);
        }

        public string Text => new string(Glyphs.Select(g => g.C).ToArray());
        public Range Content => new RangeClass(this, 0, Glyphs.Count);
        public Paragraphs Paragraphs => new ParagraphsClass((RangeClass)Content);
        public Tables Tables => this;
        public PageSetup PageSetup => this;
        public Window ActiveWindow => this;
        Selection Window.Selection => Selection;
        public Pane ActivePane => this;
        public Pages Pages => this;
        public Range Range(object Start = null, object End = null) =>
            new RangeClass(this, Absent(Start) ? 0 : Convert.ToInt32(Start), Absent(End) ? Glyphs.Count : Convert.ToInt32(End));
        public Range Range(ref object Start, ref object End) => Range(Start, End);
        public void Activate() => App.ActiveDocument = this;

        /// <summary>Remembers the text before an edit; one custom undo record keeps one state.</summary>
        internal void Checkpoint()
        {
            if (!App.IsRecordingCustomRecord) Undos.Push(new List<Glyph>(Glyphs));
        }

        /// <summary>Undoes the last edits (a custom undo record counts as one).</summary>
        public bool Undo(int Times = 1)
        {
            for (int i = 0; i < Times; i++)
            {
                if (Undos.Count == 0) return false;
                Glyphs = Undos.Pop();
                Selection.SetRange(0, 0);
            }
            return true;
        }

        /// <summary>Replaces characters start..end with text; live ranges after it move.</summary>
        internal void Replace(int start, int end, IList<Glyph> glyphs)
        {
            Checkpoint();
            Glyphs.RemoveRange(start, end - start);
            Glyphs.InsertRange(start, glyphs);
            int delta = glyphs.Count - (end - start);
            Ranges.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var weak in Ranges)
            {
                weak.TryGetTarget(out RangeClass r);
                r.start = Move(r.start, start, end, delta, r.Grows);
                r.end = Math.Max(r.start, Move(r.end, start, end, delta, true));
            }
        }

        private static int Move(int position, int start, int end, int delta, bool isEnd)
        {
            if (position > end || position == end && !(isEnd && start == end)) return position + delta;
            return position > start ? Math.Min(position, start + Math.Max(0, end - start + delta)) : position;
        }

        /// <summary>Inserts text with the format of the character before it (or after it at the start).</summary>
        internal int Insert(int at, string text, string picture = null, Dictionary<string, object> font = null, int end = -1)
        {
            Glyph like = Glyphs.Count == 0 ? new Glyph { Font = DefaultFont, Para = DefaultPara } : Glyphs[Math.Max(0, Math.Min(end > at ? at + 1 : at, Glyphs.Count) - 1)];
            text = (text ?? "").Replace("\r\n", "\r").Replace('\n', '\r');
            Replace(at, Math.Max(at, end), text.Select(c => new Glyph { C = c, Font = font ?? like.Font, Para = like.Para, Picture = picture }).ToList());
            return text.Length;
        }

        /// <summary>The paragraphs as (start, end) with the '\r' (or cell mark) inside.</summary>
        internal List<(int start, int end)> ParagraphSpans()
        {
            var spans = new List<(int, int)>();
            for (int i = 0, s = 0; i < Glyphs.Count; i++)
            {
                if (Glyphs[i].C == '\r' || Glyphs[i].C == '\a' || i == Glyphs.Count - 1) { spans.Add((s, i + 1)); s = i + 1; }
            }
            return spans;
        }

        public void Save() => SaveAs2(FullName, FullName.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) ? 12 : 2);

        /// <summary>Format 12 writes a docx zip (document.xml and media); others the .txt form.</summary>
        public void SaveAs2(object FileName = null, object FileFormat = null, object LockComments = null, object Password = null, object AddToRecentFiles = null)
        {
            string file = System.IO.Path.GetFullPath((string)FileName);
            if (Absent(FileFormat) ? file.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) : Convert.ToInt32(FileFormat) == 12)
            {
                // ZipFile.Open in Create mode throws an IOException when the file already exists,
                // so a docx save over an existing file, Save included, fails here. Word overwrites
                // the file instead.
                using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
                {
                    var body = new StringBuilder();
                    int n = 0;
                    foreach (var (start, end) in ParagraphSpans())
                    {
                        body.Append("<w:p>");
                        for (int i = start; i < end; i++)
                        {
                            if (Glyphs[i].Picture != null)
                            {
                                string media = "media/image" + ++n + System.IO.Path.GetExtension(Glyphs[i].Picture);
                                zip.CreateEntryFromFile(Glyphs[i].Picture, "word/" + media);
                                body.Append("<w:r><w:drawing r:embed=\"" + media + "\"/></w:r>");
                            }
                            else if (Glyphs[i].C != '\r') body.Append("<w:r><w:t>" + System.Security.SecurityElement.Escape(Glyphs[i].C.ToString()) + "</w:t></w:r>");
                        }
                        body.Append("</w:p>");
                    }
                    using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                    {
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><w:body>" + body + "</w:body></w:document>");
                    }
                }
            }
            else
            {
                File.WriteAllText(file, string.Concat(Glyphs.Select(g => g.Picture != null ? "{@" + g.Picture + "}" : g.C == '\r' ? Environment.NewLine : g.C.ToString())));
            }
            FullName = file;
        }

        public void Close(object SaveChanges = null)
        {
            // SaveChanges is ignored and nothing is written, unlike Word, which saves the document
            // first when told to.
            App.OpenDocuments.Remove(this);
            if (App.ActiveDocument == this) App.ActiveDocument = App.OpenDocuments.LastOrDefault();
        }

        // Tables
        public Table Add(Range Range, int NumRows, int NumColumns, object DefaultTableBehavior = null, object AutoFitBehavior = null)
        {
            // DefaultTableBehavior and AutoFitBehavior are ignored, unlike Word, which applies
            // them. The table is one run of NumRows*NumColumns cell marks, so 2 rows by 3 columns
            // insert six '\a' characters, followed by a '\r' unless one already sits at the
            // insertion point.
            var at = (RangeClass)Range;
            Insert(at.Start, new string('\a', NumRows * NumColumns) + (at.Start < Glyphs.Count && Glyphs[at.Start].C == '\r' ? "" : "\r"));
            var table = new TableClass(new RangeClass(this, at.Start, at.Start + NumRows * NumColumns) { Grows = true }, NumColumns);
            TableList.Add(table);
            Selection.SetRange(at.Start, at.Start);
            return table;
        }
        int Tables.Count => TableList.Count;
        IEnumerator IEnumerable.GetEnumerator() => TableList.GetEnumerator();

        // Pages: lines laid out from font sizes, indents and margins.
        internal List<List<(string text, float y, float size, float x)>> Layout()
        {
            float width = Orientation == WdOrientation.wdOrientLandscape ? 842 : 595, height = width == 595 ? 842 : 595;
            var pages = new List<List<(string, float, float, float)>> { new List<(string, float, float, float)>() };
            float y = TopMargin;
            foreach (var (start, end) in ParagraphSpans())
            {
                var para = Glyphs[end - 1].Para;
                float indent = (float)para["CharacterUnitFirstLineIndent"] * (float)Glyphs[start].Font["Size"] + (float)para["FirstLineIndent"];
                float x = LeftMargin + indent, lineSize = 0, lineStart = x;
                var line = new StringBuilder();
                y += (float)para["SpaceBefore"];
                for (int i = start; i <= end; i++)
                {
                    float size = i < end ? (float)Glyphs[i].Font["Size"] : 0;
                    float w = i < end && Glyphs[i].C < 0x2E80 ? size / 2 : size;
                    if (i == end || x + w > width - RightMargin)
                    {
                        float lineHeight = (WdLineSpacing)para["LineSpacingRule"] == WdLineSpacing.wdLineSpaceExactly ? (float)para["LineSpacing"] : Math.Max(lineSize, 10.5f) * 1.3f;
                        if (y + lineHeight > height - BottomMargin && pages.Last().Count > 0) { pages.Add(new List<(string, float, float, float)>()); y = TopMargin; }
                        pages.Last().Add((line.ToString(), y, Math.Max(lineSize, 1), lineStart));
                        y += lineHeight;
                        (x, lineSize, lineStart) = (LeftMargin, 0, LeftMargin);
                        line.Clear();
                    }
                    if (i == end || Glyphs[i].C == '\r' || Glyphs[i].C == '\a') continue;
                    line.Append(Glyphs[i].Picture != null ? '□' : Glyphs[i].C);
                    (x, lineSize) = (x + w, Math.Max(lineSize, size));
                }
                y += (float)para["SpaceAfter"];
            }
            return pages;
        }
        int Pages.Count => Layout().Count;
        public Page this[object Index] => new PageClass(this, Convert.ToInt32(Index));

        public override string ToString()
        {
            var text = new StringBuilder(string.Concat(Glyphs.Select(g => g.Picture != null ? "[图片 " + System.IO.Path.GetFileName(g.Picture) + "]" : g.C == '\a' ? "|" : g.C.ToString())));
            text.Replace("\r", Environment.NewLine);
            var spans = ParagraphSpans();
            for (int p = 0; p < spans.Count; p++)
            {
                string para = Describe(Glyphs[spans[p].end - 1].Para, DefaultPara);
                var runs = Enumerable.Range(spans[p].start, spans[p].end - spans[p].start).Where(i => Glyphs[i].Font != DefaultFont)
                    .GroupBy(i => Describe(Glyphs[i].Font, DefaultFont)).Where(g => g.Key != "")
                    .Select(g => "“" + new string(g.Select(i => Glyphs[i].C).Where(c => c != '\r').ToArray()) + "” " + g.Key);
                if (para != "" || runs.Any()) text.Append("[格式] 第" + (p + 1) + "段 " + para + " " + string.Join("; ", runs) + Environment.NewLine);
            }
            return text.ToString().TrimEnd();
        }

        private static string Describe(Dictionary<string, object> values, Dictionary<string, object> defaults) =>
            string.Join(" ", values.Where(v => !Equals(v.Value, defaults[v.Key])).Select(v => v.Key + "=" + v.Value));
    }

    public class PageClass : ComObject, Page
    {
        private readonly DocumentClass doc;
        private readonly int number;
        internal PageClass(DocumentClass doc, int number) { this.doc = doc; this.number = number; }

        /// <summary>The page drawn at 96 dpi, as PNG bytes.</summary>
        public object EnhMetaFileBits
        {
            get
            {
                var lines = doc.Layout()[number - 1];
                bool landscape = doc.Orientation == WdOrientation.wdOrientLandscape;
                // Unlike Word, which gives an enhanced metafile, these bytes are a PNG. The lines
                // come from this stub's own estimate of half a font size per character below
                // U+2E80 and a full size from there on, not from Word's layout.
                using (var bitmap = new Bitmap(landscape ? 1123 : 794, landscape ? 794 : 1123))
                using (var g = Graphics.FromImage(bitmap))
                using (var stream = new MemoryStream())
                {
                    g.Clear(Color.White);
                    g.PageUnit = GraphicsUnit.Point;
                    foreach (var (text, y, size, x) in lines)
                    {
                        using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Point))
                        {
                            g.DrawString(text, font, Brushes.Black, x, y);
                        }
                    }
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }
    }

    /// <summary>A live span of a document.</summary>
    public class RangeClass : ComObject, Range, Characters, Find, Replacement, Fields, InlineShapes, Cells
    {
        internal readonly DocumentClass Doc;
        internal int start, end;
        /// <summary>Text typed at the start goes inside (a table's range).</summary>
        internal bool Grows;

        internal RangeClass(DocumentClass doc, int start, int end)
        {
            Doc = doc;
            (this.start, this.end) = (Math.Max(0, Math.Min(start, doc.Glyphs.Count)), Math.Max(0, Math.Min(end, doc.Glyphs.Count)));
            doc.Ranges.Add(new WeakReference<RangeClass>(this));
        }

        public int Start { get => start; set { start = value; end = Math.Max(start, end); } }
        public int End { get => end; set { end = value; start = Math.Min(start, end); } }
        public string Text
        {
            get => new string(Doc.Glyphs.Skip(start).Take(end - start).Select(g => g.C).ToArray());
            set
            {
                int at = start;
                int length = Doc.Insert(start, value, null, null, end);
                (start, end) = (at, at + length);
            }
        }
        public Range Duplicate => new RangeClass(Doc, start, end);
        public Font Font => new FontClass(this);
        public ParagraphFormat ParagraphFormat => new ParagraphClass(this);
        public Paragraphs Paragraphs => new ParagraphsClass(this);
        public Characters Characters => this;
        public Find Find => this;
        public Fields Fields => this;
        public InlineShapes InlineShapes => this;
        public Cells Cells => this;
        public WdTextOrientation Orientation
        {
            get => (WdTextOrientation)new ParagraphClass(this).Get("Orientation");
            set => new ParagraphClass(this).Set("Orientation", value);
        }
        /// <summary>
        /// Any WdInformation other than wdWithInTable gives the document's page count from Layout.
        /// wdActiveEndPageNumber is therefore always the last page number here, unlike Word, which
        /// gives the page holding the range's end.
        /// </summary>
        public Indexed<dynamic> Information => new Indexed<dynamic>((what, _) =>
            (WdInformation)what == WdInformation.wdWithInTable ? (object)(CellTable() != null) : Doc.Layout().Count);

        public virtual void Select() => Doc.Selection.SetRange(start, end);
        public int Delete()
        {
            int to = start == end ? start + 1 : end;
            if (to >= Doc.Glyphs.Count && Doc.Glyphs.Count > 0 && Doc.Glyphs.Last().C == '\r') to = Doc.Glyphs.Count - 1;
            if (to <= start) return 0;
            Doc.Replace(start, to, new Glyph[0]);
            return 1;
        }
        /// <summary>The paragraphs the range overlaps or holds its start (the last one past the end).</summary>
        internal List<(int start, int end)> TouchedParagraphs()
        {
            var spans = Doc.ParagraphSpans();
            var hit = spans.Where(s => s.end > start && s.start < end || s.start <= start && start < s.end).ToList();
            return hit.Count > 0 ? hit : spans.Skip(spans.Count - 1).ToList();
        }

        public void SetRange(int Start, int End) => (start, end) = (Math.Max(0, Start), Math.Min(Math.Max(Start, End), Doc.Glyphs.Count));
        public void Collapse(object Direction = null)
        {
            if (!Absent(Direction) && (WdCollapseDirection)Convert.ToInt32(Direction) == WdCollapseDirection.wdCollapseEnd) start = end;
            else end = start;
        }
        public void InsertAfter(string Text)
        {
            int from = start, to = end;
            int length = Doc.Insert(to, Text);
            (start, end) = (from, to + length);
        }
        /// <summary>
        /// Unit is ignored and Count always counts characters, unlike Word, which moves by words,
        /// paragraphs and other units. The end is kept between start and the document's length.
        /// </summary>
        public int MoveEnd(object Unit = null, object Count = null)
        {
            int before = end;
            end = Math.Max(start, Math.Min(Doc.Glyphs.Count, end + (Absent(Count) ? 1 : Convert.ToInt32(Count))));
            return end - before;
        }
        /// <summary>
        /// Copy and Paste go through the application's Clipboard list of glyphs, with their fonts
        /// and paragraph formats, unlike Word, which uses the system clipboard.
        /// </summary>
        public void Copy() => Doc.App.Clipboard = Doc.Glyphs.GetRange(start, end - start);
        public void Paste()
        {
            int at = start;
            Doc.Replace(start, end, Doc.App.Clipboard);
            (start, end) = (this is SelectionClass ? at + Doc.App.Clipboard.Count : at, at + Doc.App.Clipboard.Count);
        }

        // Characters (live: counted and indexed when asked)
        int Characters.Count => end - start;
        Range Characters.this[int Index] => Index >= 1 && Index <= end - start ? new RangeClass(Doc, start + Index - 1, start + Index) : throw new COMException("集合中所需的成员不存在。");
        public IEnumerator GetEnumerator()
        {
            var items = Enumerable.Range(start, end - start).Select(i => new RangeClass(Doc, i, i + 1)).ToList();
            return items.GetEnumerator();
        }

        // Find and Replacement
        private string findText = "", replacementText = "";
        string Find.Text { get => findText; set => findText = value; }
        string Replacement.Text { get => replacementText; set => replacementText = value; }
        public Replacement Replacement => this;
        public bool Forward { get; set; } = true;
        public WdFindWrap Wrap { get; set; }
        public bool Format { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchByte { get; set; }
        public bool MatchWildcards { get; set; }
        public bool MatchSoundsLike { get; set; }
        public bool MatchAllWordForms { get; set; }
        public void ClearFormatting() { }
        public bool Execute() => Execute(FindText: null);
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl) =>
            Execute(FindText, MatchCase, MatchWholeWord, MatchWildcards, null, null, null, Wrap, null, ReplaceWith, Replace);

        /// <summary>Finds the text (Word's wildcards when asked) in the range, or from a caret to the
        /// end; found, the range becomes the match. Replace: one or all.</summary>
        public bool Execute(object FindText = null, object MatchCase = null, object MatchWholeWord = null, object MatchWildcards = null, object MatchSoundsLike = null,
            object MatchAllWordForms = null, object Forward = null, object Wrap = null, object Format = null, object ReplaceWith = null, object Replace = null,
            object MatchKashida = null, object MatchDiacritics = null, object MatchAlefHamza = null, object MatchControl = null)
        {
            // MatchWholeWord, MatchSoundsLike, MatchAllWordForms, Forward and Format are accepted
            // but never read, so no whole-word check happens and the leftmost match is always
            // taken. Word honours these options and can search backward.
            if (!Absent(FindText)) findText = (string)FindText;
            if (!Absent(ReplaceWith)) replacementText = (string)ReplaceWith;
            if (!Absent(MatchWildcards)) this.MatchWildcards = Convert.ToBoolean(MatchWildcards);
            if (!Absent(MatchCase)) this.MatchCase = Convert.ToBoolean(MatchCase);
            if (!Absent(Wrap)) this.Wrap = (WdFindWrap)Convert.ToInt32(Wrap);
            var mode = Absent(Replace) ? WdReplace.wdReplaceNone : (WdReplace)Convert.ToInt32(Replace);
            string pattern = this.MatchWildcards ? Wildcards(findText) : Special(Regex.Escape(findText), false);
            string replacement = this.MatchWildcards ? Regex.Replace(Special(replacementText.Replace("$", "$$"), true), @"\\(\d)", "$$$1") : Special(replacementText.Replace("$", "$$"), true);
            var regex = new Regex(pattern, this.MatchCase || this.MatchWildcards ? RegexOptions.None : RegexOptions.IgnoreCase);
            bool whole = start == end || this.Wrap == WdFindWrap.wdFindContinue && this is SelectionClass;
            int from = whole && this.Wrap == WdFindWrap.wdFindContinue ? 0 : start, to = whole ? Doc.Glyphs.Count : end;
            string text = Doc.Text.Substring(from, to - from);
            var matches = regex.Matches(text).Cast<Match>().Where(m => m.Length > 0).ToList();
            if (matches.Count == 0) return false;
            if (mode == WdReplace.wdReplaceNone) { SetRange(from + matches[0].Index, from + matches[0].Index + matches[0].Length); return true; }
            foreach (Match m in (mode == WdReplace.wdReplaceOne ? matches.Take(1) : matches).Reverse())
            {
                var found = new RangeClass(Doc, from + m.Index, from + m.Index + m.Length);
                found.Text = m.Result(replacement);
                if (mode == WdReplace.wdReplaceOne) SetRange(found.start, found.end);
            }
            return true;
        }

        private static string Special(string text, bool replacement) =>
            text.Replace("^p", "\r").Replace("^13", "\r").Replace("^t", "\t").Replace("^&", replacement ? "$0" : "^&").Replace("^l", "\v");

        /// <summary>Word's wildcard search as a .NET pattern.</summary>
        internal static string Wildcards(string find)
        {
            var pattern = new StringBuilder();
            for (int i = 0; i < find.Length; i++)
            {
                char c = find[i];
                if (c == '\\' && i + 1 < find.Length) pattern.Append(Regex.Escape(find[++i].ToString()));
                else if (c == '?') pattern.Append('.');
                else if (c == '*') pattern.Append(@"[\s\S]*?");
                else if (c == '@') pattern.Append('+');
                else if (c == '<' || c == '>') pattern.Append(@"\b");
                else if (c == '(' || c == ')' || c == '{' || c == '}' || c == ',') pattern.Append(c);
                else if (c == '^' && i + 1 < find.Length)
                {
                    string code = Regex.Match(find.Substring(i + 1), @"^(\d+|.)").Value;
                    pattern.Append(code == "p" ? "\r" : code == "t" ? "\t" : code == "#" ? @"\d" : code == "$" ? @"\p{L}" : char.IsDigit(code[0]) ? Regex.Escape(((char)int.Parse(code)).ToString()) : Regex.Escape(code));
                    i += code.Length;
                }
                else if (c == '[')
                {
                    int close = find.IndexOf(']', i + 1);
                    string set = find.Substring(i + 1, close - i - 1);
                    pattern.Append('[').Append(set.StartsWith("!") ? "^" + set.Substring(1).Replace("\\", "\\\\").Replace("^13", "\r") : set.Replace("\\", "\\\\").Replace("^13", "\r")).Append(']');
                    i = close;
                }
                else pattern.Append(Regex.Escape(c.ToString()));
            }
            return pattern.ToString();
        }

        // Fields: "{ code }" in the text
        private static readonly ConditionalWeakTable<DocumentClass, List<FieldClass>> fields = new ConditionalWeakTable<DocumentClass, List<FieldClass>>();
        private List<FieldClass> FieldsInRange => fields.GetOrCreateValue(Doc).Where(f => f.Code.Start >= start && f.Code.End <= end).ToList();
        int Fields.Count => FieldsInRange.Count;
        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            var at = (RangeClass)Range;
            // Type and PreserveFormatting are ignored, and the field is plain text put over the
            // range. Text "PAGE" gives the eight characters "{ PAGE }", all covered by Code. Word
            // instead inserts field characters and shows the field's result.
            string code = "{ " + (Absent(Text) ? "" : (string)Text) + " }";
            at.Text = code;
            var field = new FieldClass { Code = new RangeClass(Doc, at.start, at.start + code.Length) };
            fields.GetOrCreateValue(Doc).Add(field);
            if (this is SelectionClass) SetRange(field.Code.End, field.Code.End);
            return field;
        }

        // Inline pictures
        int InlineShapes.Count => Doc.Glyphs.Skip(start).Take(end - start).Count(g => g.Picture != null);
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range) => AddPicture(FileName, LinkToFile, SaveWithDocument, Range);
        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            // LinkToFile and SaveWithDocument are ignored, and only the picture's full path is
            // kept on the glyph, so the file must still exist when a docx is saved. Word embeds
            // the picture unless told to link it.
            var at = Absent(Range) ? this : (RangeClass)Range;
            int position = at.start;
            if (!File.Exists(FileName)) throw new COMException("文件未找到: " + FileName);
            Doc.Replace(at.start, at.end, new[] { new Glyph { C = '\u0001', Font = DocumentClass.DefaultFont, Para = at.start < Doc.Glyphs.Count ? Doc.Glyphs[at.start].Para : DocumentClass.DefaultPara, Picture = System.IO.Path.GetFullPath(FileName) } });
            if (this is SelectionClass) SetRange(position + 1, position + 1);
            return new InlineShapeClass { Range = new RangeClass(Doc, position, position + 1) };
        }

        // Table cells
        internal TableClass CellTable() => Doc.TableList.FirstOrDefault(t => t.Range.Start <= start && start < t.Range.End);
        /// <summary>
        /// Cells.Count is 1 whenever the start lies in a table, and Cells[Index] ignores Index and
        /// gives the cell holding the start. In Word, Cells covers every cell the range touches.
        /// </summary>
        int Cells.Count => CellTable() == null ? 0 : 1;
        Cell Cells.this[int Index] => CellTable()?.CellAt(start) ?? throw new COMException("所选内容不在表格中。");
    }

    public class SelectionClass : RangeClass, Selection
    {
        internal SelectionClass(DocumentClass doc) : base(doc, 0, 0) { }

        public WdSelectionType Type => start == end ? WdSelectionType.wdSelectionIP
            : end - start == 1 && Doc.Glyphs[start].Picture != null ? WdSelectionType.wdSelectionInlineShape : WdSelectionType.wdSelectionNormal;
        public Range Range => new RangeClass(Doc, start, end);
        public override void Select() { }

        /// <summary>Types over the selection; the caret ends after the text, in the caret's font.</summary>
        public void TypeText(string Text)
        {
            int at = start;
            var font = caretFont;
            Doc.Replace(start, end, new Glyph[0]);
            int length = Doc.Insert(at, Text, null, font);
            SetRange(at + length, at + length);
        }
        public void TypeParagraph() => TypeText("\r");
        internal Dictionary<string, object> caretFont;

        /// <summary>
        /// Unit is ignored, so moves always go by characters. The return value comes from Count
        /// rather than from how far the caret went: with an empty selection at the end of the
        /// document, MoveRight gives 1, where Word returns the units actually moved, 0.
        /// </summary>
        public int MoveRight(object Unit = null, object Count = null, object Extend = null) => MoveBy(Unit, Absent(Count) ? 1 : Convert.ToInt32(Count), Extend);
        public int MoveLeft(object Unit = null, object Count = null, object Extend = null) => MoveBy(Unit, -(Absent(Count) ? 1 : Convert.ToInt32(Count)), Extend);

        private int MoveBy(object unit, int count, object extend)
        {
            bool grow = !Absent(extend) && Convert.ToInt32(extend) == (int)WdMovementType.wdExtend;
            if (!grow && start != end) { SetRange(count > 0 ? end : start, count > 0 ? end : start); count -= Math.Sign(count); }
            int to = Math.Max(0, Math.Min(Doc.Glyphs.Count, (count > 0 ? end : start) + count));
            if (grow) { if (count > 0) end = to; else start = to; }
            else SetRange(to, to);
            caretFont = null;
            return count;
        }

        /// <summary>To the start of the line (a paragraph here) or the document.</summary>
        public int HomeKey(ref object Unit, ref object Extend)
        {
            int home = Convert.ToInt32(Unit) == (int)WdUnits.wdStory ? 0 : Doc.ParagraphSpans().LastOrDefault(s => s.start <= start).start;
            start = home;
            if (Absent(Extend) || Convert.ToInt32(Extend) != (int)WdMovementType.wdExtend) end = home;
            return 1;
        }
    }

    /// <summary>The font of a range: read from its first character, written to every character.</summary>
    public class FontClass : ComObject, Font
    {
        private readonly RangeClass range;
        internal FontClass(RangeClass range) { this.range = range; }

        private object Get(string key)
        {
            var glyphs = range.Doc.Glyphs;
            if (range.start == range.end && range is SelectionClass s && s.caretFont != null) return s.caretFont[key];
            return glyphs.Count == 0 ? DocumentClass.DefaultFont[key] : glyphs[Math.Min(range.start, glyphs.Count - 1)].Font[key];
        }

        private void Set(params (string key, object value)[] values)
        {
            var glyphs = range.Doc.Glyphs;
            if (range.start == range.end && range is SelectionClass s)
            {
                s.caretFont = new Dictionary<string, object>(s.caretFont ?? (glyphs.Count == 0 ? DocumentClass.DefaultFont : glyphs[Math.Max(0, Math.Min(range.start, glyphs.Count) - 1)].Font));
                foreach (var (key, value) in values) s.caretFont[key] = value;
                return;
            }
            range.Doc.Checkpoint();
            for (int i = range.start; i < range.end; i++)
            {
                var glyph = glyphs[i];
                glyph.Font = new Dictionary<string, object>(glyph.Font);
                foreach (var (key, value) in values) glyph.Font[key] = value;
                glyphs[i] = glyph;
            }
        }

        public string Name { get => (string)Get("NameAscii"); set => Set(("NameAscii", value), ("NameFarEast", value)); }
        public string NameFarEast { get => (string)Get("NameFarEast"); set => Set(("NameFarEast", value)); }
        public string NameAscii { get => (string)Get("NameAscii"); set => Set(("NameAscii", value)); }
        public float Size { get => (float)Get("Size"); set => Set(("Size", value)); }
        public int Bold { get => (int)Get("Bold"); set => Set(("Bold", value)); }
        public int Italic { get => (int)Get("Italic"); set => Set(("Italic", value)); }
        public int Superscript { get => (int)Get("Superscript"); set => Set(("Superscript", value), ("Subscript", value != 0 ? 0 : Get("Subscript"))); }
        public int Subscript { get => (int)Get("Subscript"); set => Set(("Subscript", value), ("Superscript", value != 0 ? 0 : Get("Superscript"))); }
        public int Position { get => (int)Get("Position"); set => Set(("Position", value)); }
        public float Spacing { get => (float)Get("Spacing"); set => Set(("Spacing", value)); }
    }

    /// <summary>A paragraph, or the paragraph format of a range: read from its first paragraph's
    /// mark, written to every paragraph it touches. Setting an indent in points clears the one in
    /// characters and back, as in Word.</summary>
    public class ParagraphClass : ComObject, Paragraph, ParagraphFormat
    {
        private readonly RangeClass range;
        internal ParagraphClass(RangeClass range) { this.range = range; }

        public Range Range => range;
        public ParagraphFormat Format => this;

        private List<(int start, int end)> Spans() => range.TouchedParagraphs();

        internal object Get(string key)
        {
            var glyphs = range.Doc.Glyphs;
            return glyphs.Count == 0 ? DocumentClass.DefaultPara[key] : glyphs[Spans().First().end - 1].Para[key];
        }

        internal void Set(string key, object value, string cleared = null)
        {
            range.Doc.Checkpoint();
            var glyphs = range.Doc.Glyphs;
            foreach (var (start, end) in Spans())
            {
                var para = new Dictionary<string, object>(glyphs[end - 1].Para) { [key] = value };
                if (cleared != null) para[cleared] = 0f;
                for (int i = start; i < end; i++)
                {
                    var glyph = glyphs[i];
                    glyph.Para = para;
                    glyphs[i] = glyph;
                }
            }
        }

        public WdParagraphAlignment Alignment { get => (WdParagraphAlignment)Get("Alignment"); set => Set("Alignment", value); }
        public WdLineSpacing LineSpacingRule { get => (WdLineSpacing)Get("LineSpacingRule"); set => Set("LineSpacingRule", value); }
        public float LineSpacing { get => (float)Get("LineSpacing"); set => Set("LineSpacing", value); }
        public float FirstLineIndent { get => (float)Get("FirstLineIndent"); set => Set("FirstLineIndent", value, "CharacterUnitFirstLineIndent"); }
        public float LeftIndent { get => (float)Get("LeftIndent"); set => Set("LeftIndent", value, "CharacterUnitLeftIndent"); }
        public float CharacterUnitFirstLineIndent { get => (float)Get("CharacterUnitFirstLineIndent"); set => Set("CharacterUnitFirstLineIndent", value, "FirstLineIndent"); }
        public float CharacterUnitLeftIndent { get => (float)Get("CharacterUnitLeftIndent"); set => Set("CharacterUnitLeftIndent", value, "LeftIndent"); }
        public float CharacterUnitRightIndent { get => (float)Get("CharacterUnitRightIndent"); set => Set("CharacterUnitRightIndent", value); }
        public float SpaceBefore { get => (float)Get("SpaceBefore"); set => Set("SpaceBefore", value); }
        public float SpaceAfter { get => (float)Get("SpaceAfter"); set => Set("SpaceAfter", value); }
        public int SpaceBeforeAuto { get => (int)Get("SpaceBeforeAuto"); set => Set("SpaceBeforeAuto", value); }
        public int SpaceAfterAuto { get => (int)Get("SpaceAfterAuto"); set => Set("SpaceAfterAuto", value); }
    }

    /// <summary>The paragraphs a range touches, found when asked.</summary>
    public class ParagraphsClass : ComObject, Paragraphs
    {
        private readonly RangeClass range;
        internal ParagraphsClass(RangeClass range) { this.range = range; }

        private List<(int start, int end)> Spans() => range.TouchedParagraphs();

        public int Count => Spans().Count;
        public Paragraph this[int Index] => Index >= 1 && Index <= Count ? new ParagraphClass(new RangeClass(range.Doc, Spans()[Index - 1].start, Spans()[Index - 1].end)) : throw new COMException("集合中所需的成员不存在。");
        public IEnumerator GetEnumerator() => Spans().Select(s => new ParagraphClass(new RangeClass(range.Doc, s.start, s.end))).ToList().GetEnumerator();
    }

    public class FieldClass : ComObject, Field
    {
        public Range Code { get; internal set; }
    }

    public class InlineShapeClass : ComObject, InlineShape
    {
        public Range Range { get; internal set; }
    }

    /// <summary>A table: a run of cell marks, row after row.</summary>
    public class TableClass : ComObject, Table, Borders, Rows
    {
        internal TableClass(RangeClass range, int columns) { Range = range; Columns = columns; }
        public Range Range { get; }
        public int Columns { get; }
        public Borders Borders => this;
        public Rows Rows => this;
        /// <summary>
        /// OutsideLineStyle and row Alignment are only stored; the page drawing and the docx output
        /// show neither, unlike Word, which draws the borders and places the rows.
        /// </summary>
        public WdLineStyle OutsideLineStyle { get; set; }
        public WdRowAlignment Alignment { get; set; }
        internal readonly Dictionary<int, CellClass> cells = new Dictionary<int, CellClass>();

        /// <summary>The cell holding a position: the text up to its cell mark.</summary>
        internal Cell CellAt(int position)
        {
            var doc = ((RangeClass)Range).Doc;
            int number = doc.Glyphs.Skip(Range.Start).Take(position - Range.Start).Count(g => g.C == '\a');
            int mark = Enumerable.Range(position, doc.Glyphs.Count - position).First(i => doc.Glyphs[i].C == '\a');
            int begin = Range.Start;
            for (int i = position - 1; i >= Range.Start; i--) if (doc.Glyphs[i].C == '\a') { begin = i + 1; break; }
            if (!cells.TryGetValue(number, out CellClass cell)) cells[number] = cell = new CellClass();
            // The cell's range stops before its cell mark here, so its Text has no trailing '\a',
            // unlike Word, where a cell's range ends with the end-of-cell mark.
            cell.Range = new RangeClass(doc, begin, mark);
            return cell;
        }
    }

    public class CellClass : ComObject, Cell
    {
        public Range Range { get; internal set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public WdCellVerticalAlignment VerticalAlignment { get; set; }
        /// <summary>Selects the cell with its mark, as Word does.</summary>
        public void Select() => ((RangeClass)Range).Doc.Selection.SetRange(Range.Start, Range.End + 1);
    }
}
