/*
 * Turns named icon-font glyphs into PNG images and caches each one on disk in a folder for its
 * type. Image uses the cached PNG when there is one; otherwise DrawImage loads the font file into
 * a shared private font collection and builds one 40-point font. It also measures every glyph in
 * the dictionary to get one canvas size that all icons share. genimg centres the glyph in grey on
 * that canvas, stores a brightened accent colour for the id in the "icon" JSON settings and on
 * matching XButton box items, then saves the PNG and reads it back. The three static fields are
 * set on first draw and then reused by every later call.
 */
using Library.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

namespace Library
{
    /// <summary>
    /// 自定义字体图标
    /// </summary>
    public class FontIcon
    {
        #region 字体图标对应字典

        /// <summary>
        /// 字体图标对应字典
        /// </summary>
        public static Dictionary<string, string> uicons = new Dictionary<string, string>
        {
            { "uil-accessible-icon-alt","" },
            { "uil-adobe","" },
            { "uil-agent","" },
            { "uil-airplay","" },
            { "uil-app-store","" },
            { "uil-app-store-ios","" },
            { "uil-apple","" },
            { "uil-arrow-from-right","" },
            { "uil-backup","" },
            { "uil-battery-bolt","" },
            { "uil-battery-half","" },
            { "uil-bell","" },
            { "uil-bell-school","" },
            { "uil-bill","" },
            { "uil-bitcoin-circle","" },
            { "uil-bluetooth-b","" },
            { "uil-bold","" },
            { "uil-book","" },
            { "uil-box","" },
            { "uil-briefcase","" },
            { "uil-browser","" },
            { "uil-bug","" },
            { "uil-calculator","" },
            { "uil-calender","" },
            { "uil-calender-slash","" },
            { "uil-car-sideview","" },
            { "uil-celcius","" },
            { "uil-chart-pie","" },
            { "uil-check-circle","" },
            { "uil-check-circle-alt","" },
            { "uil-chrome","" },
            { "uil-clock","" },
            { "uil-clock-eight","" },
            { "uil-clock-five","" },
            { "uil-clock-four","" },
            { "uil-clock-nine","" },
            { "uil-clock-one","" },
            { "uil-clock-seven","" },
            { "uil-clock-six","" },
            { "uil-clock-ten","" },
            { "uil-clock-three","" },
            { "uil-clock-two","" },
            { "uil-comment","" },
            { "uil-comment-edit","" },
            { "uil-comment-exclamation","" },
            { "uil-comment-slash","" },
            { "uil-compass","" },
            { "uil-copy","" },
            { "uil-credit-card","" },
            { "uil-dice-five","" },
            { "uil-dice-four","" },
            { "uil-dice-one","" },
            { "uil-dice-six","" },
            { "uil-dice-three","" },
            { "uil-dice-two","" },
            { "uil-dna","" },
            { "uil-dollar-sign-alt","" },
            { "uil-download-alt","" },
            { "uil-eject","" },
            { "uil-ellipsis-v","" },
            { "uil-envelope","" },
            { "uil-exchange","" },
            { "uil-exclamation-circle","" },
            { "uil-expand-arrows","" },
            { "uil-expand-arrows-alt","" },
            { "uil-exposure","" },
            { "uil-fast-mail","" },
            { "uil-file","" },
            { "uil-file-alt","" },
            { "uil-file-check","" },
            { "uil-file-check-alt","" },
            { "uil-focus-target","" },
            { "uil-food","" },
            { "uil-fonts","" },
            { "uil-ghost","" },
            { "uil-github","" },
            { "uil-glass","" },
            { "uil-globe","" },
            { "uil-google","" },
            { "uil-google-play","" },
            { "uil-graph","" },
            { "uil-graph-bar","" },
            { "uil-grid","" },
            { "uil-heart","" },
            { "uil-heart-break","" },
            { "uil-heart-rate","" },
            { "uil-heart-sign","" },
            { "uil-ice-cream","" },
            { "uil-image-upload","" },
            { "uil-info-circle","" },
            { "uil-instagram","" },
            { "uil-instagram-alt","" },
            { "uil-key-skeleton-alt","" },
            { "uil-laptop","" },
            { "uil-left-arrow-from-left","" },
            { "uil-letter","" },
            { "uil-lightbulb","" },
            { "uil-line-spacing","" },
            { "uil-list-ol","" },
            { "uil-lock","" },
            { "uil-lock-alt","" },
            { "uil-lock-open-alt","" },
            { "uil-mailbox-alt","" },
            { "uil-map-marker-minus","" },
            { "uil-map-marker-plus","" },
            { "uil-map-signs","" },
            { "uil-medical-drip","" },
            { "uil-medkit","" },
            { "uil-meeting-board","" },
            { "uil-microchip-line","" },
            { "uil-mobile-android","" },
            { "uil-money-bill-stack","" },
            { "uil-monitor-heart-rate","" },
            { "uil-monitor-heart-rate-slash","" },
            { "uil-moon","" },
            { "uil-padlock","" },
            { "uil-palette","" },
            { "uil-phone-slash","" },
            { "uil-picture","" },
            { "uil-platform","" },
            { "uil-popcorn","" },
            { "uil-power","" },
            { "uil-presentation","" },
            { "uil-printer","" },
            { "uil-puzzle-piece","" },
            { "uil-qrcode-scan","" },
            { "uil-real-estate","" },
            { "uil-rocket","" },
            { "uil-rss","" },
            { "uil-rss-alt","" },
            { "uil-save","" },
            { "uil-scenery","" },
            { "uil-schedule","" },
            { "uil-scroll","" },
            { "uil-scroll-h","" },
            { "uil-search","" },
            { "uil-server-network","" },
            { "uil-servers","" },
            { "uil-share-alt","" },
            { "uil-sign-left","" },
            { "uil-sign-out-alt","" },
            { "uil-silent-mode","" },
            { "uil-sliders-v","" },
            { "uil-slack","" },
            { "uil-slash","" },
            { "uil-smile","" },
            { "uil-snapchat","" },
            { "uil-snow-flake","" },
            { "uil-sort","" },
            { "uil-sport","" },
            { "uil-square-shape","" },
            { "uil-stop-circle","" },
            { "uil-stopwatch","" },
            { "uil-subject","" },
            { "uil-television","" },
            { "uil-temperature","" },
            { "uil-text-fields","" },
            { "uil-thermometer","" },
            { "uil-thumbs-up","" },
            { "uil-toggle-on","" },
            { "uil-tornado","" },
            { "uil-trash-alt","" },
            { "uil-truck","" },
            { "uil-truck-loading","" },
            { "uil-twitter","" },
            { "uil-unlock","" },
            { "uil-upload","" },
            { "uil-user","" },
            { "uil-user-check","" },
            { "uil-users-alt","" },
            { "uil-vimeo","" },
            { "uil-vuejs","" },
            { "uil-walking","" },
            { "uil-washer","" },
            { "uil-weight","" },
            { "uil-whatsapp","" },
            { "uil-windows","" },
            { "uil-wind-turbine","" },
            { "uil-youtube","" },
        };
        #endregion
        /// <summary>
        /// Kept in a static field for the whole process, because the Font created from its first
        /// family depends on this collection.
        /// </summary>
        private static System.Drawing.Text.PrivateFontCollection privateFonts = null;
        /// <summary>
        /// Created once, on the first successful draw, and reused afterwards; its 40-point size
        /// also sets the size of every generated image.
        /// </summary>
        private static Font fontawesome = null;
        /// <summary>
        /// Largest width and height over all glyphs at the shared font size, so every icon gets the
        /// same canvas whatever its own glyph size.
        /// </summary>
        private static SizeF fontawesomeMaxSize = SizeF.Empty;
        /// <summary>
        /// 通过字体图标获取图片
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Image Image(string id, string type)
        {
            // Any exception from the file check, the drawing or the load is logged and turns into
            // a null image, so callers must be ready for null.
            try
            {
                // The cache path is the directory returned by BKFile.CreateChildDir for
                // "{type}Image" with "{id}.png" added, the same expression genimg writes to, so
                // the two must stay in step.
                if (!new FileInfo(BKFile.CreateChildDir($"{type}Image") + $"{id}.png").Exists)
                {
                    // On a cache miss the icon is drawn and written to disk. An id missing from
                    // uicons makes the dictionary lookup inside DrawImage throw, which is caught
                    // below and gives null.
                    return DrawImage(id, type);
                }
                else
                {
                    // On a cache hit the PNG is loaded as it is, read into memory so the file is
                    // not held open and a later drawing can write it again. The accent colour and
                    // button colours are only written when the icon is drawn, not here.
                    return BKFile.SaveFromPath(BKFile.CreateChildDir($"{type}Image") + $"{id}.png");
                }
            }
            catch (Exception ex)
            {
                // Logs the failure before returning null.
                Log.Err(ex, true);
                return null;
            }
        }
        /// <summary>
        /// 绘制图片方式
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Image DrawImage(string id,string type)
        {
            #region 添加字体图标
            //1、需要声明一个变量 System.Drawing.Text.PrivateFontCollection；并且不可以释放，或则加载
            // A collection that got no font is loaded again, so a later call can succeed.
            if (privateFonts == null || privateFonts.Families.Length == 0)
            {
                //2、为私有字体集合添加字体
                privateFonts = new System.Drawing.Text.PrivateFontCollection();
                // Once the font file is loaded, later calls reuse this collection.
                privateFonts.AddFontFile(BKFile.AddPath(@"fonts\unicons.ttf"));

                // Checks that the font file actually provided a family; the collection stays empty
                // in that case, so the guard above reloads it on the next call.
                if (privateFonts.Families.Length == 0)
                {
                    // Shown on every failed call, and it blocks the calling thread until the user
                    // closes it.
                    MessageBox.Show("添加字体图标失败，缺少字体文件，请联系客服人员进行处理", "一键魔盒", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // No icon can be drawn without the font.
                    return null;
                }

            }
            // Only the first family is used, so the glyphs must all come from that one font file.
            System.Drawing.FontFamily fontFamily = privateFonts.Families[0];

            #endregion
            // The font and the shared canvas size are computed together once; later calls skip the
            // measuring loop entirely.
            if (fontawesome == null)
            {
                fontawesome = new Font(fontFamily, 40, FontStyle.Regular);
                //3、计算最大全集的size（用来绘制的时候确定边界）
                System.Drawing.SizeF maxSize = System.Drawing.SizeF.Empty;
                // The 1×1 bitmap only supplies a Graphics object for measuring; nothing is drawn
                // on it.
                using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
                {
                    // Every glyph in the dictionary is measured, not just the requested one, so
                    // the canvas fits the largest. For example, sizes 50×60 and 55×58 give 55×60.
                    foreach (String icon in uicons.Values)
                    {
                        SizeF size = g.MeasureString(icon, fontawesome);
                        if (size.Width > maxSize.Width)
                            maxSize.Width = size.Width;
                        if (size.Height > maxSize.Height)
                            maxSize.Height = size.Height;
                    }
                }
                // Stored as floats; genimg receives them truncated to int, so 55.7 becomes a
                // 55-pixel-wide canvas.
                fontawesomeMaxSize = maxSize;
            }

            //4、根据图标生成图片
            return genimg(id, type, fontawesome, uicons[id], (int)fontawesomeMaxSize.Width, (int)fontawesomeMaxSize.Height, Color.FromArgb(0x52, 0x52, 0x52), Color.FromArgb(0x5a, 0x64, 0xea));
        }

        /// <summary>
        /// 通过绘制方式，生成图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="font"></param>
        /// <param name="text"></param>
        /// <param name="pwidth"></param>
        /// <param name="pheight"></param>
        /// <param name="foreground"></param>
        /// <param name="background"></param>
        /// <returns></returns>
        static Image genimg(string id, string type, Font font, String text, int pwidth, int pheight, Color foreground, Color background)
        {
            // The canvas and its Graphics are disposed when the block ends; the image returned is
            // a separate bitmap read from the saved file.
            using (Bitmap canvas = new Bitmap(pwidth, pheight))
            using (Graphics g = Graphics.FromImage(canvas))
            {
                //绘制文字时对文字进行消除锯齿处理（这对图片的细节处理有一定帮助）
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                //计算文字的size（让icon文字向中间靠）
                SizeF size = g.MeasureString(text, font);
                //计算绘制的inset
                SizeF inset = new SizeF((pwidth - size.Width) / 2, (pheight - size.Height) / 2);
                //定义文字的起始坐标点
                PointF origin = new PointF(inset.Width, inset.Height);
                //最终的颜色
                using (SolidBrush opaqueBrush = new SolidBrush(foreground))
                {
                    //用最终颜色绘制单位图片
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;//ClearTypeGridFit ClearType 显示的文本不会用于动画。
                    // The glyph starts at the centring inset. For example, a canvas 55 wide and a
                    // glyph 45 wide gives an inset of 5 on each side. The layout rectangle uses
                    // the full canvas size, so text is not clipped by the rectangle before
                    // reaching the canvas edge.
                    g.DrawString(text, font, opaqueBrush, new RectangleF(origin.X, origin.Y, pwidth, pheight));//text指的就是文本内容，RectangleF参考坐标轴

                    // The background colour is not painted; it only feeds this accent. Traced:
                    // 0x5a,0x64,0xea is 90,100,234, luma ≈ 0.44, so the factor is 2, giving
                    // 180,200,255 (234×2 = 468 is capped) and the stored value "#b4c8ff".
                    var color = GetBrighterColor(background, 10);
                    // Each colour channel is written as two lowercase hex digits, giving "#rrggbb"
                    // keyed by the icon id.
                    settingModel setting = new settingModel
                    {
                        key = id,
                        value = $"#{color.R.ToString("x2")}{color.G.ToString("x2")}{color.B.ToString("x2")}"
                    };
                    // A null result from the "icon" JSON file is treated as an empty settings
                    // list.
                    var items = Common.BKFile.ReadJson<List<settingModel>>("icon");
                    if (items != null)
                    {
                        // The entry is matched on id alone, not type, so the same id drawn under
                        // two types shares one stored colour. A redraw replaces the first matching
                        // entry instead of adding another.
                        if (items.FindIndex(f => f.key == setting.key) > -1)
                        {
                            items[items.FindIndex(f => f.key == setting.key)] = setting;
                        }
                        else
                        {
                            items.Add(setting);
                        }

                    }
                    else
                    {
                        // Starts a new list holding only this icon's colour.
                        items = new List<settingModel> { setting };
                    }
                    // The whole list is written back on every draw, not just the changed entry.
                    Common.BKFile.WriteJson("icon", items);

                    // In-memory buttons are matched on both icon and type, unlike the JSON entry,
                    // so only boxes of this type get the new colour now.
                    foreach (XButton.BoxItem box in XButton.boxItems)
                    {
                        if (box.icon == id && box.type == type)
                        {
                            box.color = color;
                        }
                    }

                    //绘制Image方式，把图片写出到磁盘
                    string path = Library.Common.BKFile.CreateChildDir($"{type}Image") + $"{id}.png";
                    // The drawn canvas is written to that path and the returned bitmap read back
                    // from it, so the next Image call finds the cache file.
                    g.Flush();
                    // Overwrites any earlier PNG for this id and type.
                    canvas.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                    // The caller gets the bitmap loaded from disk rather than the canvas, which is
                    // disposed when the using block ends.
                    Bitmap bitmap = Library.Common.BKFile.SaveFromPath(path);
                    return bitmap;
                }
            }
        }

        /// <summary>
        /// 获取提亮的颜色
        /// </summary>
        /// <param name="currentColor"></param>
        /// <param name="increment"></param>
        /// <returns></returns>
        public static Color GetBrighterColor(Color currentColor, int increment)
        {
            // Scales each channel by one factor: colours with luma above 0.8 are multiplied by 0.5
            // and all others by 2. For example, white gives luma 1 and becomes 127,127,127. Any
            // exception is logged and returns Color.Empty.
            try
            {
                int r = currentColor.R;
                int g = currentColor.G;
                int b = currentColor.B;

                // 计算 Luma (基于感知亮度的加权公式)
                double luma = (0.299 * r + 0.587 * g + 0.114 * b) / 255;

                // 根据原始颜色的亮度调整变亮程度
                double lightenFactor = luma > 0.8 ? 0.5 : 2; // 亮色稍微提亮，暗色大幅提亮

                // 使用过滤器滤镜法增加亮度
                int newR = Math.Min(255, (int)(r * lightenFactor));
                // The cast truncates and Math.Min caps at 255; for example, a green of 150 doubles
                // to 300 and is stored as 255.
                int newG = Math.Min(255, (int)(g * lightenFactor));
                int newB = Math.Min(255, (int)(b * lightenFactor));

                // 返回变亮后的颜色
                return Color.FromArgb(255, newR, newG, newB); // 保持透明度为 255
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
                return Color.Empty;
            }
        }
        /// <summary>
        /// 读取图片
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tabFileName"></param>
        /// <returns></returns>
        static Image GetImage(string filename, string tabFileName)
        {
            // Looks the name up in the project's embedded resources; a missing name or a non-image
            // object ends in the catch below and returns null.
            try
            {
                object obj = Properties.Resources.ResourceManager.GetObject(filename);
                // A plain substring test, so any tab file name containing "bk-copy" takes the
                // redraw path.
                if (tabFileName.Contains("bk-copy"))
                {
                    // Throws InvalidCastException if the resource is not an Image, which the catch
                    // turns into null.
                    var imgBitmap = (Image)obj;

                    // 创建透明背景的图像
                    Bitmap transparentImage = new Bitmap(imgBitmap.Width, imgBitmap.Height);
                    using (Graphics g = Graphics.FromImage(transparentImage))
                    {
                        // 清除背景并绘制原始图像
                        g.Clear(Color.FromArgb(1, 255, 255, 255)); // 使用近乎透明的背景
                        g.DrawImage(imgBitmap, new Rectangle(0, 0, imgBitmap.Width, imgBitmap.Height));
                    }

                    // A new bitmap the caller owns, separate from the resource object.
                    return transparentImage;
                }
                else
                {
                    // Returns the resource object as it is, or null when no resource has that
                    // name.
                    return (Image)obj;
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
                return null;
            }

        }
    }
}
