/*
 * Cuts the single selected picture on the active PowerPoint slide into a grid of equal tiles and
 * puts them where it stood. A click reads the row and column counts and exports the picture to PNG
 * bytes through ExportShapeImage. It then cuts each cell with CropImage and adds each piece as a
 * new picture inside the original's bounds. The isWorking flag stops a second click from starting
 * another run, and on failure the tiles added so far are removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using AntdUI;
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Button = AntdUI.Button;
using Label = AntdUI.Label;
using Point = System.Drawing.Point;

namespace Library.Forms;

internal class PPTImageClip : BKBaseWindow
{
	/// <summary>
	/// Holds what ChangeButtonStatus returns; the click handler treats true as a run in progress.
	/// </summary>
	private bool isWorking;
	private System.ComponentModel.IContainer components;
	private AntdUI.Label tipLabel;
	private AntdUI.InputNumber rowsInput;
	private AntdUI.InputNumber columnsInput;
	private AntdUI.Button clipButton;
	private AntdUI.Progress clipProgress;
	private AntdUI.PageHeader pageHeader;
	private AntdUI.Button closeButton;

    internal PPTImageClip()
    {
        InitializeComponent();
    }

    private async void ClipButton_Click(object sender, EventArgs e)
    {
        if (isWorking)
        {
            return;
        }
        int rows = Convert.ToInt32(rowsInput.Value);
        int columns = Convert.ToInt32(columnsInput.Value);
        // The inputs have a minimum of 1, but this check works on the converted values.
        if (columns < 1 || rows < 1)
        {
            CToast.Alert(StringLookup.cdw(-2064134707), StringLookup.cdw(-2064156173));
            return;
        }
        // A 1×1 grid would only reproduce the picture, so it is refused.
        if (columns == 1 && rows == 1)
        {
            CToast.Alert(StringLookup.cdw(-2064134730), StringLookup.cdw(-2064156173));
            return;
        }
        isWorking = NewFormFunctions.ChangeButtonStatus(clipButton, NewFormFunctions.ButtonStatus.Working, StringLookup.cdw(-2064134749));
        // Each added tile is kept here so the catch block can delete it.
        List<Shape> tiles = new List<Shape>();
        try
        {
            Slide slide = Globals.PPTApp.ActiveWindow.View.Slide;
            // The same message is shown for a selection that is not exactly one shape and for a
            // shape that is not a picture.
            if (Globals.PPTApp.ActiveWindow.Selection.ShapeRange.Count != 1)
            {
                CToast.Alert(StringLookup.cdw(-2064134564), StringLookup.cdw(-2064156173));
                return;
            }
            Shape shape = Globals.PPTApp.ActiveWindow.Selection.ShapeRange[1];
            if (shape.Type != MsoShapeType.msoPicture)
            {
                CToast.Alert(StringLookup.cdw(-2064134564), StringLookup.cdw(-2064156173));
                return;
            }
            // These bounds are in slide points and place the tiles, while the crop below works in
            // image pixels.
            float width = shape.Width;
            float height = shape.Height;
            float left = shape.Left;
            float top = shape.Top;
            byte[] data = ExportShapeImage(shape);
            if (data == null)
            {
                CToast.Alert(StringLookup.cdw(-2064134780), StringLookup.cdw(-2064156173));
                return;
            }
            // The stream stays open with the image, which reads from it while it is cut.
            Image image = Image.FromStream(new MemoryStream(data));
            // For example, a 300×200-point picture cut into 2 rows and 3 columns gives
            // 100×100-point cells, and the tile at row 1, column 2 goes to left+200, top+100.
            float cellWidth = width / columns;
            float cellHeight = height / rows;
            int done = 1;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    // Pixel sizes use integer division: a 1000-pixel width in 3 columns gives
                    // 333-pixel pieces at x 0, 333 and 666.
                    using (Image piece = CropImage(image, new Rectangle(column * (image.Width / columns), row * (image.Height / rows), image.Width / columns, image.Height / rows)))
                    {
                        string path = Path.GetTempFileName();
                        piece.Save(path, ImageFormat.Png);
                        // Not linked and saved with the document, so the PNG is embedded at the
                        // cell's position and size.
                        tiles.Add(slide.Shapes.AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoCTrue, left + column * cellWidth, top + row * cellHeight, cellWidth, cellHeight));
                        await Task.Run(() =>
                        {
                            // Because done starts at 1, a 2×2 grid reports 0.25, 0.5, 0.75 and 1.
                            NewFormFunctions.UpdateProgress(clipProgress, (float)done / (float)(columns * rows));
                            done++;
                        });
                    }
                }
            }
            // The original is deleted once every tile is on the slide.
            shape.Delete();
            // Its result goes to isWorking, which the finally block checks before resetting the
            // button.
            isWorking = NewFormFunctions.ChangeButtonStatus(clipButton, NewFormFunctions.ButtonStatus.EndWork, StringLookup.cdw(-2064134547));
            image = null;
        }
        catch (Exception ex)
        {
            // The tiles added so far are taken off again; the original picture is still there.
            tiles.ForEach(tile => tile.Delete());
            Log.Err(ex, true);
        }
        finally
        {
            // An early return or a failure gives the button back too.
            if (isWorking)
            {
                isWorking = NewFormFunctions.ChangeButtonStatus(clipButton, NewFormFunctions.ButtonStatus.EndWork);
            }
        }
    }

    /// <summary>
    /// Goes through a temporary PNG file that is read and then deleted; any exception turns into
    /// null, which the caller reports.
    /// </summary>
    private byte[] ExportShapeImage(Shape pptShape)
    {
        byte[] array;
        try
        {
            string path = BKFile.CreateSystemTempFile("PPTTool", ".png");
            pptShape.Export(path, PpShapeFormat.ppShapeFormatPNG, 0, 0, PpExportMode.ppRelativeToSlide);
            byte[] result = File.ReadAllBytes(path);
            File.Delete(path);
            array = result;
        }
        catch (Exception)
        {
            array = null;
        }
        return array;
    }

    /// <summary>
    /// Copies the source into a new bitmap, then draws only the selection rectangle into a bitmap
    /// of the same size, pixel for pixel; the caller disposes the result.
    /// </summary>
    private Image CropImage(Image imageA, Rectangle selectionRectangle)
    {
        using Bitmap bitmap = new Bitmap(imageA);
        Bitmap bitmap2 = new Bitmap(selectionRectangle.Width, selectionRectangle.Height);
        using (Graphics graphics = Graphics.FromImage(bitmap2))
        {
            graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap2.Width, bitmap2.Height), selectionRectangle, GraphicsUnit.Pixel);
        }
        return bitmap2;
    }

    private void CloseButton_Click(object sender, EventArgs e)
    {
        base.Close();
    }

    /// <summary>
    /// The designer container is disposed only on an explicit dispose, before the base cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the fixed 400×270 window; both count inputs start at 2 with a minimum of 1, and the
    /// progress bar sits almost over the clip button.
    /// </summary>
    private void InitializeComponent()
    {
        tipLabel = new AntdUI.Label();
        rowsInput = new AntdUI.InputNumber();
        columnsInput = new AntdUI.InputNumber();
        clipButton = new AntdUI.Button();
        clipProgress = new AntdUI.Progress();
        pageHeader = new AntdUI.PageHeader();
        closeButton = new AntdUI.Button();
        pageHeader.SuspendLayout();
        SuspendLayout();
        tipLabel.Location = new Point(13, 60);
        tipLabel.Name = "fab";
        tipLabel.Size = new Size(312, 23);
        tipLabel.TabIndex = 3;
        tipLabel.Text = "在以下选项中填写需要裁剪的行数和列数";

        rowsInput.Location = new Point(100, 91);
        rowsInput.Minimum = 1m;
        rowsInput.Name = "fac";
        rowsInput.PrefixText = "行数";
        rowsInput.Radius = 2;
        rowsInput.Size = new Size(200, 40);
        rowsInput.TabIndex = 2;
        rowsInput.Text = "inputNumber1";
        rowsInput.Value = 2m;

        columnsInput.Location = new Point(100, 141);
        columnsInput.Minimum = 1m;
        columnsInput.Name = "fad";
        columnsInput.PrefixText = "列数";
        columnsInput.Radius = 2;
        columnsInput.Size = new Size(200, 40);
        columnsInput.TabIndex = 1;
        columnsInput.Text = "inputNumber1";
        columnsInput.Value = 2m;

        clipButton.BackActive = Color.FromArgb(22, 119, 255);
        clipButton.BorderWidth = 1f;
        clipButton.Location = new Point(100, 201);
        clipButton.Margin = new Padding(0);
        clipButton.Name = "faa";
        clipButton.Radius = 2;
        clipButton.Size = new Size(200, 40);
        clipButton.TabIndex = 0;
        clipButton.Text = "开始裁剪";
        clipButton.WaveSize = 0;
        clipButton.Click += ClipButton_Click;

        clipProgress.Back = Color.FromArgb(250, 250, 250);
        clipProgress.ContainerControl = this;
        clipProgress.Location = new Point(98, 199);
        clipProgress.Name = "fae";
        clipProgress.Radius = 2;
        clipProgress.Shape = TShapeProgress.Round;
        clipProgress.Size = new Size(212, 44);
        clipProgress.TabIndex = 5;
        clipProgress.Text = "正在裁剪";
        clipProgress.TextUnit = "";
        clipProgress.UseSystemText = true;
        clipProgress.ValueRatio = 5f;

        pageHeader.CancelButton = true;
        pageHeader.CloseSize = 30;
        pageHeader.Controls.Add(closeButton);
        pageHeader.DividerShow = true;
        pageHeader.Dock = DockStyle.Top;
        pageHeader.Location = new Point(0, 0);
        pageHeader.MaximizeBox = false;
        pageHeader.MinimizeBox = false;
        pageHeader.Name = "fag";
        pageHeader.Size = new Size(400, 40);
        pageHeader.TabIndex = 23;
        pageHeader.Text = "PPT图片裁剪";

        closeButton.Anchor = AnchorStyles.Right;
        closeButton.ForeColor = Color.FromArgb(255, 87, 34);
        closeButton.Ghost = true;
        closeButton.IconPosition = TAlignMini.None;
        closeButton.IconRatio = 1f;
        closeButton.IconSize = new Size(20, 20);
        closeButton.IconSvg = "TimesOutlined";
        closeButton.Location = new Point(365, 5);
        closeButton.Name = "faf";
        closeButton.Radius = 15;
        closeButton.Size = new Size(30, 30);
        closeButton.TabIndex = 22;
        closeButton.WaveSize = 0;
        closeButton.Click += CloseButton_Click;

        AutoScaleMode = AutoScaleMode.Inherit;
        BackColor = Color.FromArgb(250, 250, 250);
        ClientSize = new Size(400, 270);
        Controls.Add(pageHeader);
        Controls.Add(clipButton);
        Controls.Add(columnsInput);
        Controls.Add(rowsInput);
        Controls.Add(tipLabel);
        Controls.Add(clipProgress);
        Margin = new Padding(9);
        MaximumSize = new Size(400, 270);
        MinimumSize = new Size(400, 270);
        Name = "PPTImageClip";
        Resizable = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "PPT图片裁剪";

        pageHeader.ResumeLayout(false);
        ResumeLayout(false);
    }
}
