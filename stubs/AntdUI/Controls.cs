// Stand-in for the AntdUI control library: the controls, enums and events the add-in's windows
// use, each a plain System.Windows.Forms control drawn by WinForms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AntdUI
{
    public enum TAlignMini { None, Top, Bottom, Left, Right }
    public enum TShapeProgress { Round, Circle, Mini, Dot, Steps }
    public enum TType { None, Success, Info, Warn, Error }
    public enum TAMode { Auto, Light, Dark }

    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    public class IntEventArgs : EventArgs
    {
        public IntEventArgs(int value) { Value = value; }
        public int Value { get; }
    }

    public delegate void IntEventHandler(object sender, IntEventArgs e);

    public class ObjectNEventArgs : EventArgs
    {
        public ObjectNEventArgs(object value) { Value = value; }
        public object Value { get; }
    }

    public delegate void ObjectNEventHandler(object sender, ObjectNEventArgs e);

    /// <summary>A drop-down list; its text is the chosen item.</summary>
    public class Select : ComboBox
    {
        public Select() { DropDownStyle = ComboBoxStyle.DropDownList; }
        public int Radius { get; set; }
        public new event ObjectNEventHandler SelectedValueChanged;
        public new event IntEventHandler SelectedIndexChanged;
        /// <summary>The chosen item.</summary>
        public new object SelectedValue => SelectedItem;
        /// <summary>The chosen item's text; a text that is no item chooses nothing.</summary>
        public override string Text { get => SelectedItem?.ToString() ?? ""; set => SelectedIndex = Items.IndexOf(value ?? ""); }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedIndexChanged?.Invoke(this, new IntEventArgs(SelectedIndex));
            SelectedValueChanged?.Invoke(this, new ObjectNEventArgs(SelectedItem));
        }
    }

    public class SliderMarkItem
    {
        public int Value { get; set; }
        public string Text { get; set; }
    }

    /// <summary>A track bar between MinValue and MaxValue.</summary>
    public class Slider : TrackBar
    {
        public bool Dots { get; set; }
        public bool ShowValue { get; set; }
        public int LineSize { get; set; }
        public Color? FillHover { get; set; }
        public System.Collections.Generic.List<SliderMarkItem> Marks { get; } = new System.Collections.Generic.List<SliderMarkItem>();
        public int MinValue { get => Minimum; set => Minimum = value; }
        public int MaxValue { get => Maximum; set => Maximum = value; }
        public new event IntEventHandler ValueChanged;
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            ValueChanged?.Invoke(this, new IntEventArgs(Value));
        }
    }

    public class Window : Form
    {
        public bool Resizable { get => FormBorderStyle == FormBorderStyle.Sizable; set => FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
        public TAMode Mode { get; set; }
    }

    /// <summary>The window's title bar: the text and the close button.</summary>
    public class PageHeader : System.Windows.Forms.Label
    {
        /// <summary>
        /// In this stub it is a plain docked Label that shows only its text, and CancelButton,
        /// MaximizeBox, MinimizeBox, ShowButton, ShowIcon and SubText are stored but draw nothing;
        /// AntdUI's PageHeader draws the subtitle and the window buttons.
        /// </summary>
        public PageHeader() { Dock = DockStyle.Top; Height = 40; TextAlign = ContentAlignment.MiddleLeft; }
        public bool CancelButton { get; set; }
        public bool MaximizeBox { get; set; }
        public bool MinimizeBox { get; set; }
        public bool DividerShow { get; set; }
        public int? CloseSize { get; set; }
        public bool ShowButton { get; set; }
        public bool ShowIcon { get; set; }
        public string SubText { get; set; }
    }

    public class Button : System.Windows.Forms.Button
    {
        public bool Ghost { get; set; }
        public TAlignMini IconPosition { get; set; }
        public float IconRatio { get; set; }
        public Size IconSize { get; set; }
        /// <summary>
        /// These are stored only, and the stub draws a standard WinForms button, whereas AntdUI
        /// renders the SVG icon, the radius and the wave effect.
        /// </summary>
        public string IconSvg { get; set; }
        public int Radius { get; set; }
        public int WaveSize { get; set; }
        public Color? BackActive { get; set; }
        public float BorderWidth { get; set; }
        public TType Type { get; set; }
    }

    public class Label : System.Windows.Forms.Label
    {
    }

    public class Input : TextBox
    {
        public int Radius { get; set; }
        public int WaveSize { get; set; }
        public string PlaceholderText { get; set; }
        public string SuffixText { get; set; }
        public Color? SuffixFore { get; set; }
    }

    public class InputNumber : NumericUpDown
    {
        public string PrefixText { get; set; }
        public int Radius { get; set; }
        public int WaveSize { get; set; }
    }

    public class Progress : ProgressBar
    {
        /// <summary>
        /// Stored as a whole percentage of a value clamped to 0–1, so 0.256 reads back as 0.26,
        /// whereas AntdUI keeps the float it is given.
        /// </summary>
        public new float Value { get => base.Value / 100f; set => base.Value = (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 100); }
        public Color? Back { get; set; }
        public Color? Fill { get; set; }
        public Control ContainerControl { get; set; }
        public TShapeProgress Shape { get; set; }
        public string TextUnit { get; set; }
        public bool UseSystemText { get; set; }
        public float ValueRatio { get; set; }
        public int Steps { get; set; }
        public int StepGap { get; set; }
        public int Radius { get; set; }
    }

    /// <summary>A colour swatch; clicking it opens the colour dialog.</summary>
    public class ColorPicker : System.Windows.Forms.Button
    {
        private Color value = Color.Black;
        public int Radius { get; set; }

        public Color Value
        {
            get => value;
            set { this.value = value; BackColor = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = Value })
                if (dialog.ShowDialog() == DialogResult.OK) Value = dialog.Color;
        }
    }

    public class Checkbox : CheckBox
    {
        public new event BoolEventHandler CheckedChanged;
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckedChanged?.Invoke(this, new BoolEventArgs(Checked));
        }
    }

    public class Radio : RadioButton
    {
        public new event BoolEventHandler CheckedChanged;
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckedChanged?.Invoke(this, new BoolEventArgs(Checked));
        }
    }
}
