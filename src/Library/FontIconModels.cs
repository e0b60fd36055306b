/*
 * Data holders for one key/value setting and for a shared list of icon button entries.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Library
{
    /// <summary>
    /// 一条设置：键和值
    /// </summary>
    public class settingModel
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// 带图标的按钮：当前显示的图标按钮（图标、分类、颜色）
    /// </summary>
    public static class XButton
    {
        /// <summary>
        /// One list for the whole process; readonly fixes only the reference, so any caller can add
        /// or remove entries.
        /// </summary>
        public static readonly List<BoxItem> boxItems = new List<BoxItem>();

        public class BoxItem
        {
            public string icon;
            public string type;
            public Color color;
        }
    }
}
