/*
 * Stacks modal dialogs for each host. Each shown content is wrapped in a centred ContentControl
 * inside a translucent Border and appended to an ObservableCollection, which PART_Layer in the
 * template displays. Hosts add themselves to a static list through Overlay.Register. Show picks a
 * host by Name or through Overlay for the current window, and Hiden removes the dialog added last.
 * CloseDialogCommand closes the dialog that contains the command's source, located with
 * Overlay.LayerOf. Close empties the presenter, so the same content object can be shown again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 模态对话框宿主：对话框以遮罩层叠放在当前窗口中，后打开的在最上面。
    /// 窗口没有声明宿主时自动注入一个（见 Overlay）。
    /// </summary>
    public class SyteriaDialogHost : ContentControl
    {
        private static readonly List<SyteriaDialogHost> Hosts = new List<SyteriaDialogHost>();
        /// <summary>
        /// Black at alpha 0x66 of 0xFF, about 40 percent; one brush instance is shared by every
        /// mask Border.
        /// </summary>
        private static readonly Brush Mask = new SolidColorBrush(Color.FromArgb(0x66, 0, 0, 0));
        /// <summary>
        /// Entries are always a Border whose Child is a ContentControl, as built in Show. Close
        /// depends on that shape for its casts.
        /// </summary>
        private readonly ObservableCollection<UIElement> dialogs = new ObservableCollection<UIElement>();

        /// <summary>
        /// 关闭包含命令目标的对话框；目标不在任何对话框中时不做任何事
        /// </summary>
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(SyteriaDialogHost));

        static SyteriaDialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaDialogHost), new FrameworkPropertyMetadata(typeof(SyteriaDialogHost)));
        }

        public SyteriaDialogHost()
        {
            Overlay.Register(this, Hosts);
            // The binding sits on the host, so the command reaches it from any element inside the
            // host. Close ignores a null layer.
            CommandBindings.Add(new CommandBinding(CloseDialogCommand,
                (s, e) => Close(Overlay.LayerOf(dialogs, e.OriginalSource as DependencyObject))));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Without PART_Layer the collection still fills, but nothing is displayed.
            var layer = GetTemplateChild("PART_Layer") as ItemsControl;
            if (layer != null)
            {
                layer.ItemsSource = dialogs;
            }
        }

        /// <summary>
        /// 在当前窗口中显示对话框
        /// </summary>
        public static void Show(object content)
        {
            Show(null, content);
        }

        /// <summary>
        /// 在名为 identifier 的宿主中显示对话框；identifier 为 null 时使用当前窗口的宿主
        /// </summary>
        public static void Show(string identifier, object content)
        {
            var host = identifier == null
                ? Overlay.Find(Hosts, Overlay.CurrentWindow(), true)
                : Hosts.FirstOrDefault(h => h.Name == identifier);
            if (host != null)
            {
                // Focusable is off, so the wrapper itself never takes keyboard focus away from the
                // dialog content.
                var presenter = new ContentControl
                {
                    Content = content,
                    Focusable = false,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                // An unknown identifier, or a window with no host, means the content is silently
                // not shown.
                host.dialogs.Add(new Border { Background = Mask, Child = presenter });
            }
        }

        /// <summary>
        /// 关闭当前窗口最上面的对话框
        /// </summary>
        public static void Hiden()
        {
            var host = Overlay.Find(Hosts, Overlay.CurrentWindow(), false);
            // With no host or no open dialog the call does nothing.
            if (host != null && host.dialogs.Count > 0)
            {
                host.Close(host.dialogs[host.dialogs.Count - 1]);
            }
        }

        private void Close(UIElement dialog)
        {
            // Remove returns false for an element that is not in this host, so closing the same
            // dialog twice changes nothing.
            if (dialog != null && dialogs.Remove(dialog))
            {
                // 断开内容，同一个对话框实例可以再次显示
                ((ContentControl)((Border)dialog).Child).Content = null;
            }
        }
    }
}
