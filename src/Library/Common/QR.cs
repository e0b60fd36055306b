/*
 * Builds QR codes and barcodes with ZXing's BarcodeWriter. Three methods render a QR code, Code
 * 128 or EAN-13 to a PNG file and return its path; MakeBitmap and MakeImage return in-memory
 * 200×200 QR images. ChangeBitmapToImageSource converts a GDI+ Bitmap into a WPF ImageSource
 * through a temporary GDI handle, which it frees with the gdi32 DeleteObject import. A file method
 * given an empty path writes a GUID-named PNG into the directory returned by BKFile.CreateTempDir.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Library.Common
{
    public class QR
    {
        /// <summary>
        /// Frees a GDI object handle such as the one from GetHbitmap; SetLastError lets
        /// Win32Exception report why a failed call failed.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr p0);

        public QR()
        {
        }

        public static string SaveQrCodeToFile(string str, string filePath = "")
        {
            // Only an exact empty string selects the temp path; any other value is passed to Save
            // as given.
            if (filePath == string.Empty)
            {
                filePath = System.IO.Path.Combine(BKFile.CreateTempDir(), Guid.NewGuid() + ".png");
            }
            QrCodeEncodingOptions options = new QrCodeEncodingOptions
            {
                Width = 400,
                Height = 400,
                Margin = 1
            };
            // options2 refers to the same object as options, so the hint added below reaches the
            // writer.
            QrCodeEncodingOptions options2 = options;
            // Declares UTF-8 as the character set of the encoded text, so non-ASCII text such as
            // Chinese is written as UTF-8 bytes.
            options2.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
            BarcodeWriter barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = options2;
            barcodeWriter.Write(str).Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
            return filePath;
        }

        public static string SaveBarCode128ToFile(string str, string filePath)
        {
            // Unlike the QR method, filePath has no default and must be passed; an empty string
            // selects a temp file.
            if (filePath == string.Empty)
            {
                filePath = System.IO.Path.Combine(BKFile.CreateTempDir(), Guid.NewGuid() + ".png");
            }
            EncodingOptions options = new EncodingOptions
            {
                Width = 500,
                Height = 100,
                Margin = 5
            };
            BarcodeWriter barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.CODE_128;
            barcodeWriter.Options = options;
            barcodeWriter.Write(str).Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
            return filePath;
        }

        public static string SaveBarEAN13ToFile(string str, string filePath)
        {
            if (filePath == string.Empty)
            {
                filePath = System.IO.Path.Combine(BKFile.CreateTempDir(), Guid.NewGuid() + ".png");
            }
            // Per the EAN-13 standard, the content is 12 or 13 digits, so other input makes Write
            // fail.
            EncodingOptions options = new EncodingOptions
            {
                Width = 500,
                Height = 100,
                Margin = 5
            };
            BarcodeWriter barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.EAN_13;
            barcodeWriter.Options = options;
            barcodeWriter.Write(str).Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
            return filePath;
        }

        /// <summary>
        /// Bitmap 格式 需要释放占用空间(Graphics.FromImage(Bitmap))
        /// </summary>
        public static Bitmap MakeBitmap(string Str)
        {
            EncodingOptions options = new EncodingOptions
            {
                Width = 200,
                Height = 200,
                NoPadding = true,
                Margin = 5,
            };
            BarcodeWriter barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = options;
            // The caller owns the returned Bitmap and must dispose it.
            var img = barcodeWriter.Write(Str);
            return img;
        }

        /// <summary>
        /// Dispatcher 创建的 ImageSource 需要 .Freeze() 才能在主线程以外的地方使用
        /// </summary>
        public static ImageSource MakeImageSource(string Str)
        {
            // Goes through MakeBitmap, so it uses the same 200×200 QR settings.
            return ChangeBitmapToImageSource(MakeBitmap(Str));
        }

        /// <summary>
        /// Uses the same settings as MakeBitmap but returns the base Image type.
        /// </summary>
        public static Image MakeImage(string Str)
        {
            EncodingOptions options = new EncodingOptions
            {
                Width = 200,
                Height = 200,
                NoPadding = true,
                Margin = 5,
            };
            BarcodeWriter barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = options;
            return barcodeWriter.Write(Str);
        }

        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI bitmap handle that the garbage collector does not
            // track, so it is deleted explicitly once the WPF source has been created from it.
            IntPtr HBitmap = bitmap.GetHbitmap();
            ImageSource returnValue = Imaging.CreateBitmapSourceFromHBitmap(HBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // If the handle cannot be deleted, the converted image is dropped and Win32Exception
            // carries the last Win32 error.
            if (!DeleteObject(HBitmap))
            {
                throw new Win32Exception();
            }
            return returnValue;
        }
    }
}
