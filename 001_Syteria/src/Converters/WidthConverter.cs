/*
 * One-way binding converter that returns true when the bound number is below the number passed as
 * the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Syteria.Converters
{
    /// <summary>
    /// 宽度是否小于参数给出的宽度
    /// </summary>
    public class WidthConverter : IValueConverter
    {
        public static readonly WidthConverter Default = new WidthConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With value 800 and parameter "1000" the result is true; equal values give false.
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) < System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
