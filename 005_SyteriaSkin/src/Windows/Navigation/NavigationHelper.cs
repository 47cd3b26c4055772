/*
 * Finds a SyteriaFrame by name by climbing from an element toward the root. It tests the element
 * itself first and returns null when it reaches the top without a match.
 */
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Syteria.Skin.Windows.Navigation
{
    /// <summary>
    /// 导航辅助方法
    /// </summary>
    public static class NavigationHelper
    {
        /// <summary>
        /// 从 context 向上查找名为 name 的 SyteriaFrame，找不到时返回 null
        /// </summary>
        public static SyteriaFrame FindFrame(string name, FrameworkElement context)
        {
            DependencyObject current = context;
            while (current != null)
            {
                var frame = current as SyteriaFrame;
                // A frame with a different name is passed over and the climb goes on, so an inner
                // frame can be skipped to reach an outer frame with the given name.
                if (frame != null && frame.Name == name)
                {
                    return frame;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// 逻辑父元素，没有时取可视父元素（弹出层、模板、浮层中的元素也能找到宿主）
        /// </summary>
        internal static DependencyObject GetParent(DependencyObject element)
        {
            return LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
        }
    }
}
