/*
 * WPF validation rule that accepts a time range written as two hour:minute parts joined by one
 * hyphen, such as "08:30-17:45". Validate splits on '-' and checks each side through
 * IsCheckTimeFormat, returning the first failure it finds. A null value passes. The start and end
 * times are not compared, so "18:00-09:00" is accepted.
 */
using System;
using System.Windows.Controls;

namespace Syteria.Validators
{
    public class TimeFormatValidator : ValidationRule
    {
        public string HintText { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value != null)
            {
                string strValue = Convert.ToString(value);
                string[] splitvalue = strValue.Split('-');
                // Split never returns null, so the length check is what rejects a missing or extra
                // hyphen: "08:30" gives one part and "1-2-3" gives three.
                if (splitvalue == null || splitvalue.Length != 2)
                {
                    return new ValidationResult(false, HintText + "的时间格式不正确！");
                }
                ValidationResult result = IsCheckTimeFormat(splitvalue[0]);
                if (!result.IsValid)
                {
                    return result;
                }
                result = IsCheckTimeFormat(splitvalue[1]);
                if (!result.IsValid)
                {
                    return result;
                }
            }
            return new ValidationResult(true, null);


        }

        private ValidationResult IsCheckTimeFormat(string timeValue)
        {
            string[] spit = timeValue.Split(':');
            if (spit == null || spit.Length != 2)
            {
                return new ValidationResult(false, HintText + "的时间格式不正确！");
            }
            string houValue = spit[0];
            string minValue = spit[1];
            int intValue;
            // The hour must be 0 to 23 and the minute 0 to 59, and intValue is reused for both
            // parses. Leading zeros are not required, so "7:5" passes. " 8:30" also passes,
            // because default integer parsing allows surrounding whitespace.
            if (string.IsNullOrWhiteSpace(houValue) || !Int32.TryParse(houValue, out intValue) || intValue < 0 || intValue > 23
                || string.IsNullOrWhiteSpace(minValue) || !Int32.TryParse(minValue, out intValue) || intValue < 0 || intValue > 59)
            {
                return new ValidationResult(false, HintText + "的时间值不正确！");
            }
            return new ValidationResult(true, null); ;
        }
    }
}
