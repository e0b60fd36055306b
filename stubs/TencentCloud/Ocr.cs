// Stand-in for the TencentCloud SDK (TencentCloud.Common, TencentCloud.Ocr.V20181119): the types and
// members Library.Common.OCR uses. The cloud service cannot be had; the client recognises the image
// it is given with Debian's tesseract-ocr (chi_sim and eng) and answers in the service's shape.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using TencentCloud.Common;
using TencentCloud.Common.Profile;
using TencentCloud.Ocr.V20181119.Models;

namespace TencentCloud.Common
{
    public class Credential
    {
        public string SecretId { get; set; }
        public string SecretKey { get; set; }
    }

    public abstract class AbstractModel
    {
        public static string ToJsonString<T>(T model) where T : AbstractModel => JsonConvert.SerializeObject(model);
    }
}

namespace TencentCloud.Common.Profile
{
    public class HttpProfile
    {
        public string Endpoint { get; set; }
    }

    public class ClientProfile
    {
        public HttpProfile HttpProfile { get; set; }
    }
}

namespace TencentCloud.Ocr.V20181119.Models
{
    public class Polygon
    {
        public long X { get; set; }
        public long Y { get; set; }
        public long Width { get; set; }
        public long Height { get; set; }
    }

    public class TextDetection
    {
        public string DetectedText { get; set; }
        public Polygon ItemPolygon { get; set; }
    }

    public class VatInvoiceInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class GeneralAccurateOCRRequest : AbstractModel
    {
        public string ImageBase64 { get; set; }
    }

    public class GeneralAccurateOCRResponse : AbstractModel
    {
        public TextDetection[] TextDetections { get; set; }
    }

    public class VatInvoiceOCRRequest : AbstractModel
    {
        public string ImageBase64 { get; set; }
        public bool? IsPdf { get; set; }
        public ulong? PdfPageNumber { get; set; }
    }

    public class VatInvoiceOCRResponse : AbstractModel
    {
        public VatInvoiceInfo[] VatInvoiceInfos { get; set; }
    }
}

namespace TencentCloud.Ocr.V20181119
{
    public class OcrClient
    {
        /// <summary>
        /// Credential, region and profile are ignored and nothing goes over the network, whereas
        /// the SDK signs each request with the credential and sends it to the service.
        /// </summary>
        public OcrClient(Credential credential, string region, ClientProfile profile)
        {
        }

        /// <summary>Each recognised line with its bounding box.</summary>
        public GeneralAccurateOCRResponse GeneralAccurateOCRSync(GeneralAccurateOCRRequest request) =>
            new GeneralAccurateOCRResponse { TextDetections = Recognise(request.ImageBase64).ToArray() };

        /// <summary>Each recognised line of the form "name：value" as a pair.</summary>
        public VatInvoiceOCRResponse VatInvoiceOCRSync(VatInvoiceOCRRequest request)
        {
            // PDFs are refused here, while the service reads a PDF page when IsPdf is true.
            if (request.IsPdf == true) throw new NotSupportedException("PDF 识别不在此替身中");
            // Pairs come only from lines with a full-width or ASCII colon after some text, split
            // at the first colon. The service instead finds the invoice's fields from its layout.
            var pairs = Recognise(request.ImageBase64)
                .Select(line => line.DetectedText.Split(new[] { '：', ':' }, 2))
                .Where(parts => parts.Length == 2 && parts[0].Trim().Length > 0)
                .Select(parts => new VatInvoiceInfo { Name = parts[0].Trim(), Value = parts[1].Trim() });
            return new VatInvoiceOCRResponse { VatInvoiceInfos = pairs.ToArray() };
        }

        private static List<TextDetection> Recognise(string imageBase64)
        {
            string image = Path.GetTempFileName();
            File.WriteAllBytes(image, Convert.FromBase64String(imageBase64));
            try
            {
                var start = new ProcessStartInfo("tesseract", "\"" + image + "\" stdout -l chi_sim+eng tsv")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    StandardOutputEncoding = Encoding.UTF8
                };
                string tsv;
                using (Process process = Process.Start(start))
                {
                    tsv = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0) throw new InvalidOperationException("tesseract: " + process.StandardError.ReadToEnd());
                }
                // Columns: level page block par line word left top width height conf text.
                var words = tsv.Split('\n').Skip(1).Select(l => l.Split('\t')).Where(f => f.Length == 12 && f[0] == "5" && f[11].Trim().Length > 0);
                // A line's words form one detection, split where a gap is wider than the line is high.
                var detections = new List<List<string[]>>();
                foreach (var line in words.GroupBy(f => f[2] + "." + f[3] + "." + f[4]))
                {
                    List<string[]> current = null;
                    int height = line.Max(f => int.Parse(f[9])), right = 0;
                    foreach (string[] word in line)
                    {
                        if (current == null || int.Parse(word[6]) - right > height) detections.Add(current = new List<string[]>());
                        current.Add(word);
                        right = int.Parse(word[6]) + int.Parse(word[8]);
                    }
                }
                return detections.Select(part =>
                {
                    int left = part.Min(f => int.Parse(f[6])), top = part.Min(f => int.Parse(f[7]));
                    int right = part.Max(f => int.Parse(f[6]) + int.Parse(f[8])), bottom = part.Max(f => int.Parse(f[7]) + int.Parse(f[9]));
                    var text = new StringBuilder();
                    foreach (string word in part.Select(f => f[11].Trim()))
                    {
                        // Latin words keep a space between them; Chinese characters run together.
                        if (text.Length > 0 && word[0] < 0x2E80 && text[text.Length - 1] < 0x2E80) text.Append(' ');
                        text.Append(word);
                    }
                    return new TextDetection { DetectedText = text.ToString(), ItemPolygon = new Polygon { X = left, Y = top, Width = right - left, Height = bottom - top } };
                }).ToList();
            }
            finally
            {
                File.Delete(image);
            }
        }
    }
}
