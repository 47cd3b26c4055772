/*
 * Validates mobile numbers by pattern.
 */
using System.Text.RegularExpressions;

namespace Syteria.Biz.Utils
{
    public class CheckUtils
    {
        /*
         * 校验手机号：11位，1开头
         */
        public static bool CheckPhone(string phone)
        {
            // Requires eleven digits, a 1 followed by 3–9: 13812345678 passes and 12812345678
            // fails. Null returns false.
            return phone != null && Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
        }
    }
}
