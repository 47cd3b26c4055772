/*
 * Builds square QR code bitmaps with ZXing, and separately centres a scaled logo on a copy of such
 * a bitmap.
 */
using System.Drawing;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Syteria.Biz.Utils
{
    public class BarcodeUtils
    {
        /*
         * 生成边长为 size 的二维码
         */
        public static Bitmap Create(string content, int size)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            // Level H is the QR level that recovers the most damaged data, about 30%. A margin of
            // 0 leaves no quiet zone around the code.
            writer.Options = new QrCodeEncodingOptions
            {
                DisableECI = true,
                CharacterSet = "UTF-8",
                ErrorCorrection = ErrorCorrectionLevel.H,
                Width = size,
                Height = size,
                Margin = 0
            };
            return writer.Write(content);
        }

        /*
         * 把logo缩放为二维码边长的 scale 倍，画在二维码中间
         */
        public static Bitmap MergeQrImg(Bitmap qrImg, Bitmap logo, double scale)
        {
            // With a 300-pixel code and a scale of 0.2, the logo is 60×60 and drawn at (120, 120).
            // The int casts truncate, so fractional sizes round down.
            int width = (int)(qrImg.Width * scale);
            int height = (int)(qrImg.Height * scale);
            // Drawing goes onto a new copy, so qrImg is left unchanged.
            Bitmap merged = new Bitmap(qrImg);
            using (Graphics graphics = Graphics.FromImage(merged))
            {
                graphics.DrawImage(logo, (merged.Width - width) / 2, (merged.Height - height) / 2, width, height);
            }
            return merged;
        }
    }
}
