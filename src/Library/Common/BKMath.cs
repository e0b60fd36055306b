using System;
using System.Drawing;
using System.Globalization;

namespace Library.Common
{
    /// <summary>
    /// 数值转换
    /// </summary>
    public static class BKMath
    {
        private static readonly Random Rnd = new Random();

        /// <summary>随机浅色（各分量 160～255）</summary>
        public static Color GetLightRandomColor()
        {
            return Color.FromArgb(Rnd.Next(160, 256), Rnd.Next(160, 256), Rnd.Next(160, 256));
        }

        /// <summary>文本转小数，无法转换时为 0</summary>
        public static double Str2Double(string Str)
        {
            return double.TryParse(Str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0;
        }

        /// <summary>文本转整数（小数部分舍去），无法转换时为 0</summary>
        public static int Str2Int(string Str)
        {
            return (int)Str2Double(Str);
        }
    }
}
