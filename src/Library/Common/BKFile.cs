using System.IO;

namespace Library.Common
{
    /// <summary>
    /// 文件与目录操作
    /// </summary>
    public static class BKFile
    {
        /// <summary>新建一个空的临时目录，返回其路径（末尾不带分隔符）</summary>
        public static string CreateTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
