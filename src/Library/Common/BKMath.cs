/*
 * Numeric helpers: random light colours, lenient text-to-number parsing that falls back to 0, and
 * conversion between integers and Chinese numerals. NumberToChinese works in four-digit groups
 * (units, ten-thousands, hundred-millions), and ChineseToNumber gathers digits and units into
 * group totals.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;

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
            // Parsing uses the invariant culture, so "1.5" reads as 1.5 under any system locale.
            // Null, blank or invalid text gives 0.
            return double.TryParse(Str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0;
        }

        /// <summary>文本转整数（小数部分舍去），无法转换时为 0</summary>
        public static int Str2Int(string Str)
        {
            return (int)Str2Double(Str);
        }

        /// <summary>文本转单精度小数，无法转换时为 0</summary>
        public static float Str2Float(string Str)
        {
            return (float)Str2Double(Str);
        }

        private const string Digits = "零一二三四五六七八九";

        /// <summary>整数写成中文数字：123 为“一百二十三”，10～19 省去“一十”的“一”</summary>
        public static string NumberToChinese(int Number)
        {
            if (Number == 0) return "零";
            if (Number < 0) return "负" + NumberToChinese(-Number);
            string[] units = { "", "十", "百", "千" }, sections = { "", "万", "亿" };
            string result = string.Empty;
            bool zero = false;
            for (int s = 2; s >= 0; s--)
            {
                // s = 2, 1, 0 picks the hundred-million, ten-thousand and unit groups; for
                // example, 10000500 gives parts 0, 1000 and 500.
                int part = Number / (int)Math.Pow(10000, s) % 10000;
                if (part == 0) { zero = result.Length > 0; continue; }
                // A 零 goes between groups after a skipped zero group, or when this group has fewer
                // than four digits, so 10000500 becomes 一千万零五百.
                if (result.Length > 0 && (zero || part < 1000)) result += "零";
                zero = false;
                bool started = false, gap = false;
                for (int i = 3; i >= 0; i--)
                {
                    int digit = part / (int)Math.Pow(10, i) % 10;
                    // A zero sets gap only after a nonzero digit, so 1005 gives 一千零五, and trailing
                    // zeros add nothing.
                    if (digit == 0) { gap = started; continue; }
                    if (gap) result += "零";
                    (started, gap) = (true, false);
                    result += Digits[digit] + units[i];
                }
                result += sections[s];
            }
            // Only a leading 一十 is shortened, so 15 becomes 十五 while 115 stays 一百一十五.
            return result.StartsWith("一十") ? result.Substring(1) : result;
        }

        /// <summary>中文数字转整数：“一百二十三”“两千”“十五”或逐位的“二〇二四”，阿拉伯数字照读</summary>
        public static int ChineseToNumber(string Text)
        {
            Text = (Text ?? string.Empty).Trim().Replace('〇', '零').Replace('两', '二');
            if (int.TryParse(Text, out int plain)) return plain;
            // Two or more bare digit characters are read digit by digit, so 二〇二四 (after 〇 becomes
            // 零) gives 2024.
            if (Text.Length > 1 && Text.All(c => Digits.IndexOf(c) >= 0)) return int.Parse(string.Concat(Text.Select(c => Digits.IndexOf(c))));
            long total = 0, section = 0, number = 0;
            foreach (char c in Text)
            {
                int digit = Digits.IndexOf(c);
                int unit = "十百千".IndexOf(c);
                // A unit multiplies the pending digit, or 1 when none is pending. For 十五, 十 adds
                // 10, 五 stays pending and is added at the end, giving 15. 万 scales the current
                // group and 亿 scales everything gathered so far.
                if (digit >= 0) number = digit;
                else if (unit >= 0) { section += (number == 0 ? 1 : number) * (int)Math.Pow(10, unit + 1); number = 0; }
                else if (c == '万') { total += (section + number) * 10000; section = number = 0; }
                else if (c == '亿') { total = (total + section + number) * 100000000; section = number = 0; }
            }
            return (int)(total + section + number);
        }
    }
}
