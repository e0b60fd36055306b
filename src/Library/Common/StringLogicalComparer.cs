/*
 * Orders strings so that runs of digits compare by numeric value and all other characters compare
 * one at a time by UTF-16 value, which puts img9 before img10.
 */
namespace Library.Common
{
    /// <summary>
    /// 将数字部分为对象的值
    ///	例如，该实施将认为&quot;图像9.jpg&quot;和&quot;图像10.jpg&quot;是&quot;图像
    ///	。jpg&quot;小于&quot;图像10.jpg&quot;
    /// </summary>
    public class StringLogicalComparer
    {
        public StringLogicalComparer()
        {
        }

        /// <summary>
        /// Compares the two specified strings using the logical string comparison routine.
        /// </summary>
        public static int Compare(string s1, string s2)
        {
            // A null argument throws here when its Length is read.
            int len1 = s1.Length;
            int len2 = s2.Length;
            int i = 0; 
            int j = 0;

            while (i < len1 && j < len2)
            {
                char char1 = s1[i];
                char char2 = s2[j];

                // When both sides are at a digit, each whole run is read as a number and its index
                // moves past it; equal values such as 01 and 1 let the loop continue, so leading
                // zeros do not change the order.
                if (char.IsDigit(char1) && char.IsDigit(char2))
                {
                    long num1 = ExtractNumber(s1, ref i);
                    long num2 = ExtractNumber(s2, ref j);

                    if (num1 < num2)
                        return -1;

                    if (num1 > num2)
                        return 1;
                }
                else
                {
                    // Characters compare by UTF-16 value, so case matters and a digit facing a
                    // letter sorts before any ASCII letter.
                    if (char1 < char2)
                        return -1;

                    if (char1 > char2)
                        return 1;

                    i++;
                    j++;
                }
            }

            // If one string runs out first, the longer one sorts later, e.g. abc before abcd.
            if (i < len1)
                return 1;

            if (j < len2)
                return -1;

            return 0;
        }

        private static long ExtractNumber(string s, ref int index)
        {
            long num = 0;
            while (index < s.Length && char.IsDigit(s[index]))
            {
                // char.IsDigit also accepts other Unicode decimal digits, and GetNumericValue
                // gives their digit value; a run too long for long wraps around in the default
                // unchecked context.
                num = num * 10 + (int)char.GetNumericValue(s[index]);
                index++;
            }

            return num;
        }
    }
}
