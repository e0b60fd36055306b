/*
 * File and folder helpers rooted in the plug-in folder (Info.AppPath) or the system temp folder.
 * AddPath turns a relative path into a full path, and CreateChildDir builds on it. ReadJson and
 * WriteJson keep settings as indented JSON in the Json child folder. The image helpers write
 * decoded or converted pictures to new files and return their paths.
 */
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
            // The returned path ends with a separator, so callers can append a file name directly.
            // CreateDirectory does nothing when the folder already exists.
            string dir = AddPath(Name);
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>插件目录下的相对路径（可用“\”分隔）的完整路径</summary>
        public static string AddPath(string RelativePath)
        {
            // Backslashes become the platform separator, so "Json\a.json" works anywhere. An
            // absolute RelativePath makes Path.Combine ignore Info.AppPath.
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
            // A missing file yields default(T), so reference types come back null and callers must
            // check for it. A file that exists but is not valid JSON makes JsonConvert throw.
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : default(T);
        }

        /// <summary>把对象写入插件目录下 Json 目录中 Name.json</summary>
        public static void WriteJson(string Name, object Value)
        {
            File.WriteAllText(Path.Combine(CreateChildDir("Json"), Name + ".json"), JsonConvert.SerializeObject(Value, Formatting.Indented));
        }

        /// <summary>把 data:image/...;base64, 图片存为临时 png 文件，返回路径</summary>
        public static string Base642Image(string DataUrl)
        {
            string file = CreateSystemTempFile("img", ".png");
            // Everything up to and including the first comma (the data: header) is dropped before
            // Base64 decoding. With no comma, IndexOf gives -1, so the whole string is decoded.
            using (Image image = Image.FromStream(new MemoryStream(Convert.FromBase64String(DataUrl.Substring(DataUrl.IndexOf(',') + 1)))))
            {
                image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        /// <summary>把 svg 文本存为临时 svg 文件，返回路径</summary>
        public static string SvgSave(string Svg)
        {
            string file = CreateSystemTempFile("img", ".svg");
            File.WriteAllText(file, Svg);
            return file;
        }

        /// <summary>把 webp 图片转为同名的 png 文件，返回其路径</summary>
        public static string Webp2Png(string WebpPath)
        {
            // The PNG is written next to the WebP file with the same base name.
            string png = Path.ChangeExtension(WebpPath, ".png");
            using (var image = SixLabors.ImageSharp.Image.Load(WebpPath))
            {
                SixLabors.ImageSharp.ImageExtensions.SaveAsPng(image, png);
            }
            return png;
        }

        /// <summary>运行插件目录下的程序（可用“\”分隔的相对路径），找不到或无法运行时为 null</summary>
        public static System.Diagnostics.Process CallSoft(string RelativePath, string Arguments)
        {
            string file = AddPath(RelativePath);
            // A missing file returns null without trying to start it. Only a Win32Exception from
            // Process.Start is logged and turned into null; other exceptions propagate.
            if (!File.Exists(file)) return null;
            try
            {
                return System.Diagnostics.Process.Start(file, Arguments);
            }
            catch (System.ComponentModel.Win32Exception Ex)
            {
                Log.Err(Ex, false);
                return null;
            }
        }

        /// <summary>解压 zip 包的全部文件到目录</summary>
        public static void ZipExeAllDeComp(string ZipPath, string Folder)
        {
            System.IO.Compression.ZipFile.ExtractToDirectory(ZipPath, Folder);
        }

        /// <summary>把目录中的全部文件移到另一个目录（没有源目录时不做什么）</summary>
        public static void MoveAllFiles(string From, string To)
        {
            // Only top-level files move and subfolders stay behind. File.Move throws if a file of
            // the same name already exists in To.
            if (!Directory.Exists(From)) return;
            Directory.CreateDirectory(To);
            foreach (string file in Directory.GetFiles(From))
            {
                File.Move(file, Path.Combine(To, Path.GetFileName(file)));
            }
        }

        /// <summary>删除目录及其中全部内容</summary>
        public static void DeleteFolder(string Folder)
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        /// <summary>读入图片文件为位图（不占用文件）</summary>
        public static Bitmap SaveFromPath(string Path)
        {
            // The bytes are read fully into memory and copied into a new Bitmap, so the file is
            // not held open after return.
            using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(Path))))
            {
                return new Bitmap(image);
            }
        }
    }
}
