using System;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;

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

        /// <summary>新建（若没有）插件目录下的子目录，返回其路径（末尾带分隔符）</summary>
        public static string CreateChildDir(string Name)
        {
            string dir = AddPath(Name);
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>插件目录下的相对路径（可用“\”分隔）的完整路径</summary>
        public static string AddPath(string RelativePath)
        {
            return Path.Combine(Info.AppPath, RelativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>系统临时目录中一个新文件名：前缀、随机名和扩展名</summary>
        public static string CreateSystemTempFile(string Prefix, string Extension)
        {
            return Path.Combine(Path.GetTempPath(), Prefix + Guid.NewGuid().ToString("N") + Extension);
        }

        /// <summary>读取插件目录下 Json 目录中 Name.json，没有时为默认值</summary>
        public static T ReadJson<T>(string Name)
        {
            string file = Path.Combine(CreateChildDir("Json"), Name + ".json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : default(T);
        }

        /// <summary>把对象写入插件目录下 Json 目录中 Name.json</summary>
        public static void WriteJson(string Name, object Value)
        {
            File.WriteAllText(Path.Combine(CreateChildDir("Json"), Name + ".json"), JsonConvert.SerializeObject(Value, Formatting.Indented));
        }

        /// <summary>读入图片文件为位图（不占用文件）</summary>
        public static Bitmap SaveFromPath(string Path)
        {
            using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(Path))))
            {
                return new Bitmap(image);
            }
        }
    }
}
