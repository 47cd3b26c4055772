/*
 * Standalone string helpers for SHA-256 to lowercase hex, truncation, date reformatting, and UTF-8
 * Base64 conversion in both directions.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Syteria.Biz.Utils
{
    public static class CommonUtils
    {
        /*
         * 密码在发送前做SHA-256，输出小写十六进制
         */
        public static string GenerateSha256(string text)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                // Null is hashed as the empty string, so null and "" give the same digest.
                foreach (byte b in sha256.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")))
                {
                    // "x2" writes each byte as two lowercase hex digits, giving 64 characters in
                    // total.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /*
         * 截取字符串，最多保留 maxLength 个字（打印小票用）
         */
        public static string LimitString(this string text, int maxLength)
        {
            // Counts UTF-16 units. A negative maxLength passes this test and makes Substring
            // throw.
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, maxLength);
        }

        /*
         * 日期时间转为 yyyy-MM-dd HH:mm:ss，无法识别时原样返回
         */
        public static string ConvertCommonDateTime(string dateTime)
        {
            DateTime value;
            // TryParse follows the current culture. Unparsable text, including null, comes back
            // unchanged.
            if (DateTime.TryParse(dateTime, out value))
            {
                return value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return dateTime;
        }

        /*
         * 字符串(UTF-8)转Base64
         */
        public static string ConvertBase64String(string text)
        {
            // Null text throws here, unlike in GenerateSha256.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /*
         * Base64转字符串(UTF-8)
         */
        public static string ConvertStringFromBase64(string base64)
        {
            // Text that is not valid Base64 throws FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
