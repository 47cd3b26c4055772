/*
 * WPF validation rule that rejects a value only when its string form parses as an integer equal to
 * Number, with HintText as the error message; null and non-numeric input pass.
 */
using System;
using System.Windows.Controls;

namespace Syteria.Validators
{
    public class NotEqualToNumberValidator : ValidationRule
    {
        public string HintText { get; set; }
        public int Number { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value != null)
            {
                int intValue;
                // Text such as "abc" or "3.5" fails to parse and is accepted, not rejected.
                if (Int32.TryParse(Convert.ToString(value), out intValue))
                {
                    if (intValue == Number)
                        return new ValidationResult(false, HintText);
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
