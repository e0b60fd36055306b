/*
 * Exposes PowerPoint actions to script callers through a COM-visible class. The actions cover
 * copying the selection, typing text into a shape or a new text box, inserting downloaded images
 * and videos, running VBA text and embedding a browser control. They all act through the shared
 * Globals.PPTApp on the active window's slide or selection. The insert methods download with the
 * inherited DownLoad, add the file to the slide, cap its size to the slide, center it and then
 * delete the temporary file.
 */
using AntdUI;
using Library;
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Library.WebScript
{
    /// <summary>
    /// AutoDual makes the public methods callable from COM clients, including late-bound script.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PPT : Base
    {
        public PPT()
        {
        }

        /// <summary>
        /// Copies according to the selection type: selected text is copied as text, several shapes
        /// as one range, and a single shape as a picture or as its text. Any other selection only
        /// shows a message, and COM errors are reported instead of thrown.
        /// </summary>
        public void CopySelect(string type = "")
        {

            var selection = Globals.PPTApp.ActiveWindow.Selection;

            try
            {
                if (selection.Type == PpSelectionType.ppSelectionText)
                {
                    selection.TextRange.Copy();
                }
                else if (selection.Type == PpSelectionType.ppSelectionShapes && selection.ShapeRange.Count > 1)
                {
                    // Several shapes are copied together; one copy each would leave only the last.
                    selection.ShapeRange.Copy();
                }
                else if (selection.Type == PpSelectionType.ppSelectionShapes)
                {
                    // The range holds a single shape here, so the loop copies at most once. A
                    // shape that is not a picture, text box or autoshape copies nothing and shows
                    // no message.
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape item in selection.ShapeRange)
                    {
                        if (item.Type == MsoShapeType.msoPicture)
                        {
                            item.Copy();

                        }
                        else if (item.Type == MsoShapeType.msoTextBox || item.Type == MsoShapeType.msoAutoShape)
                        {
                            // For text boxes and autoshapes only the text is copied, not the
                            // shape.
                            item.TextFrame.TextRange.Copy();
                        }
                    }
                }
                else
                {
                    ShowMessage("请选中需要复制的内容");
                }
            }
            catch (Exception err)
            {
                ShowMessage("复制内容失败：" + err.Message);
            }


        }

        public void Pasate()
        {


        }

        public void TypeText(string text)
        {
            try
            {
                Slide sheet = Globals.PPTApp.ActiveWindow.View.Slide;
                var shape = Globals.PPTApp.ActiveWindow.Selection;

                if (shape.Type != PpSelectionType.ppSelectionNone)
                {

                    // Only the first selected shape is checked and written; any other selected
                    // shapes are left unchanged.
                    if (shape.ShapeRange[1].Type != MsoShapeType.msoAutoShape && shape.ShapeRange[1].Type != MsoShapeType.msoTextBox && shape.ShapeRange[1].Type != MsoShapeType.msoPlaceholder)
                    {
                        alert("请选中一个文本框再执行输入");

                        return;
                    }

                    // Assigning Text replaces all the text already in the shape.
                    shape.ShapeRange[1].TextFrame.TextRange.Text = text;
                }
                else
                {
                    // With nothing selected, a new 400 by 400 point box is placed at 100,100, and
                    // the AutoSize setting then fits the shape to its text.
                    var textbox = sheet.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 100, 100, 400, 400);
                    textbox.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
                    textbox.TextFrame.TextRange.Text = text;
                }
            }
            catch (Exception err)
            {
                ShowMessage("输入文本失败：" + err.Message);
            }

        }


        public async Task InsertImage(string url, string ref_, string cookie)
        {
            
            PPT tr = this;
            try
            {
                var res = await tr.DownLoad(url,ref_,cookie);
                // An empty temp file name means the download failed, and nothing is added to the
                // slide.
                if (string.IsNullOrEmpty(res.TempFileName))
                {
                    tr.alert("插入图片失败：");

                    return;
                }

                var temp_img = res.TempFileName;
                var file_type = res.TempFileType;
                Slide sheet = Globals.PPTApp.ActiveWindow.View.Slide;
                var window_width = Globals.PPTApp.ActivePresentation.PageSetup.SlideWidth;
                var window_height = Globals.PPTApp.ActivePresentation.PageSetup.SlideHeight;
                Microsoft.Office.Interop.PowerPoint.Shape shape;
                try
                {
                    // When the downloaded type or the file extension matches one of the two
                    // looked-up strings, the file goes through BKFile.Webp2Png. The returned path
                    // is then the one inserted and deleted.
                    if (file_type == StringLookup.cdw(-2064152024) || Path.GetExtension(res.TempFileName).ToLower() == StringLookup.cdw(-2064151008))
                    {
                        temp_img = BKFile.Webp2Png(temp_img);
                    }

                    // LinkToFile false and SaveWithDocument true embed the picture, so the temp
                    // file is no longer needed. Width and height of -1 keep the picture's native
                    // size.
                    shape = sheet.Shapes.AddPicture(
                           temp_img
                           , MsoTriState.msoFalse, MsoTriState.msoTrue,
                           100, 100, -1, -1);

                    // Each dimension is capped to the slide on its own; for example, a picture
                    // 1200 points wide on a 960-point slide is set to 960 wide.
                    if (shape.Width > window_width)
                    {
                        shape.Width = window_width;
                    }
                    if (shape.Height > window_height)
                    {
                        shape.Height = window_height;
                    }

                    // Centering uses the final size: a 400-point width on a 960-point slide gives
                    // Left = (960 - 400) / 2 = 280.
                    shape.Left = (window_width - shape.Width) / 2;
                    shape.Top = (window_height - shape.Height) / 2;
                    tr.toast("已插入图片");

                }
                catch (Exception err)
                {

                    Log.Err(err, true);
                    tr.alert("插入图片失败：" + temp_img);
                }
                finally
                {
                    // The loading indicator is hidden whether insertion succeeds or fails. The
                    // outer catch also hides it for errors from the download or the slide lookup.
                    Loading.Hide();

                }

                // The file is removed even when AddPicture failed, because the catch above handles
                // that error.
                if (File.Exists(temp_img))
                {
                    File.Delete(temp_img);
                }
            }
            catch (Exception ex)
            {
                Loading.Hide();
                Log.Err(ex, true);
            }
        }

        /// <summary>
        /// Follows the same download, insert, cap, center and delete steps as InsertImage, but uses
        /// AddMediaObject2 and does no conversion. A failed download shows TempFileType in the
        /// alert.
        /// </summary>
        public async Task InsertVideo(string url, string ref_, string cookie)
        {
            PPT tr = this;
            var res = await tr.DownLoad(url, ref_, cookie);
            if (string.IsNullOrEmpty(res.TempFileName))
            {
                tr.alert("插入视频失败：" + res.TempFileType);

                return;
            }

            var temp_img = res.TempFileName;
            Slide sheet = Globals.PPTApp.ActiveWindow.View.Slide;
            var window_width = Globals.PPTApp.ActivePresentation.PageSetup.SlideWidth;
            var window_height = Globals.PPTApp.ActivePresentation.PageSetup.SlideHeight;
            Microsoft.Office.Interop.PowerPoint.Shape shape;
            try
            {
                // The media is embedded at its native size, as pictures are, and is then capped
                // and centered against the slide.
                shape = sheet.Shapes.AddMediaObject2(
                       temp_img
                       , MsoTriState.msoFalse, MsoTriState.msoTrue,
                       100, 100, -1, -1);

                if (shape.Width > window_width)
                {
                    shape.Width = window_width;
                }
                if (shape.Height > window_height)
                {
                    shape.Height = window_height;
                }

                shape.Left = (window_width - shape.Width) / 2;
                shape.Top = (window_height - shape.Height) / 2;
                tr.toast("已插入视频");

            }
            catch (Exception err)
            {

                Log.Err(err, true);
                tr.alert("插入视频失败：" + temp_img);
            }
            finally
            {
                Loading.Hide();

            }

            if (File.Exists(temp_img))
            {
                File.Delete(temp_img);
            }
        }





        /// <summary>
        /// Loads vbaText as a new standard module and runs the macro named by excIndex through
        /// Application.Run, all inside Globals.RunOnSAT.
        /// </summary>
        public void ExecuteVBAText(string vbaText, string excIndex)
        {
            Globals.RunOnSAT(() =>
            {
                var myvba = DynamicCode(vbaText);
                myvba.ExecMethod("Run", excIndex);
            });

        }

        public void InsertWebBrowser(int width, int height,string url) {
            Globals.RunOnSAT(() =>
            {
                // A null result, when the OLE object is not a Control, skips navigation.
                Control con = AddWebOCX(width, height);
                if (con != null)
                {
                    Globals.NavigateUrl(con, url);
                }
            });
        }

        /// <summary>
        /// 把 VBA 代码装入演示文稿的工程，返回能调用 PowerPoint 方法（Run 宏名）的对象
        /// </summary>
        internal VbaCode DynamicCode(string code)
        {
            // Each call adds another module to the active project, and nothing here removes it.
            Microsoft.Vbe.Interop.VBComponent module = Globals.PPTApp.VBE.ActiveVBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
            module.CodeModule.AddFromString(code);
            // The returned object holds no reference to the module, because Run finds macros by
            // name.
            return new VbaCode();
        }

        internal class VbaCode
        {
            public object ExecMethod(string method, string argument)
            {
                // Only "Run" is accepted; any other method name throws MissingMethodException.
                if (method != "Run") throw new MissingMethodException("PowerPoint", method);
                return Globals.PPTApp.Run(argument);
            }
        }

        /// <summary>
        /// 在当前幻灯片中央放一个网页浏览器控件（w×h 磅），返回控件
        /// </summary>
        internal Control AddWebOCX(int width, int height)
        {
            Slide slide = Globals.PPTApp.ActiveWindow.View.Slide;
            // The slide sizes are floats, so the halving is float division: a 960-point slide with
            // a 640-point control gives a left of 160.
            float left = (Globals.PPTApp.ActivePresentation.PageSetup.SlideWidth - width) / 2, top = (Globals.PPTApp.ActivePresentation.PageSetup.SlideHeight - height) / 2;
            Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes.AddOLEObject(left, top, width, height, "Shell.Explorer.2");
            return shape.OLEFormat.Object as Control;
        }
    }
}
