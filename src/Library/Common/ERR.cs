/*
 * A result enum with the single value Cancel, plus an extension that gives its Chinese text; any
 * other value falls back to its enum name.
 */
namespace Library.Common
{
    /// <summary>
    /// 操作结果
    /// </summary>
    public enum ERR
    {
        Cancel
    }

    public static class ERRExtensions
    {
        /// <summary>结果的中文说明</summary>
        public static string ToLocalText(this ERR Err)
        {
            return Err == ERR.Cancel ? "已取消" : Err.ToString();
        }
    }
}
