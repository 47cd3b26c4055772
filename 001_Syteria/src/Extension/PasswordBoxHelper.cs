/*
 * Attached Password property that mirrors a PasswordBox's password in both directions so it can be
 * data bound. A change to the property writes to the box. A class-wide PasswordChanged handler,
 * registered once in the static constructor, writes the box's text back into the property.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Extension
{
    /// <summary>
    /// PasswordBox.Password不能绑定：附加属性Password与它双向同步
    /// </summary>
    public static class PasswordBoxHelper
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        static PasswordBoxHelper()
        {
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(PasswordBox_PasswordChanged));
        }

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            string password = (string)e.NewValue ?? string.Empty;
            // Setting Password raises PasswordChanged, which writes the same value back into the
            // property; this inequality check then ends the round trip.
            if (passwordBox != null && passwordBox.Password != password)
            {
                passwordBox.Password = password;
            }
        }

        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // SetCurrentValue keeps an existing two-way binding instead of replacing it with a
            // local value.
            passwordBox.SetCurrentValue(PasswordProperty, passwordBox.Password);
        }
    }
}
