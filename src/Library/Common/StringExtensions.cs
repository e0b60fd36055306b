/*
 * Adds IsNotEmpty to strings; whitespace-only text counts as not empty.
 */
namespace Library.Common
{
    public static class StringExtensions
    {
        /// <summary>不为 null 且不为空</summary>
        public static bool IsNotEmpty(this string Str)
        {
            return !string.IsNullOrEmpty(Str);
        }
    }
}
