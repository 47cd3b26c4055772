/*
 * WPF validation rule that fails when the value is null or its string form is empty, appending a
 * fixed message to HintText; whitespace-only text passes.
 */
using System.Windows.Controls;

namespace Syteria.Validators
{
    public class RequiredValidator : ValidationRule
    {
        public string HintText { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
                return new ValidationResult(false, HintText + "不能为空！");
            else if (string.IsNullOrEmpty(value.ToString()))
                return new ValidationResult(false, HintText + "不能为空！"); 
            
            return new ValidationResult(true, null);

        }
    }
}
