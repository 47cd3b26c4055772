/*
 * Decodes a Base64 string into an image and redraws it as a new bitmap of the requested size.
 */
using System;
using System.Drawing;
using System.IO;

namespace Syteria.Framework.Utils
{
    /// <summary>
    /// Base64图片
    /// </summary>
    public static class ImageBase64Utils
    {
        /// <summary>
        /// Base64转成指定大小的图片，内容为空或不是图片时返回null
        /// </summary>
        /// <param name="base64"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap Base64ToImage(string base64, int width, int height)
        {
            // Checked first, so null, empty or blank input returns null without raising an
            // exception.
            if (string.IsNullOrWhiteSpace(base64))
            {
                return null;
            }
            try
            {
                // Invalid Base64 and bytes that do not form an image both throw here, and the
                // catch below turns that into a null result.
                using (var stream = new MemoryStream(Convert.FromBase64String(base64)))
                using (var image = Image.FromStream(stream))
                {
                    // The image is drawn at exactly width by height, so a 100 by 50 source
                    // requested at 50 by 50 is squashed horizontally.
                    return new Bitmap(image, width, height);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
