/*
 * Shows Display or UnDisplay depending on whether the bound value equals the converter parameter.
 * The runtime type of the value picks the comparison: string, int, double or decimal, with the
 * parameter converted to that type. A null value or any other type gives UnDisplay.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Syteria.Converters
{
    /// <summary>
    /// 根据值是否与参数相等，判断是否显示
    /// </summary>
    public class EqualValueToVisibilityConverter : IValueConverter
    {
        public Visibility Display { get; set; } = Visibility.Visible;

        /// <summary>
        /// Hidden keeps the element's layout space. Set this to Collapsed in XAML to release that
        /// space.
        /// </summary>
        public Visibility UnDisplay { get; set; } = Visibility.Hidden;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is string)
                {
                    string text = value as string;
                    var p = System.Convert.ToString(parameter);
                    if (text == p)
                    {
                        return Display;
                    }
                }
                else if (value is int)
                {
                    var numValue = (int)value;
                    // A XAML parameter arrives as a string, so value 3 with parameter "3" converts
                    // to 3 and gives Display. A parameter that cannot be parsed throws out of
                    // Convert.
                    var p = System.Convert.ToInt32(parameter);
                    if (numValue == p)
                    {
                        return Display;
                    }
                }
                else if (value is double)
                {
                    var numValue = (double)value;
                    var p = System.Convert.ToDouble(parameter);
                    if (numValue == p)
                    {
                        return Display;
                    }
                }
                else if (value is decimal)
                {
                    var numValue = (decimal)value;
                    var p = System.Convert.ToDecimal(parameter);
                    if (numValue == p)
                    {
                        return Display;
                    }
                }
            }
            return UnDisplay;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A two-way binding gets null written back to its source.
            return null;
        }
    }
}
