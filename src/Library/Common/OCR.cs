/*
 * Wraps Tencent Cloud OCR calls: Init lazily builds one shared OcrClient from two values read
 * through Ini.Gets. Each public recognition method calls Init first and returns an empty result
 * when no client could be built. VatInvoice sends a file as Base64 to invoice recognition and
 * flattens the returned field list into a name-to-value dictionary. General sends the file to
 * accurate general recognition and rebuilds text lines from the positions of the detected boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TencentCloud.Common;
using TencentCloud.Ocr.V20181119;
using TencentCloud.Ocr.V20181119.Models;
using Newtonsoft.Json.Linq;
using TencentCloud.Common.Profile;

namespace Library.Common
{
    /// <summary>
    /// 腾讯文字识别 参考 https://console.cloud.tencent.com/api/explorer?Product=ocr&Version=2018-11-19&Action=GeneralAccurateOCR&SignVersion=
    /// </summary>
    public class OCR
    {
        public static OcrClient Client;
        private static string SecretId;
        private static string SecretKey;
        private static Credential cred;

        public OCR()
        {
        }

        private static void Init()
        {
            // The client is built only once; if either key is missing, Client stays null, so the
            // next call reads the settings again and shows the error toast again.
            if (null == Client)
            {
                SecretId = Ini.Gets("config", "腾讯OCR-Key", string.Empty, string.Empty, string.Empty);
                SecretKey = Ini.Gets("config", "腾讯OCR-Str", string.Empty, string.Empty, string.Empty);
                if (string.IsNullOrEmpty(SecretId) || string.IsNullOrEmpty(SecretKey))
                {
                    CToast.Err("没有设置腾讯Key,文件在zimode目录下的：tencent.ini");
                    return;
                }
                cred = new Credential
                {
                    SecretId = SecretId,
                    SecretKey = SecretKey
                };

                // Requests go to the OCR endpoint in the ap-beijing region.
                ClientProfile clientProfile = new ClientProfile();
                HttpProfile httpProfile = new HttpProfile();
                httpProfile.Endpoint = ("ocr.tencentcloudapi.com");
                clientProfile.HttpProfile = httpProfile;
                Client = new OcrClient(cred, "ap-beijing", clientProfile);
            }
        }

        /// <summary>
        /// 增值税发票识别
        /// </summary>
        /// <param name="ImageFile">文件</param>
        public static Dictionary<string, string> VatInvoice(string ImageFile, bool IsPDF = false)
        {
            Init();
            // 没有设置 Key 时 Init 已提示，识别不到任何项
            if (Client == null) return new Dictionary<string, string>();

            VatInvoiceOCRRequest req = new VatInvoiceOCRRequest();
            // The whole file is read into memory and Base64-encoded; a missing file makes
            // File.ReadAllBytes throw.
            string ImageBase64 = Convert.ToBase64String(File.ReadAllBytes(ImageFile));
            req.ImageBase64 = (ImageBase64);
            if (IsPDF)
            {
                // For PDFs only the first page is recognised.
                req.IsPdf = true;
                req.PdfPageNumber = 1;
            }
            // The synchronous response is serialized back to JSON and re-parsed, so its fields are
            // read by their JSON names.
            string body = VatInvoiceOCRResponse.ToJsonString(Client.VatInvoiceOCRSync(req));
            JObject o = JObject.Parse(body);
            Dictionary<string, string> dc = new Dictionary<string, string>();
            foreach (var item in (JArray)o["VatInvoiceInfos"])
            {
                // For the check code only the text after the marker 后六位 is kept, e.g. a value
                // ending in 后六位123456 yields 123456; the +3 skips the marker's three characters.
                // Add throws if the response repeats a field name.
                if ((string)item["Name"] == "校验码")
                {
                    dc.Add((string)item["Name"], ((string)item["Value"]).Contains("后六位") ? ((string)item["Value"]).Substring(((string)item["Value"]).IndexOf("后六位") + 3) : (string)item["Value"]);
                }
                else
                    dc.Add((string)item["Name"], (string)item["Value"]);
            }
            return dc;
        }

        /// <summary>
        /// 通用识别
        /// </summary>
        public static string General(string ImageFile)
        {
            Init();
            // 没有设置 Key 时 Init 已提示，识别不到文字
            if (Client == null) return string.Empty;
            GeneralAccurateOCRRequest req = new GeneralAccurateOCRRequest();
            string ImageBase64 = Convert.ToBase64String(File.ReadAllBytes(ImageFile));
            req.ImageBase64 = (ImageBase64);
            string body = GeneralAccurateOCRResponse.ToJsonString(Client.GeneralAccurateOCRSync(req));
            JObject o = JObject.Parse(body);
            string Text = string.Empty;
            int lastTop = 0;
            foreach (var item in (JArray)o["TextDetections"])
            {
                int Top = (int)item["ItemPolygon"]["Y"];
                int Height = (int)item["ItemPolygon"]["Height"];
                // A detection starts a new line when its Y differs from the previous one's Y by
                // more than its own height, otherwise it is joined with two spaces; e.g. previous
                // Y 40, Y 70 and height 25 give 30 > 25, so a line break. Because lastTop starts
                // at 0, the first detection is also preceded by a break or two spaces, depending
                // on its Y.
                if (Math.Abs(lastTop - Top) > Height)
                    Text += "\r\n";//换行
                else
                    Text += "  "; //空格
                lastTop = Top;
                Text += item["DetectedText"].ToString();
            }
            return Text;
        }

        public static string GetToken()
        {
            return string.Empty;
        }

        /// <summary>
        /// 翻译
        /// </summary>
        public string Translation(string Text, string Source, string Target)
        {
            return string.Empty;
        }
    }
}
