// Stand-in for the add-in's web services, which cannot be had here. It serves on this machine:
//   GET  /Api/IdCard?id=<number>  what the ID number itself tells: birth date, sex, region code;
//   POST /Public/UpLoadIni        stores the settings file it is sent (the settings server);
//   POST /Api/JuheAi              the AI chat service: not a language model, a plain stand-in that
//                                 answers the quoted text of the question as a JSON array of its
//                                 pieces between "，".
//   POST /Api/Translate           the translation service: no translation engine, a plain stand-in
//                                 that answers the text marked with the target language, "[en] 文本";
//   POST /upload.do               the document site's upload: stores the multipart form's files and
//                                 fields in a new folder below the uploads folder, answers {code, msg}.
// Usage: WebServices [port] [folder for uploads]; the add-in reaches it through System.ini ([Api]).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class Server
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        Start(port, args.Length > 1 ? args[1] : "uploads");
        Console.WriteLine("[WebServices] http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Serves on 127.0.0.1:port on a background thread; uploads go to the folder.</summary>
    public static void Start(int port, string folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string reply;
                try { reply = Answer(context.Request, folder); }
                catch (Exception e) { reply = new JObject { ["code"] = "1", ["msg"] = e.Message }.ToString(); }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    static string Answer(HttpListenerRequest request, string folder)
    {
        switch (request.Url.AbsolutePath)
        {
            case "/Api/IdCard":
                return new JObject { ["data"] = IdCard(Regex.Match(request.QueryString["id"] ?? "", "^[0-9]{17}[0-9Xx]?").Value) }.ToString();
            case "/Public/UpLoadIni":
                Directory.CreateDirectory(folder);
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    File.WriteAllText(Path.Combine(folder, "System.ini"), reader.ReadToEnd());
                return new JObject { ["code"] = "0", ["msg"] = "已保存" }.ToString();
            case "/Api/JuheAi":
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    Match quoted = Regex.Match(reader.ReadToEnd(), "\"([^\"]*)\"");
                    return new JArray(quoted.Groups[1].Value.Split(new[] { '，' }, StringSplitOptions.RemoveEmptyEntries)).ToString();
                }
            case "/Api/Translate":
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    JObject query = JObject.Parse(reader.ReadToEnd());
                    return new JObject { ["from"] = query["from"], ["to"] = query["to"], ["result"] = "[" + query["to"] + "] " + query["q"] }.ToString();
                }
            case "/upload.do":
                return Upload(request, Path.Combine(folder, "upload-" + DateTime.Now.Ticks));
            default:
                throw new ArgumentException("没有此接口: " + request.Url.AbsolutePath);
        }
    }

    /// <summary>Stores a multipart form: each file under its name, the fields in fields.txt.</summary>
    static string Upload(HttpListenerRequest request, string folder)
    {
        string boundary = "--" + Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
        var body = new MemoryStream();
        request.InputStream.CopyTo(body);
        string raw = Encoding.GetEncoding(28591).GetString(body.ToArray());
        Directory.CreateDirectory(folder);
        var fields = new StringBuilder();
        int files = 0;
        foreach (string part in raw.Split(new[] { boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--")))
        {
            int split = part.IndexOf("\r\n\r\n");
            string head = part.Substring(0, split), content = part.Substring(split + 4, part.Length - split - 6);
            string name = Regex.Match(head, "name=\"?([^\";\r\n]+)").Groups[1].Value;
            Match file = Regex.Match(head, "filename=\"?([^\";\r\n]+)");
            if (file.Success)
            {
                string fileName = Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(file.Groups[1].Value));
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(fileName)), Encoding.GetEncoding(28591).GetBytes(content));
                files++;
            }
            else fields.AppendLine(name + "=" + Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(content)));
        }
        File.WriteAllText(Path.Combine(folder, "fields.txt"), fields.ToString());
        return files == 0 ? new JObject { ["code"] = 1, ["msg"] = "没有文件" }.ToString() : new JObject { ["code"] = 0, ["msg"] = "已上传" }.ToString();
    }

    /// <summary>What an 18-character ID number tells by itself, or why it is not one.</summary>
    static JObject IdCard(string id)
    {
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        DateTime birth;
        if (id.Length != 18 || !DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth)
            || "10X98765432"[id.Take(17).Select((c, i) => (c - '0') * weights[i]).Sum() % 11] != char.ToUpperInvariant(id[17]))
            return new JObject { ["status"] = "400", ["reason"] = "身份证号码无效" };
        return new JObject
        {
            ["status"] = "200",
            ["name"] = "",
            ["sex"] = (id[16] - '0') % 2 == 1 ? "男" : "女",
            ["idcard"] = id,
            ["address"] = id.Substring(0, 6),
            ["birthday"] = birth.ToString("yyyy-MM-dd"),
            ["authority"] = "",
            ["validity"] = ""
        };
    }
}
