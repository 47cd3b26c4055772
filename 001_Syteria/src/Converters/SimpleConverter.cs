/*
 * Binding converter that checks a number against the one in a parameter such as "eq 0" and returns
 * the result as a boolean.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Syteria.Converters
{
    /// <summary>
    /// 把值与参数比较，参数形如 "eq 0"（值是否等于0）
    /// </summary>
    public class SimpleConverter : IValueConverter
    {
        public static readonly SimpleConverter Default = new SimpleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] expression = System.Convert.ToString(parameter).Split(' ');
            // Both sides are parsed with the invariant culture, so the number in the parameter
            // must use a dot for decimals.
            bool equal = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) == System.Convert.ToDouble(expression[1], CultureInfo.InvariantCulture);
            // Any operator other than "eq" negates the result: "ne 0" with value 3 gives true.
            return expression[0] == "eq" ? equal : !equal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
