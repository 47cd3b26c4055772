/*
 * Helpers that find or create a host control for overlays in each window. Hosts add themselves to
 * a list owned by the caller when they load and remove themselves when they unload. Find returns
 * the host already inside a given window. When asked, and when the window content has an adorner
 * layer, it instead wraps a new host in an adorner over that content and records it. CurrentWindow
 * picks the window to target, and LayerOf walks up the element tree to find which layer holds an
 * element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 对话框、提示与忙碌指示的宿主查找：先找窗口中已加载的宿主，
    /// 窗口没有声明宿主时（如登录窗口）新建一个，放在窗口内容的装饰层上覆盖整个窗口。
    /// </summary>
    internal static class Overlay
    {
        /// <summary>
        /// 当前窗口：激活的窗口，没有时取应用程序主窗口
        /// </summary>
        internal static Window CurrentWindow()
        {
            var app = Application.Current;
            // The active window wins. If no window is active, for example while the app is in the
            // background, the main window is used.
            return app == null ? null : app.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? app.MainWindow;
        }

        /// <summary>
        /// 宿主加载时登记，卸载时注销
        /// </summary>
        internal static void Register<T>(T host, List<T> hosts) where T : FrameworkElement
        {
            // The Contains check prevents duplicates when a host loads again, or when Find has
            // already added an injected host.
            host.Loaded += (s, e) => { if (!hosts.Contains(host)) hosts.Add(host); };
            host.Unloaded += (s, e) => hosts.Remove(host);
        }

        /// <summary>
        /// 窗口中的宿主；没有且 create 为真时注入一个新的
        /// </summary>
        internal static T Find<T>(List<T> hosts, Window window, bool create) where T : FrameworkElement, new()
        {
            if (window == null)
            {
                return null;
            }
            // Hosts are matched by the window that contains them, as reported by Window.GetWindow.
            var host = hosts.FirstOrDefault(h => Window.GetWindow(h) == window);
            var root = window.Content as UIElement;
            var layer = root == null ? null : AdornerLayer.GetAdornerLayer(root);
            // Returns the existing host when there is one. Otherwise it returns null when create
            // is false or the window content has no adorner layer.
            if (host != null || !create || layer == null)
            {
                return host;
            }
            host = new T();
            layer.Add(new HostAdorner(root, host));
            // The new host is added at once, so a second Find before it loads reuses it and does
            // not inject another.
            hosts.Add(host);
            return host;
        }

        /// <summary>
        /// 包含 element 的层（layers 中的一项），不在任何层中时返回 null
        /// </summary>
        internal static UIElement LayerOf(IList<UIElement> layers, DependencyObject element)
        {
            // Climbs through parents until it reaches one of the layers, or goes past the top of
            // the tree and ends at null.
            while (element != null && !layers.Contains(element as UIElement))
            {
                element = Navigation.NavigationHelper.GetParent(element);
            }
            return element as UIElement;
        }

        /// <summary>
        /// 在装饰层中承载宿主，大小与窗口内容相同
        /// </summary>
        private class HostAdorner : Adorner
        {
            /// <summary>
            /// The adorner's only visual child. AddVisualChild links it into the visual tree so it
            /// renders and receives input.
            /// </summary>
            private readonly UIElement child;

            public HostAdorner(UIElement adornedElement, UIElement child) : base(adornedElement)
            {
                this.child = child;
                AddVisualChild(child);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => child;

            /// <summary>
            /// Measures the child at the rendered size of the adorned content, so the host covers
            /// the whole window content.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                child.Measure(AdornedElement.RenderSize);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                child.Arrange(new Rect(finalSize));
                return finalSize;
            }
        }
    }
}
