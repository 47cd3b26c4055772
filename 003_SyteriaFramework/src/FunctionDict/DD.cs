/*
 * Defines an attached Source property holding a FunctionSource. Any element without its own value
 * gets the shared FunctionSource.Default, so elements share one dictionary unless they override
 * it.
 */
using System.Windows;

namespace Syteria.FunctionDict
{
    /// <summary>
    /// 附加属性Source：功能字典，默认是全局的字典
    /// </summary>
    public static class DD
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source", typeof(FunctionSource), typeof(DD), new PropertyMetadata(FunctionSource.Default));

        public static FunctionSource GetSource(DependencyObject element)
        {
            // The cast holds because the property is registered with the FunctionSource type.
            return (FunctionSource)element.GetValue(SourceProperty);
        }

        public static void SetSource(DependencyObject element, FunctionSource value)
        {
            element.SetValue(SourceProperty, value);
        }
    }
}
