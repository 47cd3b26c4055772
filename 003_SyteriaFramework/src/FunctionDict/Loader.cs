/*
 * Puts an attached Source value onto a FrameworkElement: a TextBlock gets it as Text, a
 * ContentControl as Content, and any other element as ToolTip. Setting Source runs the change
 * callback. The callback applies the value at once when ForceLoad is true or the element is
 * already loaded, and otherwise waits for the Loaded event. ForceLoad is read only inside that
 * callback, so it must be set before Source to have any effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.FunctionDict
{
    /// <summary>
    /// 把Source(功能字典的文本)放到控件上：TextBlock的Text，按钮等的Content，其它控件的ToolTip
    /// ForceLoad为True时立即放，否则在控件Loaded时放
    /// </summary>
    public static class Loader
    {
        /// <summary>
        /// Defaults to false, so an unloaded element waits for Loaded before it receives the value.
        /// </summary>
        public static readonly DependencyProperty ForceLoadProperty = DependencyProperty.RegisterAttached(
            "ForceLoad", typeof(bool), typeof(Loader), new PropertyMetadata(false));

        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source", typeof(object), typeof(Loader), new PropertyMetadata(null, OnSourceChanged));

        public static bool GetForceLoad(DependencyObject element)
        {
            return (bool)element.GetValue(ForceLoadProperty);
        }

        public static void SetForceLoad(DependencyObject element, bool value)
        {
            element.SetValue(ForceLoadProperty, value);
        }

        public static object GetSource(DependencyObject element)
        {
            return element.GetValue(SourceProperty);
        }

        public static void SetSource(DependencyObject element, object value)
        {
            element.SetValue(SourceProperty, value);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            // An element that is not a FrameworkElement has no Loaded event or ToolTip, so its
            // Source is stored but never applied.
            if (element == null)
            {
                return;
            }
            if (GetForceLoad(element) || element.IsLoaded)
            {
                Load(element);
            }
            else
            {
                // Every change on an unloaded element adds another handler. Load reads the current
                // Source when it runs, so each handler applies the latest value, including on
                // later reloads.
                element.Loaded += (sender, args) => Load(element);
            }
        }

        private static void Load(FrameworkElement element)
        {
            object source = GetSource(element);
            // Convert.ToString turns a null source into an empty string, so Text never becomes
            // null.
            if (element is TextBlock)
                ((TextBlock)element).Text = Convert.ToString(source);
            else if (element is ContentControl)
                ((ContentControl)element).Content = source;
            else
                element.ToolTip = source;
        }
    }
}
