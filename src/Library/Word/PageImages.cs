/*
 * Exports pages of the active Word document as image files into a new folder. Done copies its
 * options into static fields, finds a base folder through a late-bound toolbar object, builds a
 * timestamped output folder and caches the active pane's Pages collection. It then runs ExportPage
 * in parallel, either for every page or for the listed page numbers. ExportPage renders each
 * page's enhanced metafile onto a white bitmap sized from _shortSide and saves it as the page
 * number plus the _fileType extension. ExportPage reads the fields Done sets, so Done must run
 * first; exceptions in either are caught and passed to Log.Err.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Word;
using Library.Common;
using System.Drawing;
using System.IO;
namespace Library.Word
{
	internal class PageImages
	{
		/// <summary>
		/// Set by Done and read by every ExportPage call; _dpi and _shortSide are dynamic, so their
		/// arithmetic and conversions are resolved at run time.
		/// </summary>
		private static object _pageType;
		private static object _pageList;
		private static dynamic _dpi;
		private static dynamic _shortSide;
		private static dynamic _fileType;

		private static string _baseImageFilePath;

		/// <summary>
		/// Cached once so that all parallel ExportPage calls index the same Pages collection.
		/// </summary>
		private static Pages _pages;

		public static void Done(object pageType, object pageList, object dpi, object shortSide, object fileType)
		{
			try
			{
				_pageType = pageType;
				_pageList = pageList;
				_dpi = dpi;
				_shortSide = shortSide;
				_fileType = fileType;
				dynamic applicationUIService = Activator.CreateInstance(Type.GetTypeFromProgID("JJPro.JJToolbox"));
				// A null result means no toolbar item is checked; the base path is then cleared
				// and Done returns before any folder is made, any page is exported or any toast is
				// shown.
				dynamic selectedItem = applicationUIService.ToolbarGetChecked(0, "addinUI.tbimg", 0, "BaseImagePath");
				if (selectedItem == null)
				{
					_baseImageFilePath = string.Empty;
					return;
				}

				_baseImageFilePath = selectedItem.DocumentProps.ActiveDocument.GetValue("\\", "\\");
				// Gives base + "\" + document name + "_" + a month-day-hour-minute stamp + "\", so
				// two runs in the same minute share one folder and overwrite pages with the same
				// number.
				_baseImageFilePath = _baseImageFilePath + "\\" + Globals.WordApp.ActiveDocument.Name + "_" + DateTime.Now.ToString("MMddHHmm") + "\\";

				if (!Directory.Exists(_baseImageFilePath))
				{
					// CreateDirectory also creates any missing parent folders of the path.
					Directory.CreateDirectory(_baseImageFilePath);
				}

				_pages = Globals.WordApp.ActiveDocument.ActiveWindow.ActivePane.Pages;
				TimeTracker.StartTime();
				if ((string)pageType == "所有页")
				{
					int count = _pages.Count;
					// The upper bound of Parallel.For is exclusive, so count + 1 covers the
					// 1-based pages; with 3 pages it calls ExportPage(1), (2) and (3).
					Parallel.For(1, count + 1, (int e) =>
					{
						ExportPage(e);
					});
				}
				else
				{
					// Each piece is read as a page number (spaces around it allowed), since the
					// Pages indexer takes an int.
					string[] array = ((string)pageList).Split(',');
					Parallel.ForEach(array, (string e) =>
					{
						// int.Parse runs outside ExportPage's own try, so an empty or non-numeric
						// piece such as in "1,,3" surfaces as an AggregateException that the outer
						// catch logs, skipping the toast and the folder opening.
						ExportPage(int.Parse(e));
					});
				}

				double num = TimeTracker.EndTime(true);
				CToast.Success($"成功导出;用时 {num}s");
				// Starting a folder path opens it in the Windows shell.
				System.Diagnostics.Process.Start(_baseImageFilePath);
			}
			catch (Exception ex)
			{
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
                Microsoft.Office.Interop.Word.Page page = _pages[(dynamic)item];
                // EnhMetaFileBits comes back as an object; it is converted to a byte array to back
                // the stream the image is read from.
                MemoryStream memoryStream = new MemoryStream((byte[])Convert.ChangeType((object)page.EnhMetaFileBits, typeof(byte[])));
                try
                {
                    // Image.FromStream needs its stream open for the image's lifetime, which is
                    // why the image is disposed before the stream.
                    System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
                    try
                    {
						int width;
						int height;
						// A square page has equal sides and takes the portrait branch.
						if (image.Width > image.Height)
                        {
                            // Landscape page: width is the larger side, scaled by 1754/1240; with
                            // _shortSide = 1240 that gives 1754 x 1240 pixels. The ratio is close
                            // to the long-to-short side ratio of a portrait page.
                            width = (int)(_shortSide * 1754 / 1240);
                            height = (int)_shortSide;
                        }
                        else
                        {
                            // Portrait page: _shortSide sets the width and the height is
                            // _shortSide * 1754 / 1240, so 1240 gives 1240 x 1754.
                            width = (int)_shortSide;
                            height = (int)(_shortSide * 1754 / 1240);
                        }
                        Bitmap bitmap = new Bitmap(width, height);
                        try
                        {
                            // The dpi becomes the stored resolution here; the pixel size comes
                            // from _shortSide.
                            bitmap.SetResolution(_dpi, _dpi);
                            Graphics graphics = Graphics.FromImage(bitmap);
                            try
                            {
                                // Clearing to white keeps transparent areas of the metafile from
                                // turning dark in formats without alpha, such as Jpeg.
                                graphics.Clear(System.Drawing.Color.White);
                                // The page is stretched to width x height whatever its own aspect
                                // ratio.
                                graphics.DrawImage(image, 0, 0, width, height);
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
                            // the file extension still uses the raw _fileType text.
                            string format = _fileType.ToString().Trim();
                            if (format != null)
                            {
                                if (!(format == "Jpeg"))
                                {
                                    if (format == "Png")
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                                    }
                                    else if (format == "Gif")
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                                    }
                                    else if (format == "Bmp")
                                    {
                                        imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                                    }
                                }
                                else
                                {
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                                }
                            }
                            // With _fileType "Png", page 3 is saved as the folder path + "3.Png".
                            bitmap.Save(_baseImageFilePath + item + ("." + _fileType), imageFormat);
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
                Log.Err(ex, true);
            }
        }
    }
}
