// Stand-in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): the
// interfaces with the members the add-in calls, and classes that hold presentations in memory.
// A presentation file is a plain text layout: "[slide]" starts a slide, then one shape a line as
// "name|left|top|width|height|text" or "name|left|top|width|height|@picture.png", or a group as
// "name|left|top|width|height|group" followed by its members indented with spaces.
// Slides and shapes are exported to pictures by drawing them with System.Drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoTrue = -1, msoCTrue = 1 }
    public enum MsoShapeType { msoAutoShape = 1, msoGroup = 6, msoPicture = 13, msoPlaceholder = 14, msoTextBox = 17, msoTextEffect = 15 }
    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSelectionType { ppSelectionNone = 0, ppSelectionSlides = 1, ppSelectionShapes = 2, ppSelectionText = 3 }
    public enum PpShapeFormat { ppShapeFormatGIF = 0, ppShapeFormatJPG = 1, ppShapeFormatPNG = 2, ppShapeFormatBMP = 3 }
    public enum PpAutoSize { ppAutoSizeNone = 0, ppAutoSizeShapeToFitText = 1 }
    public enum PpExportMode { ppRelativeToSlide = 1, ppClipRelativeToSlide = 2, ppScaleToFit = 3, ppScaleXY = 4 }

    public interface Application
    {
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
        Presentations Presentations { get; }
        string Version { get; }
        Microsoft.Vbe.Interop.VBE VBE { get; }
        object Run(string MacroName, params object[] SafeArrayOfParams);
    }

    public interface Presentations : IEnumerable
    {
        int Count { get; }
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue);
    }

    public interface Presentation
    {
        string Name { get; }
        string FullName { get; }
        Slides Slides { get; }
        PageSetup PageSetup { get; }
        void Close();
    }

    public interface PageSetup
    {
        float SlideWidth { get; set; }
        float SlideHeight { get; set; }
    }

    public interface Slides : IEnumerable
    {
        int Count { get; }
        Slide this[object Index] { get; }
        SlideRange Paste(int Index = -1);
    }

    public interface SlideRange : IEnumerable
    {
        int Count { get; }
    }

    public interface _Slide
    {
        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
    }

    public interface Slide : _Slide
    {
        Shapes Shapes { get; }
        int SlideIndex { get; }
        int SlideNumber { get; }
        dynamic Design { get; set; }
        void Copy();
        void Select();
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
        Shape AddMediaObject2(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);
        Shape AddOLEObject(float Left, float Top, float Width, float Height, string ClassName);
    }

    public interface OLEFormat
    {
        object Object { get; }
    }

    /// <summary>An ActiveX control on a slide. No ActiveX host is here: it is a plain WinForms control
    /// that keeps the control's class and the address it is sent to (a web browser's Navigate).</summary>
    public class OleControl : System.Windows.Forms.Control, OLEFormat
    {
        public string ClassName { get; internal set; }
        public string Url { get; private set; }
        public object Object => this;
        public void Navigate(string Url) => Text = this.Url = Url;
    }

    public interface Shape
    {
        string Name { get; set; }
        MsoShapeType Type { get; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        GroupShapes GroupItems { get; }
        FillFormat Fill { get; }
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
        OLEFormat OLEFormat { get; }
        void Copy();
        void Delete();
        void Export(string PathName, PpShapeFormat Filter, int ScaleWidth = 0, int ScaleHeight = 0, PpExportMode ExportMode = PpExportMode.ppRelativeToSlide);
    }

    public interface TextFrame
    {
        TextRange TextRange { get; }
        PpAutoSize AutoSize { get; set; }
    }

    public interface TextRange
    {
        string Text { get; set; }
        void Copy();
    }

    public interface GroupShapes : IEnumerable
    {
        int Count { get; }
    }

    public interface FillFormat
    {
        void UserPicture(string PictureFile);
    }

    public interface DocumentWindow
    {
        View View { get; }
        Selection Selection { get; }
    }

    public interface View
    {
        dynamic Slide { get; }
        void GotoSlide(int Index);
    }

    public interface Selection
    {
        PpSelectionType Type { get; }
        ShapeRange ShapeRange { get; }
        SlideRange SlideRange { get; }
        TextRange TextRange { get; }
    }

    public interface ShapeRange : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        void Copy();
    }

    /// <summary>PowerPoint itself: its open presentations, the slide shown and the selection.</summary>
    public class ApplicationClass : ComObject, Application, DocumentWindow, View, Selection
    {
        internal readonly List<PresentationClass> Open = new List<PresentationClass>();
        public PresentationClass ActivePresentation { get; internal set; }
        Presentation Application.ActivePresentation => ActivePresentation;
        /// <summary>
        /// Version is fixed at "16.0" in this stub, unlike PowerPoint, which reports the version of
        /// the installed application.
        /// </summary>
        public string Version => "16.0";
        public Presentations Presentations => new PresentationList(this);
        public DocumentWindow ActiveWindow => this;
        View DocumentWindow.View => this;
        Selection DocumentWindow.Selection => this;
        /// <summary>Copied slides, for Slides.Paste.</summary>
        internal SlideClass Clipboard;
        /// <summary>The shape or text copied last.</summary>
        public object Copied;
        public Microsoft.Vbe.Interop.VBE VBE { get; } = new Microsoft.Vbe.Interop.VBEClass();
        public TextRange TextRange => SelectedShapes.FirstOrDefault();
        /// <summary>The macros run, with their arguments.</summary>
        public List<string> MacrosRun = new List<string>();

        /// <summary>Runs a macro of the VBA project: finds its Sub and records the call; there is no VBA engine.</summary>
        public object Run(string MacroName, params object[] SafeArrayOfParams)
        {
            // Unlike PowerPoint, which executes the macro and hands back what it returns, this
            // stub returns null for every call once some module declares a Sub of that name.
            if (!((Microsoft.Vbe.Interop.VBEClass)VBE).HasSub(MacroName))
                throw new System.Runtime.InteropServices.COMException("无法运行指定的宏: " + MacroName);
            MacrosRun.Add(MacroName + "(" + string.Join(",", SafeArrayOfParams) + ")");
            return null;
        }

        /// <summary>The slide shown in the window.</summary>
        public SlideClass CurrentSlide { get; set; }
        dynamic View.Slide => CurrentSlide;
        public void GotoSlide(int Index) => CurrentSlide = ActivePresentation.Items[Index - 1];

        /// <summary>The selected shapes, or the slides selected in the slide panel.</summary>
        public List<ShapeClass> SelectedShapes { get; } = new List<ShapeClass>();
        public List<SlideClass> SelectedSlides { get; } = new List<SlideClass>();
        public PpSelectionType Type => SelectedShapes.Count > 0 ? PpSelectionType.ppSelectionShapes : SelectedSlides.Count > 0 ? PpSelectionType.ppSelectionSlides : PpSelectionType.ppSelectionNone;
        public ShapeRange ShapeRange => new ItemList<ShapeClass>(SelectedShapes);
        public SlideRange SlideRange => new ItemList<SlideClass>(SelectedSlides);

        /// <summary>Opens a presentation layout file; the first one opened becomes the active one.</summary>
        public PresentationClass OpenFile(string FileName, bool activate)
        {
            var presentation = PresentationClass.Load(this, FileName);
            Open.Add(presentation);
            if (activate)
            {
                ActivePresentation = presentation;
                CurrentSlide = presentation.Items.FirstOrDefault();
            }
            return presentation;
        }

        private sealed class PresentationList : Presentations
        {
            private readonly ApplicationClass app;
            internal PresentationList(ApplicationClass app) { this.app = app; }
            public IEnumerator GetEnumerator() => app.Open.GetEnumerator();
            public int Count => app.Open.Count;
            /// <summary>
            /// ReadOnly and Untitled are ignored here, unlike PowerPoint, which honours them; only
            /// WithWindow is used, and it decides whether the opened presentation becomes the
            /// active one showing its first slide.
            /// </summary>
            public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow) =>
                app.OpenFile(FileName, WithWindow != MsoTriState.msoFalse);
        }
    }

    /// <summary>A 1-based list of slides or shapes.</summary>
    public class ItemList<T> : ComObject, SlideRange, ShapeRange, GroupShapes where T : class
    {
        internal readonly List<T> Items;
        internal ItemList(List<T> items) { Items = items; }
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public Shape this[object Index] => (Shape)(object)(Index is string name
            ? Items.Cast<ShapeClass>().FirstOrDefault(s => s.Name == name) ?? throw new ArgumentException("没有名为 " + name + " 的形状")
            : Items[Convert.ToInt32(Index) - 1]);
        /// <summary>Copies the shapes together: the clipboard holds them all.</summary>
        public void Copy() => ((ShapeClass)(object)Items[0]).Slide.Presentation.App.Copied = Items.ToArray();
    }

    public class PresentationClass : ComObject, Presentation, Slides, PageSetup
    {
        internal readonly ApplicationClass App;
        internal readonly List<SlideClass> Items = new List<SlideClass>();
        public string FullName { get; set; }
        public string Name => Path.GetFileName(FullName);
        public float SlideWidth { get; set; } = 960;
        public float SlideHeight { get; set; } = 540;
        public PageSetup PageSetup => this;

        internal PresentationClass(ApplicationClass app) { App = app; }

        public Slides Slides => this;
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public Slide this[object Index] => Items[Convert.ToInt32(Index) - 1];

        /// <summary>Pastes the copied slide at Index, or at the end for -1.</summary>
        public SlideRange Paste(int Index = -1)
        {
            SlideClass copy = App.Clipboard?.CopyTo(this) ?? throw new InvalidOperationException("剪贴板为空");
            Items.Insert(Index < 1 ? Items.Count : Index - 1, copy);
            return new ItemList<SlideClass>(new List<SlideClass> { copy });
        }

        public void Close()
        {
            App.Open.Remove(this);
            if (App.ActivePresentation == this) App.ActivePresentation = App.Open.FirstOrDefault();
        }

        internal static PresentationClass Load(ApplicationClass app, string file)
        {
            var presentation = new PresentationClass(app) { FullName = Path.GetFullPath(file) };
            string folder = Path.GetDirectoryName(presentation.FullName);
            ShapeClass group = null;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8).Where(l => l.Trim().Length > 0))
            {
                if (line.Trim() == "[slide]") { presentation.Items.Add(new SlideClass(presentation)); group = null; continue; }
                string[] f = line.Trim().Split(new[] { '|' }, 6);
                var shape = new ShapeClass(presentation.Items.Last())
                {
                    Name = f[0],
                    Left = float.Parse(f[1], CultureInfo.InvariantCulture),
                    Top = float.Parse(f[2], CultureInfo.InvariantCulture),
                    Width = float.Parse(f[3], CultureInfo.InvariantCulture),
                    Height = float.Parse(f[4], CultureInfo.InvariantCulture)
                };
                string content = f.Length > 5 ? f[5] : "";
                if (content == "group") shape.Members = new List<ShapeClass>();
                else if (content.StartsWith("@")) shape.Picture = File.ReadAllBytes(Path.Combine(folder, content.Substring(1)));
                else shape.Text = content;
                if (line.StartsWith(" ") && group != null) group.Members.Add(shape);
                else presentation.Items.Last().Items.Add(shape);
                if (shape.Members != null) group = shape;
            }
            return presentation;
        }

        /// <summary>Every slide with its shapes, one a line.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder("[" + Name + "]");
            foreach (SlideClass slide in Items)
            {
                sb.AppendLine().Append("幻灯片 ").Append(slide.SlideIndex);
                foreach (ShapeClass shape in slide.Items.SelectMany(s => s.Members == null ? new[] { s } : new[] { s }.Concat(s.Members)))
                    sb.AppendLine().Append("  ").Append(shape);
            }
            return sb.ToString();
        }
    }

    public class SlideClass : ComObject, Slide, Shapes
    {
        internal PresentationClass Presentation;
        internal readonly List<ShapeClass> Items = new List<ShapeClass>();
        internal SlideClass(PresentationClass presentation) { Presentation = presentation; }

        public Shapes Shapes => this;
        public int SlideIndex => Presentation.Items.IndexOf(this) + 1;
        public int SlideNumber => SlideIndex;
        public dynamic Design { get; set; } = "默认设计";
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        /// <summary>
        /// Numeric and name lookups run over the top-level shapes with each group's members listed
        /// right after their group. On a slide holding a two-member group and then one more shape,
        /// index 2 gives the group's first member here. PowerPoint numbers top-level shapes only,
        /// so there it gives the second top-level shape.
        /// </summary>
        public Shape this[object Index] => new ItemList<ShapeClass>(Items.SelectMany(s => s.Members == null ? new[] { s } : new[] { s }.Concat(s.Members)).ToList())[Index];

        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            var shape = new ShapeClass(this) { Name = "图片 " + (Items.Count + 1), Picture = File.ReadAllBytes(FileName), Left = Left, Top = Top, Width = Width, Height = Height };
            if (Width < 0 || Height < 0)
                using (var image = Image.FromStream(new MemoryStream(shape.Picture)))
                    (shape.Width, shape.Height) = (image.Width * 72f / 96, image.Height * 72f / 96);
            Items.Add(shape);
            return shape;
        }

        public Shape AddOLEObject(float Left, float Top, float Width, float Height, string ClassName)
        {
            var shape = new ShapeClass(this) { Name = ClassName + " " + (Items.Count + 1), Left = Left, Top = Top, Width = Width, Height = Height, OLEFormat = new OleControl { ClassName = ClassName } };
            Items.Add(shape);
            return shape;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            var shape = new ShapeClass(this) { Name = "文本框 " + (Items.Count + 1), Text = "", Left = Left, Top = Top, Width = Width, Height = Height };
            Items.Add(shape);
            return shape;
        }

        /// <summary>A sound or video: a shape that names its file (the file must be there).</summary>
        public Shape AddMediaObject2(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            if (!File.Exists(FileName)) throw new FileNotFoundException("找不到媒体文件", FileName);
            var shape = new ShapeClass(this) { Name = "媒体 " + (Items.Count + 1), Text = "[媒体 " + Path.GetFileName(FileName) + " " + new FileInfo(FileName).Length + " 字节]", Left = Left, Top = Top, Width = Width < 0 ? 48 : Width, Height = Height < 0 ? 48 : Height };
            Items.Add(shape);
            return shape;
        }

        /// <summary>
        /// Slide.Copy only keeps this one slide in the application's Clipboard field for
        /// Slides.Paste, unlike PowerPoint, which puts the slide on the system clipboard.
        /// </summary>
        public void Copy() => Presentation.App.Clipboard = this;
        public void Select() => Presentation.App.CurrentSlide = this;

        internal SlideClass CopyTo(PresentationClass target)
        {
            var copy = new SlideClass(target) { Design = Design };
            copy.Items.AddRange(Items.Select(s => s.CopyTo(copy)));
            return copy;
        }

        /// <summary>Draws the slide: white, then each shape in order.</summary>
        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
        {
            // Only filter names beginning with "JP" give JPEG here; any other name, such as GIF or
            // BMP, is written as PNG, whereas PowerPoint writes the format the filter names.
            int width = ScaleWidth > 0 ? ScaleWidth : (int)Presentation.SlideWidth, height = ScaleHeight > 0 ? ScaleHeight : (int)Presentation.SlideHeight;
            using (var bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.ScaleTransform(width / Presentation.SlideWidth, height / Presentation.SlideHeight);
                foreach (ShapeClass shape in Items) shape.Draw(g);
                bitmap.Save(FileName, FilterName.ToUpperInvariant().StartsWith("JP") ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }
    }

    public class ShapeClass : ComObject, Shape, FillFormat, TextFrame, TextRange
    {
        internal SlideClass Slide;
        internal ShapeClass(SlideClass slide) { Slide = slide; }

        public string Name { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>The picture (as an image file's bytes) shown in the shape, or null.</summary>
        public byte[] Picture { get; set; }
        public string Text { get; set; }
        public MsoTriState HasTextFrame => Text != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public TextFrame TextFrame => this;
        public TextRange TextRange => this;
        public PpAutoSize AutoSize { get; set; }
        public OLEFormat OLEFormat { get; internal set; }
        /// <summary>
        /// Shape copies here only store the shape, or its text below, in the Copied field, unlike
        /// PowerPoint, which puts them on the system clipboard.
        /// </summary>
        public void Copy() => Slide.Presentation.App.Copied = this;
        void TextRange.Copy() => Slide.Presentation.App.Copied = Text;
        internal List<ShapeClass> Members;

        /// <summary>
        /// Type never reports msoTextBox or msoPlaceholder here. A shape made by AddTextbox, or a
        /// text line of a layout file, is msoAutoShape, while PowerPoint gives msoTextBox for a
        /// text box.
        /// </summary>
        public MsoShapeType Type => Members != null ? MsoShapeType.msoGroup : Picture != null && Text == null ? MsoShapeType.msoPicture : MsoShapeType.msoAutoShape;
        public GroupShapes GroupItems => new ItemList<ShapeClass>(Members ?? new List<ShapeClass>());
        public FillFormat Fill => this;

        /// <summary>Fills the shape with the picture.</summary>
        public void UserPicture(string PictureFile) => Picture = File.ReadAllBytes(PictureFile);

        public void Delete()
        {
            Slide.Items.Remove(this);
            Slide.Presentation.App.SelectedShapes.Remove(this);
        }

        /// <summary>Draws the shape alone, at its size in points.</summary>
        public void Export(string PathName, PpShapeFormat Filter, int ScaleWidth = 0, int ScaleHeight = 0, PpExportMode ExportMode = PpExportMode.ppRelativeToSlide)
        {
            using (var bitmap = new Bitmap(Math.Max(1, (int)Width), Math.Max(1, (int)Height)))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.TranslateTransform(-Left, -Top);
                Draw(g);
                // ScaleWidth, ScaleHeight and ExportMode are ignored, and only ppShapeFormatJPG
                // gives JPEG, so GIF and BMP are written as PNG. PowerPoint, by contrast, scales
                // the picture and writes the format asked for.
                bitmap.Save(PathName, Filter == PpShapeFormat.ppShapeFormatJPG ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        internal void Draw(Graphics g)
        {
            var bounds = new RectangleF(Left, Top, Width, Height);
            if (Picture != null)
                using (var image = Image.FromStream(new MemoryStream(Picture))) g.DrawImage(image, bounds);
            if (!string.IsNullOrEmpty(Text))
                using (var font = new Font(FontFamily.GenericSansSerif, 18)) g.DrawString(Text, font, Brushes.Black, bounds);
            foreach (ShapeClass member in Members ?? new List<ShapeClass>()) member.Draw(g);
        }

        internal ShapeClass CopyTo(SlideClass slide) => new ShapeClass(slide)
        {
            Name = Name, Left = Left, Top = Top, Width = Width, Height = Height, Picture = Picture, Text = Text,
            Members = Members?.Select(m => m.CopyTo(slide)).ToList()
        };

        public override string ToString() =>
            $"{Name} ({Left:0.#},{Top:0.#} {Width:0.#}x{Height:0.#}){(Text != null ? " " + Text : "")}{(Picture != null ? $" [图片 {Picture.Length} 字节]" : "")}";
    }
}
