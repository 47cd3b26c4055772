/*
 * A control that shows alert items in a templated ItemsControl, with every instance tracked in one
 * static list. Show finds or injects the host for the current window and appends the content
 * wrapped in a ContentControl. Hiden searches all hosts and removes the wrapper whose content is
 * the very same object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 非模态提示宿主：提示显示在当前窗口顶部，可同时显示多条，不遮挡窗口操作。
    /// 窗口没有声明宿主时自动注入一个（见 Overlay）。
    /// </summary>
    public class SyteriaAlertHost : ContentControl
    {
        /// <summary>
        /// Shared by all instances and kept up to date through Overlay.Register, so the static Show
        /// and Hiden can reach every loaded host.
        /// </summary>
        private static readonly List<SyteriaAlertHost> Hosts = new List<SyteriaAlertHost>();
        private readonly ObservableCollection<UIElement> alerts = new ObservableCollection<UIElement>();

        static SyteriaAlertHost()
        {
            // Makes the control take its default style from the theme dictionary entry keyed by
            // this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaAlertHost), new FrameworkPropertyMetadata(typeof(SyteriaAlertHost)));
        }

        public SyteriaAlertHost()
        {
            Overlay.Register(this, Hosts);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var layer = GetTemplateChild("PART_Layer") as ItemsControl;
            if (layer != null)
            {
                // Alerts added before the template is applied are kept in the collection and
                // appear once the layer binds to it.
                layer.ItemsSource = alerts;
            }
        }

        /// <summary>
        /// 在当前窗口中显示提示
        /// </summary>
        public static void Show(object content)
        {
            var host = Overlay.Find(Hosts, Overlay.CurrentWindow(), true);
            // Focusable false keeps alerts out of keyboard focus. When there is no window or no
            // host, nothing is shown.
            host?.alerts.Add(new ContentControl { Content = content, Focusable = false });
        }

        /// <summary>
        /// 隐藏提示；提示未显示或已隐藏时不做任何事
        /// </summary>
        public static void Hiden(object content)
        {
            foreach (var host in Hosts)
            {
                // The object comparison uses reference equality, so the same object given to Show
                // must be passed here.
                var alert = host.alerts.OfType<ContentControl>().FirstOrDefault(a => a.Content == content);
                if (alert != null)
                {
                    host.alerts.Remove(alert);
                    // Clearing Content releases the caller's object from the removed wrapper, so a
                    // UIElement content can be shown again inside a new wrapper.
                    alert.Content = null;
                }
            }
        }
    }
}
