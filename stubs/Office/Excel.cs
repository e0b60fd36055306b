// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel): the interfaces with
// the members the add-in calls, and classes that hold workbooks, sheets and cells in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlConstants { xlCenter = -4108, xlNone = -4142 }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlDirection { xlDown = -4121, xlToLeft = -4159, xlToRight = -4161, xlUp = -4162 }
    public enum XlCellType { xlCellTypeConstants = 2, xlCellTypeBlanks = 4, xlCellTypeLastCell = 11, xlCellTypeVisible = 12 }
    public enum XlLookAt { xlWhole = 1, xlPart = 2 }
    public enum XlSearchOrder { xlByRows = 1, xlByColumns = 2 }
    public enum XlDeleteShiftDirection { xlShiftToLeft = -4159, xlShiftUp = -4162 }
    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }
    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public enum XlSheetType { xlWorksheet = -4167 }
    public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVeryHidden = 2, xlSheetVisible = -1 }
    public enum XlPasteType { xlPasteAll = -4104, xlPasteValues = -4163, xlPasteFormats = -4122 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
    public enum XlFileFormat { xlCSV = 6, xlOpenXMLWorkbook = 51 }

    public interface Application
    {
        dynamic Selection { get; }
        dynamic ActiveSheet { get; }
        Range ActiveCell { get; }
        Workbook ActiveWorkbook { get; }
        Workbooks Workbooks { get; }
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        Indexed<Range> Range { get; }
        string Version { get; }
        bool DisplayAlerts { get; set; }
        bool ScreenUpdating { get; set; }
        int Hwnd { get; }
        dynamic InputBox(string Prompt, object Title = null, object Default = null, object Left = null, object Top = null, object HelpFile = null, object HelpContextID = null, object Type = null);
        dynamic GetOpenFilename(object FileFilter = null, object FilterIndex = null, object Title = null, object ButtonText = null, object MultiSelect = null);
        Range Rows { get; }
        Window ActiveWindow { get; }
        double InchesToPoints(double Inches);
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
    }

    public interface Window
    {
        dynamic Zoom { get; set; }
        XlWindowState WindowState { get; set; }
        double UsableWidth { get; }
        double UsableHeight { get; }
        int PointsToScreenPixelsX(int Points);
        int PointsToScreenPixelsY(int Points);
        dynamic RangeFromPoint(int x, int y);
    }

    /// <summary>The workbook window at the screen's top-left corner, 96 pixels to the inch.</summary>
    public class WindowClass : ComObject, Window
    {
        private readonly ApplicationClass app;
        internal WindowClass(ApplicationClass app) { this.app = app; }

        public dynamic Zoom { get; set; } = 100d;
        public XlWindowState WindowState { get; set; } = XlWindowState.xlMaximized;
        /// <summary>
        /// The usable width and height are fixed at 1000 by 600 points here. Excel reports the
        /// window's actual usable area, which changes with the window's size.
        /// </summary>
        public double UsableWidth => 1000;
        public double UsableHeight => 600;
        /// <summary>
        /// Points become pixels at a fixed 96 per inch, measured from the screen's top-left corner,
        /// and Zoom and the window's position are ignored. In Excel, PointsToScreenPixelsX and Y
        /// give screen coordinates that depend on both.
        /// </summary>
        public int PointsToScreenPixelsX(int Points) => Points * 96 / 72;
        public int PointsToScreenPixelsY(int Points) => Points * 96 / 72;

        /// <summary>The cell under a screen point, or null outside the sheet.</summary>
        public dynamic RangeFromPoint(int x, int y)
        {
            var sheet = (WorksheetClass)app.ActiveSheet;
            double px = x * 72.0 / 96, py = y * 72.0 / 96;
            // A point outside the window's usable area is over no cell, as in Excel.
            if (sheet == null || px < 0 || py < 0 || px > UsableWidth || py > UsableHeight) return null;
            int c = 1, r = 1;
            // Columns and rows are counted from A1 with no scrolling or zoom, as if the sheet's
            // top-left cell always sat at the window's corner. Excel takes the scroll position and
            // Zoom into account.
            for (double left = 0; left + sheet.ColumnPoints(c) <= px; left += sheet.ColumnPoints(c++)) { }
            for (double top = 0; top + sheet.RowPoints(r) <= py; top += sheet.RowPoints(r++)) { }
            return sheet.Cell(r, c);
        }
    }

    public interface Workbooks : IEnumerable
    {
        int Count { get; }
        Workbook Add(object Template = null);
        Workbook Open(string Filename);
    }

    public interface Workbook
    {
        string Name { get; }
        string FullName { get; }
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        dynamic ActiveSheet { get; }
        void Activate();
        void SaveAs(object Filename, object FileFormat = null);
        void Close(object SaveChanges = null);
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        dynamic this[object Index] { get; }
        dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
    }

    public interface Worksheet
    {
        string Name { get; set; }
        int Index { get; }
        Range Cells { get; }
        Range UsedRange { get; }
        Range Rows { get; }
        Range Columns { get; }
        Indexed<Range> Range { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        dynamic Parent { get; }
        XlSheetVisibility Visible { get; set; }
        PageSetup PageSetup { get; }
        dynamic Shapes { get; }
        void Activate();
        void Copy(object Before = null, object After = null);
        void Delete();
    }

    public interface PageSetup
    {
        string LeftHeader { get; set; }
        string CenterHeader { get; set; }
        string RightHeader { get; set; }
        string LeftFooter { get; set; }
        string CenterFooter { get; set; }
        string RightFooter { get; set; }
        double LeftMargin { get; set; }
        double RightMargin { get; set; }
        double TopMargin { get; set; }
        double BottomMargin { get; set; }
        double HeaderMargin { get; set; }
        double FooterMargin { get; set; }
        string PrintArea { get; set; }
        string PrintTitleRows { get; set; }
        string PrintTitleColumns { get; set; }
        int Orientation { get; set; }
        int PaperSize { get; set; }
        int Order { get; set; }
        dynamic FirstPageNumber { get; set; }
        bool BlackAndWhite { get; set; }
    }

    public class PageSetupClass : ComObject, PageSetup
    {
        public string LeftHeader { get; set; } = "";
        public string CenterHeader { get; set; } = "";
        public string RightHeader { get; set; } = "";
        public string LeftFooter { get; set; } = "";
        public string CenterFooter { get; set; } = "";
        public string RightFooter { get; set; } = "";
        public double LeftMargin { get; set; } = 50.4;
        public double RightMargin { get; set; } = 50.4;
        public double TopMargin { get; set; } = 54;
        public double BottomMargin { get; set; } = 54;
        public double HeaderMargin { get; set; } = 21.6;
        public double FooterMargin { get; set; } = 21.6;
        public string PrintArea { get; set; } = "";
        public string PrintTitleRows { get; set; } = "";
        public string PrintTitleColumns { get; set; } = "";
        public int Orientation { get; set; } = 1;
        public int PaperSize { get; set; } = 9;
        public int Order { get; set; } = 1;
        public dynamic FirstPageNumber { get; set; } = -4105;
        public bool BlackAndWhite { get; set; }
    }

    /// <summary>A picture placed on a sheet.</summary>
    public class Picture
    {
        public string Name;
        public byte[] Image;
        public double Left, Top, Width, Height;
    }

    public class ShapesClass : ComObject, IEnumerable
    {
        internal readonly List<Picture> Items = new List<Picture>();
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <summary>Places the picture file on the sheet; it is embedded, so the file may go afterwards.</summary>
        public Picture AddPicture(string Filename, object LinkToFile, object SaveWithDocument, double Left, double Top, double Width = -1, double Height = -1)
        {
            // LinkToFile and SaveWithDocument are ignored and the file is always embedded. A Width
            // or Height of -1 is stored as -1 here, whereas Excel reads -1 as the picture's own
            // size.
            var picture = new Picture { Name = "图片 " + (Items.Count + 1), Image = File.ReadAllBytes(Filename), Left = Left, Top = Top, Width = Width, Height = Height };
            Items.Add(picture);
            return picture;
        }
    }

    public interface Range : IEnumerable
    {
        dynamic Value { get; set; }
        dynamic Value2 { get; set; }
        dynamic Text { get; }
        dynamic NumberFormat { get; set; }
        dynamic NumberFormatLocal { get; set; }
        dynamic ColumnWidth { get; set; }
        dynamic RowHeight { get; set; }
        dynamic Left { get; }
        dynamic Top { get; }
        dynamic Width { get; }
        dynamic Height { get; }
        Indexed<Range> End { get; }
        Interior Interior { get; }
        dynamic HorizontalAlignment { get; set; }
        Range EntireRow { get; }
        Range EntireColumn { get; }
        dynamic Delete(object Shift = null);
        dynamic Insert(object Shift = null, object CopyOrigin = null);
        dynamic Copy(object Destination = null);
        dynamic AutoFit();
        bool Replace(object What, object Replacement, object LookAt = null, object SearchOrder = null, object MatchCase = null, object MatchByte = null, object SearchFormat = null, object ReplaceFormat = null);
        Range SpecialCells(XlCellType Type, object Value = null);
        Range MergeArea { get; }
        dynamic MergeCells { get; set; }
        dynamic Merge(object Across = null);
        Indexed<Range> Offset { get; }
        dynamic Hidden { get; set; }
        dynamic PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone, object SkipBlanks = null, object Transpose = null);
        int Row { get; }
        int Column { get; }
        int Count { get; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        dynamic Address { get; }
        string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null);
        dynamic get_Value(object RangeValueDataType = null);
        void set_Value(object RangeValueDataType, object value);
        Worksheet Worksheet { get; }
        dynamic Parent { get; }
        Range this[object RowIndex, object ColumnIndex = null] { get; set; }
        dynamic Select();
        dynamic Activate();
    }

    public interface Interior
    {
        dynamic Color { get; set; }
        dynamic ColorIndex { get; set; }
        dynamic Pattern { get; set; }
        dynamic PatternColorIndex { get; set; }
    }

    /// <summary>Excel itself: its workbooks, the active sheet and the selection.</summary>
    public class ApplicationClass : ComObject, Application
    {
        private dynamic selection;
        public WorkbooksClass Workbooks { get; }
        Workbooks Application.Workbooks => Workbooks;
        public WorkbookClass ActiveWorkbook { get; internal set; }
        Workbook Application.ActiveWorkbook => ActiveWorkbook;
        /// <summary>
        /// Version is always "16.0" here and Hwnd is always 0, while Excel reports its own version
        /// and its main window handle.
        /// </summary>
        public string Version => "16.0";
        public bool DisplayAlerts { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public int Hwnd => 0;
        /// <summary>The cells last copied without a destination, by offset from the copied range's corner.</summary>
        internal Dictionary<(int, int), Cell> Clipboard;
        internal (int rows, int columns, bool entireRows) ClipboardShape;
        internal List<int> ClipboardHiddenRows = new List<int>();
        public RangeClass Rows => ((WorksheetClass)ActiveSheet).Rows;
        public WindowClass ActiveWindow { get; }
        Window Application.ActiveWindow => ActiveWindow;
        public double InchesToPoints(double Inches) => Inches * 72;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;

        internal void Activated(WorkbookClass book) => WorkbookActivate?.Invoke(book);

        /// <summary>Whether a WorkbookBeforeClose handler let the workbook close.</summary>
        internal bool Closing(WorkbookClass book)
        {
            bool cancel = false;
            WorkbookBeforeClose?.Invoke(book, ref cancel);
            return !cancel;
        }
        Range Application.Rows => Rows;
        /// <summary>Where InputBox reads its answers; standard input by default.</summary>
        public TextReader Input { get; set; } = Console.In;

        public ApplicationClass()
        {
            Workbooks = new WorkbooksClass(this);
            ActiveWindow = new WindowClass(this);
        }

        public dynamic ActiveSheet => ActiveWorkbook?.ActiveSheet;
        public SheetsClass Sheets => ActiveWorkbook?.Sheets;
        Sheets Application.Sheets => Sheets;
        public SheetsClass Worksheets => Sheets;
        Sheets Application.Worksheets => Sheets;

        public dynamic Selection
        {
            get => selection ?? (ActiveSheet == null ? null : ((WorksheetClass)ActiveSheet).Cell(1, 1));
            set => selection = value;
        }

        public RangeClass ActiveCell => Selection is RangeClass r ? r.Worksheet.Cell(r.Row, r.Column) : null;
        Range Application.ActiveCell => ActiveCell;

        public Indexed<Range> Range => new Indexed<Range>((a, b) => ((WorksheetClass)ActiveSheet).get_Range(a, b));

        /// <summary>
        /// Shows the prompt and reads the answer from <see cref="Input"/>: an empty line or the end
        /// of input cancels and gives false; Type 8 wants a cell reference, Type 1 a number.
        /// </summary>
        public dynamic InputBox(string Prompt, object Title = null, object Default = null, object Left = null, object Top = null, object HelpFile = null, object HelpContextID = null, object Type = null)
        {
            // Type is read as one value. Excel treats it as a sum of flags (1 + 2 accepts a number
            // or text). Here any value other than 1, 4 or 8, including such sums and 0, 16 or 64,
            // returns the answer as plain text.
            int type = Absent(Type) ? 2 : Convert.ToInt32(Type);
            while (true)
            {
                Console.WriteLine("[InputBox] " + (Absent(Title) ? "" : Title + ": ") + Prompt);
                string answer = Input.ReadLine()?.Trim();
                if (string.IsNullOrEmpty(answer)) return false;
                try
                {
                    switch (type)
                    {
                        case 8: return ResolveRange(answer);
                        case 1: return double.Parse(answer, CultureInfo.InvariantCulture);
                        case 4: return bool.Parse(answer);
                        default: return answer;
                    }
                }
                catch (FormatException)
                {
                    Console.WriteLine("[InputBox] 无效的输入: " + answer);
                }
            }
        }

        /// <summary>The file picker: reads a path from <see cref="Input"/>; an empty line cancels and gives false.</summary>
        public dynamic GetOpenFilename(object FileFilter = null, object FilterIndex = null, object Title = null, object ButtonText = null, object MultiSelect = null)
        {
            // MultiSelect is ignored, so one path string comes back where Excel would return an
            // array of paths. FileFilter is only printed, not enforced on the answer.
            Console.WriteLine("[GetOpenFilename] " + (Absent(Title) ? "" : Title + " ") + (Absent(FileFilter) ? "" : FileFilter));
            string answer = Input.ReadLine()?.Trim();
            return string.IsNullOrEmpty(answer) ? (object)false : answer;
        }

        /// <summary>A reference such as <c>B2:C4</c> on the active sheet or <c>Sheet2!B2</c>.</summary>
        public RangeClass ResolveRange(string reference)
        {
            int bang = reference.LastIndexOf('!');
            WorksheetClass sheet = bang < 0 ? (WorksheetClass)ActiveSheet : ActiveWorkbook.Sheets.Find(reference.Substring(0, bang).Trim('\''))
                ?? throw new FormatException(reference);
            return sheet.get_Range(bang < 0 ? reference : reference.Substring(bang + 1));
        }
    }

    public class WorkbooksClass : ComObject, Workbooks
    {
        private readonly ApplicationClass app;
        private readonly List<WorkbookClass> books = new List<WorkbookClass>();

        internal WorkbooksClass(ApplicationClass app) { this.app = app; }

        public int Count => books.Count;
        public WorkbookClass this[object Index] => Index is string name ? books.First(b => b.Name == name) : books[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => books.GetEnumerator();

        internal void Remove(WorkbookClass book)
        {
            books.Remove(book);
            if (app.ActiveWorkbook == book) { app.ActiveWorkbook = null; books.LastOrDefault()?.Activate(); }
        }

        public WorkbookClass Add(object Template = null)
        {
            // The Template argument is ignored and the new book always gets one worksheet, whereas
            // Excel builds the book from a given template or sheet type.
            var book = new WorkbookClass(app, "工作簿" + (books.Count + 1));
            book.Sheets.Add();
            books.Add(book);
            book.Activate();
            return book;
        }
        Workbook Workbooks.Add(object Template) => Add(Template);

        /// <summary>Opens a .csv file as a workbook of one sheet, as Excel does.</summary>
        public WorkbookClass Open(string Filename)
        {
            // Whatever its extension, the file is read as UTF-8 comma-separated text, while Excel
            // opens many formats, xlsx among them.
            var book = new WorkbookClass(app, System.IO.Path.GetFileName(Filename)) { FullName = System.IO.Path.GetFullPath(Filename) };
            WorksheetClass sheet = book.Sheets.Add();
            sheet.Name = System.IO.Path.GetFileNameWithoutExtension(Filename);
            string[] lines = File.ReadAllLines(Filename, Encoding.UTF8);
            for (int r = 0; r < lines.Length; r++)
            {
                List<(string text, bool quoted)> fields = SplitCsv(lines[r]);
                for (int c = 0; c < fields.Count; c++)
                {
                    if (fields[c].text.Length == 0) continue;
                    // Unquoted numbers become numbers; a quoted field stays text.
                    string text = fields[c].text;
                    sheet.CellState(r + 1, c + 1, true).Value = fields[c].quoted ? text
                        : double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d
                        : DateTime.TryParseExact(text, new[] { "yyyy-M-d", "yyyy/M/d" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t) ? (object)t : text;
                }
            }
            books.Add(book);
            book.Activate();
            return book;
        }
        Workbook Workbooks.Open(string Filename) => Open(Filename);

        private static List<(string, bool)> SplitCsv(string line)
        {
            var fields = new List<(string, bool)>();
            var field = new StringBuilder();
            bool quoted = false, inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (inQuotes)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') inQuotes = false;
                    else field.Append(ch);
                }
                else if (ch == '"') { inQuotes = quoted = true; }
                else if (ch == ',') { fields.Add((field.ToString(), quoted)); field.Clear(); quoted = false; }
                else field.Append(ch);
            }
            fields.Add((field.ToString(), quoted));
            return fields;
        }
    }

    public class WorkbookClass : ComObject, Workbook
    {
        internal WorkbookClass(ApplicationClass app, string name)
        {
            Application = app;
            Name = name;
            FullName = name;
            Sheets = new SheetsClass(this);
        }

        public ApplicationClass Application { get; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public SheetsClass Sheets { get; }
        Sheets Workbook.Sheets => Sheets;
        public SheetsClass Worksheets => Sheets;
        Sheets Workbook.Worksheets => Sheets;
        public WorksheetClass ActiveSheet { get; internal set; }
        dynamic Workbook.ActiveSheet => ActiveSheet;

        /// <summary>Makes this the active workbook; WorkbookActivate fires when it was not.</summary>
        public void Activate()
        {
            if (Application.ActiveWorkbook != this)
            {
                Application.ActiveWorkbook = this;
                Application.Activated(this);
            }
            if (ActiveSheet != null) Application.Selection = ActiveSheet.Cell(1, 1);
        }

        public string Path => System.IO.Path.GetDirectoryName(FullName) ?? "";

        /// <summary>Saves every sheet's cell values to the file as CSV, each sheet after a line "[name]" (a stand-in's own format).</summary>
        public void SaveAs(object Filename, object FileFormat = null)
        {
            var text = new StringBuilder();
            foreach (WorksheetClass sheet in Sheets.Items)
            {
                text.Append('[').Append(sheet.Name).AppendLine("]");
                RangeClass used = sheet.UsedRange;
                for (int r = 1; r <= used.LastRow; r++)
                    text.AppendLine(string.Join(",", Enumerable.Range(1, used.LastColumn).Select(c => RangeClass.CsvField(sheet.CellState(r, c, false)))));
            }
            File.WriteAllText(Filename.ToString(), text.ToString(), new UTF8Encoding(false));
            FullName = System.IO.Path.GetFullPath(Filename.ToString());
            Name = System.IO.Path.GetFileName(FullName);
        }

        public void Close(object SaveChanges = null)
        {
            // SaveChanges is ignored and nothing is saved or asked for. In Excel, true saves the
            // book first, and an absent value prompts about unsaved changes while DisplayAlerts is
            // on.
            if (Application.Closing(this)) Application.Workbooks.Remove(this);
        }
        /// <summary>Every sheet as rows of cell texts; text that reads as a number starts with '.</summary>
        public override string ToString() => string.Join(Environment.NewLine, Sheets.Items.Select(s => s.ToString()));
    }

    public class SheetsClass : ComObject, Sheets
    {
        private readonly WorkbookClass book;
        internal readonly List<WorksheetClass> Items = new List<WorksheetClass>();

        internal SheetsClass(WorkbookClass book) { this.book = book; }

        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public dynamic this[object Index] => Index is string name
            ? Find(name) ?? throw new ArgumentException("没有名为 " + name + " 的工作表")
            : Items[Convert.ToInt32(Index) - 1];
        internal WorksheetClass Find(string name) => Items.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>A new sheet before <paramref name="Before"/>, after <paramref name="After"/>, or before the active one; it becomes active.</summary>
        public WorksheetClass Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Count and Type are ignored, so exactly one worksheet is added, while Excel adds
            // Count sheets of the given type.
            int n = 1;
            while (Find("Sheet" + n) != null) n++;
            var sheet = new WorksheetClass(book, "Sheet" + n);
            int at = !Absent(Before) ? Items.IndexOf((WorksheetClass)Before)
                : !Absent(After) ? Items.IndexOf((WorksheetClass)After) + 1
                : book.ActiveSheet == null ? Items.Count : Items.IndexOf(book.ActiveSheet);
            Items.Insert(at, sheet);
            sheet.Activate();
            return sheet;
        }
        dynamic Sheets.Add(object Before, object After, object Count, object Type) => Add(Before, After, Count, Type);
    }

    /// <summary>One cell's state.</summary>
    public class Cell
    {
        public object Value;
        public string NumberFormat = "General";
        /// <summary>Fill colour as an OLE colour (0xBBGGRR), null for no fill.</summary>
        public int? Color;
        public int Pattern;
        public object HorizontalAlignment;
        public Cell Clone() => (Cell)MemberwiseClone();
    }

    public class WorksheetClass : ComObject, Worksheet
    {
        internal readonly List<(int r1, int c1, int r2, int c2)> Merges = new List<(int, int, int, int)>();
        internal readonly HashSet<int> HiddenRows = new HashSet<int>(), HiddenColumns = new HashSet<int>();
        public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
        public PageSetupClass PageSetup { get; private set; } = new PageSetupClass();
        PageSetup Worksheet.PageSetup => PageSetup;
        public ShapesClass Shapes { get; private set; } = new ShapesClass();
        dynamic Worksheet.Shapes => Shapes;

        /// <summary>A copy of this sheet (cells, merges, hidden rows and columns, page setup) placed before or after a sheet, possibly in another workbook.</summary>
        public void Copy(object Before = null, object After = null)
        {
            // With neither Before nor After, the copy goes to the end of this workbook, whereas
            // Excel puts it into a new workbook.
            var anchor = (WorksheetClass)(Absent(Before) ? After : Before);
            WorkbookClass book = anchor?.Workbook ?? Workbook;
            // The copy shares this sheet's PageSetup and Shapes objects, so later changes to
            // either sheet's page setup or pictures show on both. Row heights are not carried
            // over, and a clash always gives the name " (2)". In Excel the copy gets its own page
            // setup, pictures and row heights, and repeated copies count up to " (3)" and beyond.
            var copy = new WorksheetClass(book, book.Sheets.Find(Name) == null ? Name : Name + " (2)") { PageSetup = PageSetup, Shapes = Shapes, Visible = Visible };
            foreach (var kv in Store) copy.Store[kv.Key] = kv.Value.Clone();
            copy.Merges.AddRange(Merges);
            copy.HiddenRows.UnionWith(HiddenRows);
            copy.HiddenColumns.UnionWith(HiddenColumns);
            foreach (var kv in ColumnWidths) copy.ColumnWidths[kv.Key] = kv.Value;
            int at = anchor == null ? book.Sheets.Items.Count : book.Sheets.Items.IndexOf(anchor) + (Absent(Before) ? 1 : 0);
            book.Sheets.Items.Insert(at, copy);
            copy.Activate();
        }

        public void Delete()
        {
            // The sheet is removed with no check or prompt, even when it is the last visible one.
            // Excel asks for confirmation while DisplayAlerts is on and refuses to delete the last
            // visible sheet.
            Workbook.Sheets.Items.Remove(this);
            if (Workbook.ActiveSheet == this) Workbook.Sheets.Items.FirstOrDefault()?.Activate();
        }

        public const int MaxRows = 1048576, MaxColumns = 16384;
        internal readonly Dictionary<(int, int), Cell> Store = new Dictionary<(int, int), Cell>();
        internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal readonly Dictionary<int, double> RowHeights = new Dictionary<int, double>();
        internal double ColumnPoints(int column) => (ColumnWidths.TryGetValue(column, out double w) ? w : 8.43) * 48 / 8.43;
        internal double RowPoints(int row) => RowHeights.TryGetValue(row, out double h) ? h : 15;

        internal WorksheetClass(WorkbookClass book, string name)
        {
            Workbook = book;
            Name = name;
        }

        public WorkbookClass Workbook { get; }
        public dynamic Parent => Workbook;
        public string Name { get; set; }
        public int Index => Workbook.Sheets.Items.IndexOf(this) + 1;

        internal Cell CellState(int row, int column, bool create)
        {
            if (row < 1 || column < 1 || row > MaxRows || column > MaxColumns)
                throw new ArgumentException("单元格超出工作表范围");
            if (!Store.TryGetValue((row, column), out Cell cell) && create)
                Store[(row, column)] = cell = new Cell();
            return cell;
        }

        public RangeClass Cell(int row, int column) => new RangeClass(this, row, column, row, column);

        /// <summary>
        /// Inserts (count &gt; 0) or deletes (count &lt; 0) rows or columns at <paramref name="at"/>,
        /// moving the cells beyond; only cells between lo and hi across the other way take part.
        /// </summary>
        internal void Shift(bool rows, int at, int count, int lo, int hi)
        {
            var kept = new Dictionary<(int, int), Cell>();
            foreach (var kv in Store)
            {
                int pos = rows ? kv.Key.Item1 : kv.Key.Item2, across = rows ? kv.Key.Item2 : kv.Key.Item1;
                if (across < lo || across > hi || pos < at) { kept[kv.Key] = kv.Value; continue; }
                if (count < 0 && pos < at - count) continue;
                int moved = pos + count;
                if (moved <= (rows ? MaxRows : MaxColumns)) kept[rows ? (moved, across) : (across, moved)] = kv.Value;
            }
            Store.Clear();
            foreach (var kv in kept) Store[kv.Key] = kv.Value;
            Dictionary<int, double> sizes = rows ? RowHeights : ColumnWidths;
            if (lo == 1 && hi == (rows ? MaxColumns : MaxRows))
            {
                HashSet<int> hidden = rows ? HiddenRows : HiddenColumns;
                var moved = hidden.Where(i => i < at || count > 0 || i >= at - count).Select(i => i < at ? i : i + count).ToList();
                hidden.Clear();
                hidden.UnionWith(moved);
                var old = sizes.ToList();
                sizes.Clear();
                foreach (var kv in old)
                    if (kv.Key < at) sizes[kv.Key] = kv.Value;
                    else if (count > 0 || kv.Key >= at - count) sizes[kv.Key + count] = kv.Value;
            }
        }
        public RangeClass Cells => new RangeClass(this, 1, 1, MaxRows, MaxColumns);
        Range Worksheet.Cells => Cells;

        public RangeClass UsedRange
        {
            get
            {
                // Only a value, a number format other than General or a fill marks a cell as used.
                // A cell with just an alignment or pattern is not counted here, though Excel
                // counts formatted cells in its used range.
                var used = Store.Where(kv => kv.Value.Value != null || kv.Value.NumberFormat != "General" || kv.Value.Color != null).Select(kv => kv.Key).ToList();
                if (used.Count == 0) return Cell(1, 1);
                return new RangeClass(this, used.Min(k => k.Item1), used.Min(k => k.Item2), used.Max(k => k.Item1), used.Max(k => k.Item2));
            }
        }
        Range Worksheet.UsedRange => UsedRange;

        public RangeClass Rows => new RangeClass(this, 1, 1, MaxRows, MaxColumns, RangeClass.Mode.Rows);
        Range Worksheet.Rows => Rows;
        public RangeClass Columns => new RangeClass(this, 1, 1, MaxRows, MaxColumns, RangeClass.Mode.Columns);
        Range Worksheet.Columns => Columns;

        public Indexed<Range> Range => new Indexed<Range>((a, b) => get_Range(a, b));

        /// <summary>A range from an address (<c>A1</c>, <c>$A$1:B3</c>, <c>A:A</c>, <c>1:3</c>) or from two corner cells.</summary>
        public RangeClass get_Range(object Cell1, object Cell2 = null)
        {
            RangeClass first = Cell1 as RangeClass ?? Parse(Cell1.ToString());
            if (Absent(Cell2)) return first;
            RangeClass second = Cell2 as RangeClass ?? Parse(Cell2.ToString());
            return new RangeClass(this, Math.Min(first.Row, second.Row), Math.Min(first.Column, second.Column),
                Math.Max(first.LastRow, second.LastRow), Math.Max(first.LastColumn, second.LastColumn));
        }
        Range Worksheet.get_Range(object Cell1, object Cell2) => get_Range(Cell1, Cell2);

        private RangeClass Parse(string address)
        {
            string[] parts = address.Replace("$", "").Trim().ToUpperInvariant().Split(':');
            // Only one rectangular area in A1 style is understood. Comma-separated unions, defined
            // names and R1C1 references are not read as Excel reads them.
            if (parts.Length > 2 || parts.Any(p => p.Length == 0)) throw new FormatException("无效的地址: " + address);
            var corners = parts.Select(ParseCell).ToList();
            var a = corners[0];
            var b = corners[corners.Count - 1];
            int r1 = a.row ?? 1, c1 = a.col ?? 1, r2 = b.row ?? MaxRows, c2 = b.col ?? MaxColumns;
            if ((a.row == null) != (b.row == null) || (a.col == null) != (b.col == null)) throw new FormatException("无效的地址: " + address);
            if (a.row == null) { r1 = 1; r2 = MaxRows; }
            if (a.col == null) { c1 = 1; c2 = MaxColumns; }
            return new RangeClass(this, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2));
        }

        private static (int? row, int? col) ParseCell(string text)
        {
            int i = 0, col = 0;
            while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z') col = col * 26 + text[i++] - 'A' + 1;
            string digits = text.Substring(i);
            if ((i == 0 && digits.Length == 0) || (digits.Length > 0 && !digits.All(char.IsDigit))) throw new FormatException("无效的地址: " + text);
            int? row = digits.Length == 0 ? (int?)null : int.Parse(digits);
            if (row < 1 || row > MaxRows || col > MaxColumns) throw new FormatException("无效的地址: " + text);
            return (row, i == 0 ? (int?)null : col);
        }

        public void Activate()
        {
            Workbook.ActiveSheet = this;
            Workbook.Activate();
            // Activating always selects A1 here, whereas Excel restores the sheet's last
            // selection.
            Workbook.Application.Selection = Cell(1, 1);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[" + Name + "]");
            foreach (Picture p in Shapes.Items) sb.AppendLine().Append($"({p.Name} {p.Image.Length} 字节, 位置 {p.Left:0.#},{p.Top:0.#} 大小 {p.Width:0.#}x{p.Height:0.#})");
            if (Store.Count == 0) return sb.ToString();
            RangeClass used = UsedRange;
            for (int r = used.Row; r <= used.LastRow; r++)
            {
                sb.AppendLine().Append(r).Append(':');
                for (int c = used.Column; c <= used.LastColumn; c++)
                {
                    Cell cell = CellState(r, c, false);
                    string text = cell == null ? "" : RangeClass.Format(cell);
                    if (cell?.Color != null) text += "{#" + (cell.Color.Value & 0xFF).ToString("X2") + (cell.Color.Value >> 8 & 0xFF).ToString("X2") + (cell.Color.Value >> 16 & 0xFF).ToString("X2") + "}";
                    if (cell?.Value is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) text = "'" + text;
                    sb.Append('\t').Append(text);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>A rectangle of cells on a sheet; seen as its cells, its rows or its columns.</summary>
    public class RangeClass : ComObject, Range
    {
        public enum Mode { Cells, Rows, Columns }
        private readonly Mode mode;

        internal RangeClass(WorksheetClass sheet, int row, int column, int lastRow, int lastColumn, Mode mode = Mode.Cells)
        {
            Worksheet = sheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
            this.mode = mode;
        }

        private RangeClass As(Mode m) => new RangeClass(Worksheet, Row, Column, LastRow, LastColumn, m);

        public WorksheetClass Worksheet { get; }
        Worksheet Range.Worksheet => Worksheet;
        public dynamic Parent => Worksheet;
        public int Row { get; }
        public int Column { get; }
        public int LastRow { get; }
        public int LastColumn { get; }
        public int RowCount => LastRow - Row + 1;
        public int ColumnCount => LastColumn - Column + 1;
        public int Count => mode == Mode.Rows ? RowCount : mode == Mode.Columns ? ColumnCount : (int)Math.Min(int.MaxValue, (long)RowCount * ColumnCount);

        public IEnumerator GetEnumerator()
        {
            if (mode != Mode.Cells)
            {
                for (int i = 1; i <= Count; i++) yield return this[i];
                yield break;
            }
            for (int r = Row; r <= LastRow; r++)
                for (int c = Column; c <= LastColumn; c++)
                    yield return Worksheet.Cell(r, c);
        }

        private IEnumerable<Cell> States(bool create)
        {
            if (!create)
                return Worksheet.Store.Where(kv => Contains(kv.Key.Item1, kv.Key.Item2)).Select(kv => kv.Value).ToList();
            var cells = new List<Cell>();
            for (int r = Row; r <= LastRow; r++)
                for (int c = Column; c <= LastColumn; c++)
                    cells.Add(Worksheet.CellState(r, c, true));
            return cells;
        }

        private bool Contains(int r, int c) => r >= Row && r <= LastRow && c >= Column && c <= LastColumn;

        private bool IsEntireRows => Column == 1 && LastColumn == WorksheetClass.MaxColumns;
        private bool IsEntireColumns => Row == 1 && LastRow == WorksheetClass.MaxRows;

        private Cell First => Worksheet.CellState(Row, Column, false);

        /// <summary>One cell's value; a larger range gives a 1-based two-dimensional array, and takes one.</summary>
        public dynamic Value
        {
            get
            {
                if (Count == 1) return First?.Value;
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { RowCount, ColumnCount }, new[] { 1, 1 });
                for (int r = Row; r <= LastRow; r++)
                    for (int c = Column; c <= LastColumn; c++)
                        values[r - Row + 1, c - Column + 1] = Worksheet.CellState(r, c, false)?.Value;
                return values;
            }
            set
            {
                // A two-dimensional array smaller than the range leaves the extra cells empty
                // here, where Excel fills them with #N/A. A one-dimensional array falls through to
                // ToString text in every cell, whereas Excel spreads it across a row.
                if (value is Array array && array.Rank == 2)
                {
                    int lr = array.GetLowerBound(0), lc = array.GetLowerBound(1);
                    for (int r = 0; r < RowCount; r++)
                        for (int c = 0; c < ColumnCount; c++)
                        {
                            Cell cell = Worksheet.CellState(Row + r, Column + c, true);
                            cell.Value = r < array.GetLength(0) && c < array.GetLength(1) ? Coerce(Normalize(array.GetValue(lr + r, lc + c)), cell) : null;
                        }
                    return;
                }
                object v = Normalize(value);
                foreach (Cell cell in States(v != null)) cell.Value = Coerce(v, cell);
            }
        }

        /// <summary>As typed into a cell: text that reads as a number becomes one, unless the cell is formatted as text.</summary>
        private static object Coerce(object value, Cell cell) =>
            value is string s && cell.NumberFormat != "@" && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : value;

        /// <summary>
        /// Value2 is the same as Value here, so dates come back as DateTime. Excel's Value2 gives
        /// dates and currency as plain doubles.
        /// </summary>
        public dynamic Value2 { get => Value; set => Value = value; }
        public dynamic get_Value(object RangeValueDataType = null) => Value;
        public void set_Value(object RangeValueDataType, object value) => Value = value;

        /// <summary>Excel keeps numbers as doubles; empty text clears the cell.</summary>
        private static object Normalize(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s.Length == 0 ? null : s;
                case bool b: return b;
                case DateTime d: return d;
                case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal: return n.ToDouble(CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        /// <summary>The shown text of the first cell.</summary>
        public dynamic Text => First == null ? "" : Format(First);

        internal static string Format(Cell cell)
        {
            // Dates always show as yyyy/M/d, and only the first section of a number format is
            // used, with colours and conditions stripped and no negative or zero sections. Excel
            // applies the cell's full format.
            if (!(cell.Value is double d)) return cell.Value is DateTime t ? t.ToString("yyyy/M/d") : Convert.ToString(cell.Value, CultureInfo.InvariantCulture) ?? "";
            string format = cell.NumberFormat;
            if (format == "General" || format == "@") return d.ToString(CultureInfo.InvariantCulture);
            string section = format.Split(';')[0];
            section = System.Text.RegularExpressions.Regex.Replace(section, @"\[[^\]]*\]", "");
            section = System.Text.RegularExpressions.Regex.Replace(section, "_.", " ");
            return d.ToString(section, CultureInfo.InvariantCulture);
        }

        public dynamic NumberFormat
        {
            get => First?.NumberFormat ?? "General";
            set { foreach (Cell cell in States(true)) cell.NumberFormat = (string)value; }
        }

        /// <summary>
        /// NumberFormatLocal is not translated to local format codes here, unlike in Excel.
        /// </summary>
        public dynamic NumberFormatLocal { get => NumberFormat; set => NumberFormat = value; }

        public dynamic ColumnWidth
        {
            // For several columns of differing widths this gives the first column's width, where
            // Excel returns null.
            get => Worksheet.ColumnWidths.TryGetValue(Column, out double w) ? w : 8.43;
            set { for (int c = Column; c <= LastColumn; c++) Worksheet.ColumnWidths[c] = Convert.ToDouble(value); }
        }

        /// <summary>Cells[i] counts across then down; Cells[r, c] is relative to the top-left cell.</summary>
        public Range this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                if (Absent(ColumnIndex))
                {
                    if (RowIndex is string address) return Worksheet.get_Range(address);
                    int i = Convert.ToInt32(RowIndex) - 1;
                    if (mode == Mode.Rows) return new RangeClass(Worksheet, Row + i, Column, Row + i, LastColumn);
                    if (mode == Mode.Columns) return new RangeClass(Worksheet, Row, Column + i, LastRow, Column + i);
                    return Worksheet.Cell(Row + i / ColumnCount, Column + i % ColumnCount);
                }
                int column = ColumnIndex is string letters ? letters.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1) : Convert.ToInt32(ColumnIndex);
                int r = Row + Convert.ToInt32(RowIndex) - 1, c = Column + column - 1;
                Worksheet.CellState(r, c, false);
                return Worksheet.Cell(r, c);
            }
            set => this[RowIndex, ColumnIndex].Value = value;
        }

        public RangeClass Cells => As(Mode.Cells);
        Range Range.Cells => Cells;
        public RangeClass Rows => As(Mode.Rows);
        Range Range.Rows => Rows;
        public RangeClass Columns => As(Mode.Columns);
        Range Range.Columns => Columns;

        public dynamic RowHeight
        {
            // This gives the first row's height even when the rows differ, where Excel returns
            // null for mixed heights.
            get => Worksheet.RowPoints(Row);
            set { for (int r = Row; r <= LastRow; r++) Worksheet.RowHeights[r] = Convert.ToDouble(value); }
        }

        public dynamic Left => Enumerable.Range(1, Column - 1).Sum(Worksheet.ColumnPoints);
        public dynamic Top => Enumerable.Range(1, Row - 1).Sum(Worksheet.RowPoints);
        public dynamic Width => Enumerable.Range(Column, ColumnCount).Sum(Worksheet.ColumnPoints);
        public dynamic Height => Enumerable.Range(Row, RowCount).Sum(Worksheet.RowPoints);

        public InteriorClass Interior => new InteriorClass(this);
        Interior Range.Interior => Interior;
        internal IEnumerable<Cell> CellStates(bool create) => States(create);

        public dynamic HorizontalAlignment
        {
            get => First?.HorizontalAlignment;
            set { foreach (Cell cell in States(true)) cell.HorizontalAlignment = value; }
        }

        public RangeClass EntireRow => new RangeClass(Worksheet, Row, 1, LastRow, WorksheetClass.MaxColumns, Mode.Rows);
        Range Range.EntireRow => EntireRow;
        public RangeClass EntireColumn => new RangeClass(Worksheet, 1, Column, WorksheetClass.MaxRows, LastColumn, Mode.Columns);
        Range Range.EntireColumn => EntireColumn;

        /// <summary>Deletes the cells; those below move up, or those to the right move left.</summary>
        public dynamic Delete(object Shift = null)
        {
            bool up = IsEntireRows || (!IsEntireColumns && (Absent(Shift) ? RowCount <= ColumnCount : Convert.ToInt32(Shift) == (int)XlDeleteShiftDirection.xlShiftUp));
            if (up) Worksheet.Shift(true, Row, -RowCount, Column, LastColumn);
            else Worksheet.Shift(false, Column, -ColumnCount, Row, LastRow);
            return true;
        }

        /// <summary>Inserts blank cells here, or the copied cells when something was copied; the cells here move down or right.</summary>
        public dynamic Insert(object Shift = null, object CopyOrigin = null)
        {
            ApplicationClass app = Worksheet.Workbook.Application;
            var clip = app.Clipboard;
            bool down = IsEntireRows || (!IsEntireColumns && (Absent(Shift) ? RowCount <= ColumnCount : Convert.ToInt32(Shift) == (int)XlInsertShiftDirection.xlShiftDown));
            int rows = clip != null ? app.ClipboardShape.rows : RowCount, columns = clip != null ? app.ClipboardShape.columns : ColumnCount;
            if (down) Worksheet.Shift(true, Row, rows, Column, clip != null && app.ClipboardShape.entireRows ? WorksheetClass.MaxColumns : LastColumn);
            else Worksheet.Shift(false, Column, columns, Row, LastRow);
            if (clip != null)
            {
                Paste(clip, Row, app.ClipboardShape.entireRows ? 1 : Column);
                app.Clipboard = null;
            }
            return true;
        }

        /// <summary>Copies the cells to Destination, or keeps them for a later Insert.</summary>
        public dynamic Copy(object Destination = null)
        {
            var cells = Worksheet.Store.Where(kv => Contains(kv.Key.Item1, kv.Key.Item2))
                .ToDictionary(kv => (kv.Key.Item1 - Row, kv.Key.Item2 - Column), kv => kv.Value.Clone());
            if (Destination is RangeClass target)
            {
                target.Paste(cells, target.Row, target.Column);
                return true;
            }
            ApplicationClass app = Worksheet.Workbook.Application;
            app.Clipboard = cells;
            app.ClipboardShape = (RowCount, ColumnCount, IsEntireRows);
            app.ClipboardHiddenRows = IsEntireRows ? Worksheet.HiddenRows.Where(r => r >= Row && r <= LastRow).Select(r => r - Row).ToList() : new List<int>();
            return true;
        }

        private void Paste(Dictionary<(int, int), Cell> cells, int row, int column)
        {
            foreach (var kv in cells) Worksheet.Store[(row + kv.Key.Item1, column + kv.Key.Item2)] = kv.Value.Clone();
        }

        /// <summary>Fits each column's width to its longest shown text (a CJK character counts as two).</summary>
        public dynamic AutoFit()
        {
            for (int c = Column; c <= LastColumn; c++)
            {
                var texts = Worksheet.Store.Where(kv => kv.Key.Item2 == c && kv.Value.Value != null).Select(kv => Format(kv.Value)).ToList();
                // Widths come from character counts, not font metrics, and the range's mode is
                // ignored. So Rows.AutoFit sets column widths here, whereas in Excel it fits row
                // heights.
                if (texts.Count > 0) Worksheet.ColumnWidths[c] = texts.Max(t => t.Sum(ch => ch > 0x2E80 ? 2 : 1)) + 1;
            }
            return true;
        }

        /// <summary>Replaces What by Replacement in the shown text of each cell; the result is typed in again.</summary>
        public bool Replace(object What, object Replacement, object LookAt = null, object SearchOrder = null, object MatchCase = null, object MatchByte = null, object SearchFormat = null, object ReplaceFormat = null)
        {
            string what = What?.ToString(), with = Replacement?.ToString() ?? "";
            if (string.IsNullOrEmpty(what)) return false;
            // An absent LookAt or MatchCase means part matching without case on every call,
            // whereas Excel reuses the settings of the previous search. MatchByte, SearchFormat
            // and ReplaceFormat are ignored.
            bool whole = !Absent(LookAt) && Convert.ToInt32(LookAt) == (int)XlLookAt.xlWhole;
            var comparison = !Absent(MatchCase) && (bool)MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (Cell cell in States(false).Where(c => c.Value != null))
            {
                string text = Convert.ToString(cell.Value, CultureInfo.InvariantCulture);
                string result = whole ? (string.Equals(text, what, comparison) ? with : text) : ReplaceAll(text, what, with, comparison);
                if (result != text) cell.Value = Coerce(Normalize(result), cell);
            }
            return true;
        }

        private static string ReplaceAll(string text, string what, string with, StringComparison comparison)
        {
            var sb = new StringBuilder();
            int at = 0, found;
            while ((found = text.IndexOf(what, at, comparison)) >= 0)
            {
                sb.Append(text, at, found - at).Append(with);
                at = found + what.Length;
            }
            return sb.Append(text.Substring(at)).ToString();
        }

        /// <summary>The last cell of the used range, the blank cells or the filled cells in this range.</summary>
        public RangeClass SpecialCells(XlCellType Type, object Value = null)
        {
            RangeClass used = Worksheet.UsedRange;
            if (Type == XlCellType.xlCellTypeLastCell) return Worksheet.Cell(used.LastRow, used.LastColumn);
            // Only xlCellTypeLastCell is supported. Blanks, constants and visible cells throw
            // NotSupportedException here, where Excel returns those cells.
            throw new NotSupportedException("SpecialCells " + Type);
        }
        Range Range.SpecialCells(XlCellType Type, object Value) => SpecialCells(Type, Value);

        /// <summary>The merged area that holds the top-left cell, or that cell.</summary>
        public RangeClass MergeArea
        {
            get
            {
                foreach (var m in Worksheet.Merges)
                    if (Row >= m.r1 && Row <= m.r2 && Column >= m.c1 && Column <= m.c2) return new RangeClass(Worksheet, m.r1, m.c1, m.r2, m.c2);
                return Worksheet.Cell(Row, Column);
            }
        }
        Range Range.MergeArea => MergeArea;

        public dynamic MergeCells
        {
            // This is true only when this exact rectangle was merged. A single cell inside a
            // merged area gives false here, while Excel gives true, and null for a mix.
            get => Worksheet.Merges.Contains((Row, Column, LastRow, LastColumn));
            set { if ((bool)value) Merge(); else Worksheet.Merges.RemoveAll(m => Contains(m.r1, m.c1)); }
        }

        /// <summary>Merges the range; only the top-left value stays.</summary>
        public dynamic Merge(object Across = null)
        {
            // Across is ignored, so the whole rectangle becomes one merge, whereas Excel with
            // Across true merges each row on its own. Excel also warns before discarding values
            // while DisplayAlerts is on.
            Worksheet.Merges.RemoveAll(m => Contains(m.r1, m.c1));
            foreach (var key in Worksheet.Store.Keys.Where(k => Contains(k.Item1, k.Item2) && k != (Row, Column)).ToList()) Worksheet.Store.Remove(key);
            Worksheet.Merges.Add((Row, Column, LastRow, LastColumn));
            return true;
        }

        /// <summary>Offset[rows, columns]: the same-sized range moved.</summary>
        public Indexed<Range> Offset => new Indexed<Range>((r, c) =>
        {
            int dr = Absent(r) ? 0 : Convert.ToInt32(r), dc = Absent(c) ? 0 : Convert.ToInt32(c);
            Worksheet.CellState(Row + dr, Column + dc, false);
            return new RangeClass(Worksheet, Row + dr, Column + dc, LastRow + dr, LastColumn + dc);
        });

        /// <summary>Whether the rows (of EntireRow) or columns (of EntireColumn) are hidden.</summary>
        public dynamic Hidden
        {
            get => mode == Mode.Columns ? Worksheet.HiddenColumns.Contains(Column) : Worksheet.HiddenRows.Contains(Row);
            set
            {
                var set = mode == Mode.Columns ? Worksheet.HiddenColumns : Worksheet.HiddenRows;
                for (int i = mode == Mode.Columns ? Column : Row; i <= (mode == Mode.Columns ? LastColumn : LastRow); i++)
                    if ((bool)value) set.Add(i); else set.Remove(i);
            }
        }

        /// <summary>Pastes what was copied here, optionally transposed.</summary>
        public dynamic PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone, object SkipBlanks = null, object Transpose = null)
        {
            ApplicationClass app = Worksheet.Workbook.Application;
            var clip = app.Clipboard ?? throw new InvalidOperationException("剪贴板为空");
            // The Paste type, Operation and SkipBlanks are ignored, so values-only or formats-only
            // pastes copy whole cells. Excel pastes just the chosen part and applies the
            // operation.
            bool transpose = !Absent(Transpose) && (bool)Transpose;
            this.Paste(transpose ? clip.ToDictionary(kv => (kv.Key.Item2, kv.Key.Item1), kv => kv.Value) : clip, Row, Column);
            // Whole rows bring their hidden state along.
            if (!transpose) foreach (int r in app.ClipboardHiddenRows) Worksheet.HiddenRows.Add(Row + r);
            return true;
        }

        internal static string CsvField(Cell cell)
        {
            string text = cell == null ? "" : Format(cell);
            return text.IndexOfAny(new[] { ',', '"', '\n' }) >= 0 || cell?.Value is string && text.Length > 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }

        /// <summary>End[direction]: as Ctrl+arrow from the top-left cell.</summary>
        public Indexed<Range> End => new Indexed<Range>((d, _) => EndOf((XlDirection)Convert.ToInt32(d)));

        private RangeClass EndOf(XlDirection direction)
        {
            bool vertical = direction == XlDirection.xlDown || direction == XlDirection.xlUp;
            int step = direction == XlDirection.xlDown || direction == XlDirection.xlToRight ? 1 : -1;
            int pos = vertical ? Row : Column, edge = step > 0 ? (vertical ? WorksheetClass.MaxRows : WorksheetClass.MaxColumns) : 1;
            var filled = new HashSet<int>(Worksheet.Store.Where(kv => kv.Value.Value != null && (vertical ? kv.Key.Item2 == Column : kv.Key.Item1 == Row))
                .Select(kv => vertical ? kv.Key.Item1 : kv.Key.Item2));
            if (pos != edge)
            {
                if (filled.Contains(pos) && filled.Contains(pos + step))
                    while (pos != edge && filled.Contains(pos + step)) pos += step;
                else
                {
                    var ahead = filled.Where(p => (p - pos) * step > 0).ToList();
                    pos = ahead.Count == 0 ? edge : step > 0 ? ahead.Min() : ahead.Max();
                }
            }
            return vertical ? Worksheet.Cell(pos, Column) : Worksheet.Cell(Row, pos);
        }

        public static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            string rowMark = Absent(RowAbsolute) || (bool)RowAbsolute ? "$" : "";
            string colMark = Absent(ColumnAbsolute) || (bool)ColumnAbsolute ? "$" : "";
            string Corner(int r, int c) => colMark + ColumnName(c) + rowMark + r;
            // ReferenceStyle and RelativeTo are ignored, so an R1C1 request still gives an A1
            // address. With External, book and sheet names are never quoted, though Excel quotes
            // names that contain spaces.
            string address = Count == 1 ? Corner(Row, Column) : Corner(Row, Column) + ":" + Corner(LastRow, LastColumn);
            return !Absent(External) && (bool)External ? "[" + Worksheet.Workbook.Name + "]" + Worksheet.Name + "!" + address : address;
        }

        /// <summary>The address; indexed like COM's Address[RowAbsolute, ColumnAbsolute, ReferenceStyle].</summary>
        public dynamic Address => new AddressProperty(this);

        public dynamic Select()
        {
            Worksheet.Activate();
            Worksheet.Workbook.Application.Selection = this;
            return true;
        }

        public dynamic Activate() => Select();

        public override string ToString() => get_Address();
    }

    public class InteriorClass : ComObject, Interior
    {
        private readonly RangeClass range;
        internal InteriorClass(RangeClass range) { this.range = range; }

        private Cell First => range.CellStates(false).FirstOrDefault();

        /// <summary>The fill colour; white (16777215) where there is none.</summary>
        public dynamic Color
        {
            get => First?.Color ?? 16777215;
            set { foreach (Cell cell in range.CellStates(true)) cell.Color = Convert.ToInt32(value); }
        }

        /// <summary>xlNone (-4142) clears the fill.</summary>
        public dynamic ColorIndex
        {
            get => First?.Color == null ? -4142 : 0;
            // Only xlNone has an effect here and other palette indexes are ignored. Reading gives
            // 0 for any fill, where Excel sets and returns the palette colour.
            set { if (Convert.ToInt32(value) == -4142) foreach (Cell cell in range.CellStates(false)) cell.Color = null; }
        }

        public dynamic Pattern
        {
            get => First?.Pattern ?? 0;
            set { foreach (Cell cell in range.CellStates(true)) cell.Pattern = Convert.ToInt32(value); }
        }

        public dynamic PatternColorIndex { get; set; }
    }

    /// <summary>Range.Address read as a string, or indexed with its optional arguments.</summary>
    public sealed class AddressProperty
    {
        private readonly RangeClass range;
        internal AddressProperty(RangeClass range) { this.range = range; }

        [System.Runtime.CompilerServices.IndexerName("Item")]
        public string this[object RowAbsolute, object ColumnAbsolute = null, object ReferenceStyle = null, object External = null, object RelativeTo = null]
            => range.get_Address(RowAbsolute, ColumnAbsolute, XlReferenceStyle.xlA1, External, RelativeTo);

        public string Replace(string oldValue, string newValue) => ToString().Replace(oldValue, newValue);
        public override string ToString() => range.get_Address();
        public static implicit operator string(AddressProperty address) => address.ToString();
    }
}
