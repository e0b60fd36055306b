using System;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Word;
using Library.Common;
using System.Drawing;
using System.IO;
namespace Library.Word
{
	internal class ToImage2
	{
		private static object item;
		private static object item2;
		private static dynamic item3;
		private static dynamic item4;
		private static dynamic item5;

		private static string baseImageFilePath;

		private static Pages totalPageCount;

		public static void Done(object inputtype, object pagechar, object backColor, object dpi, object outtype)
		{
			try
			{
				item = inputtype;
				item2 = pagechar;
				item3 = backColor;
				item4 = dpi;
				item5 = outtype;
				dynamic applicationUIService = Activator.CreateInstance(Type.GetTypeFromProgID("JJPro.JJToolbox"));
				dynamic selectedItem = applicationUIService.ToolbarGetChecked(0, "addinUI.tbimg", 0, "BaseImagePath");
				// No base path selected: nothing is exported and the path is cleared.
				if (selectedItem == null)
				{
					baseImageFilePath = string.Empty;
					return;
				}

				baseImageFilePath = selectedItem.DocumentProps.ActiveDocument.GetValue("\\", "\\");
				// The minute-level time stamp gives each run its own folder; two runs within the
				// same minute share one.
				baseImageFilePath = baseImageFilePath + "\\" + Globals.WordApp.ActiveDocument.Name + "_" + DateTime.Now.ToString("MMddHHmm") + "\\";

				if (!Directory.Exists(baseImageFilePath))
				{
					Directory.CreateDirectory(baseImageFilePath);
				}

				totalPageCount = Globals.WordApp.ActiveDocument.ActiveWindow.ActivePane.Pages;
				TimeTracker.StartTime();
				if ((string)inputtype == "所有页")
				{
					int count = totalPageCount.Count;
					// Word page numbers are 1-based, so the upper bound is count + 1.
					Parallel.For(1, count + 1, (int e) =>
					{
						ToImage2.ExportPage(e);
					});
				}
				else
				{
					// Each piece is read as a page number (spaces around it allowed), since the
					// Pages indexer takes an int.
					string[] array = ((string)pagechar).Split(',');
					Parallel.ForEach(array, (string e) =>
					{
						ToImage2.ExportPage(int.Parse(e));
					});
				}

				double num = TimeTracker.EndTime(true);
				CToast.Success($"成功导出;用时 {num}s");
				System.Diagnostics.Process.Start(ToImage2.baseImageFilePath);
			}
			catch (Exception ex)
			{
				// Errors are logged, so a failure stops the run without a toast or opening the
				// folder.
				Log.Err(ex, true);
			}
		}

        private static void ExportPage(object item)
        {
            try
            {
                Microsoft.Office.Interop.Word.Application wordApp = Globals.WordApp;
                wordApp.StatusBar = "程序处理中,页号:" + item + "...";
                // The page key is an int page number, for all pages and for a page list alike.
                Microsoft.Office.Interop.Word.Page page = ToImage2.totalPageCount[(dynamic)item];
                MemoryStream memoryStream = new MemoryStream((byte[])Convert.ChangeType((object)page.EnhMetaFileBits, typeof(byte[])));
                try
                {
                    System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
                    try
                    {
						int num_1;
						int num;
						if (image.Width > image.Height)
                        {
                            // Landscape page: width is the larger side, scaled by 1754/1240; with
                            // item4 = 1240 that gives 1754 x 1240 pixels. The ratio is close to
                            // the long-to-short side ratio of a portrait page.
                            num_1 = (int)(ToImage2.item4 * 1754 / 1240);
                            num = (int)ToImage2.item4;
                        }
                        else
                        {
                            // Portrait page: item4 sets the width and the height is item4 * 1754 /
                            // 1240, so 1240 gives 1240 x 1754.
                            num_1 = (int)ToImage2.item4;
                            num = (int)(ToImage2.item4 * 1754 / 1240);
                        }
                        Bitmap bitmap = new Bitmap(num_1, num);
                        try
                        {
                            // The value from the backColor parameter (item3) becomes the stored
                            // resolution here; the pixel size comes from item4.
                            bitmap.SetResolution(ToImage2.item3, ToImage2.item3);
                            Graphics graphics = Graphics.FromImage(bitmap);
                            try
                            {
                                // The metafile may leave areas undrawn, so the canvas is filled
                                // white first; otherwise those areas stay transparent in Png and
                                // Gif and come out black in Jpeg.
                                graphics.Clear(System.Drawing.Color.White);
                                graphics.DrawImage(image, 0, 0, num_1, num);
                            }
                            finally
                            {
                                if (graphics != null)
                                {
                                    graphics.Dispose();
                                }
                            }
                            System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                            // Values other than Jpeg, Png, Gif and Bmp keep the Jpeg encoder, but
                            // the file extension still uses the raw item5 text.
                            string a = ToImage2.item5.ToString().Trim() as string;
                            if (a != null)
                            {
                                if (!(a == ("Jpeg")))
                                {
                                    if (a == ("Png"))
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                                    }
                                    else if (a == ("Gif"))
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                                    }
                                    else if (a == ("Bmp"))
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                                    }
                                }
                                else
                                {
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                                }
                            }
                            // The file is named after the page key, so "3" and "3" in a custom
                            // list write the same file.
                            bitmap.Save(ToImage2.baseImageFilePath + item + ("." + ToImage2.item5), imageFormat);
                        }
                        finally
                        {
                            bitmap.Dispose();
                        }
                    }
                    finally
                    {
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    }
                }
                finally
                {
                    memoryStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Each page logs its own failure, so the other pages still export.
                Log.Err(ex, true);
            }
        }
    }
}
