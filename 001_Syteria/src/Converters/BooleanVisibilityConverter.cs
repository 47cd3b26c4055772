/*
 * Binding converter between booleans and Visibility; a shared Default instance lets bindings use
 * it without declaring a resource.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Syteria.Converters
{
    /// <summary>
    /// true显示，false折叠；目标不是Visibility时原样返回布尔值
    /// </summary>
    public class BooleanVisibilityConverter : IValueConverter
    {
        public static readonly BooleanVisibilityConverter Default = new BooleanVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a bool counts as false, so it gives Collapsed.
            bool flag = value is bool && (bool)value;
            if (targetType == typeof(Visibility))
            {
                return flag ? Visibility.Visible : Visibility.Collapsed;
            }
            return flag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
