/*
 * A multi-select drop-down built on MultiSelector. Each item is wrapped in a ListBoxItem whose
 * template comes from a component resource, and selection is tracked through the base
 * SelectedItems. When IsDropDownOpen turns true, OnDropDown is raised so handlers can refresh the
 * items. Virtualization caching is measured in items and follows LazyLoadCount. Every selection
 * change raises one ItemSelectionChanged per removed item, then one per added item, and then
 * rewrites the comma-joined summary in the PART_Text block. ItemPath can fill DisplayMemberPath,
 * which controls how both the list and the summary show items.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 多选（勾选）下拉框：每次展开时先触发 OnDropDown（在界面线程上，供调用方重新加载列表），
    /// 列表项按需生成（LazyLoadCount 为可视区外预先生成的项数）。
    /// SelectedItems 即当前勾选的项，代码中增删也会同步勾选状态；每项勾选变化触发 ItemSelectionChanged。
    /// </summary>
    public class SyteriaCheckLazyComboBox : MultiSelector
    {
        /// <summary>
        /// Applied with SetResourceReference on each container, so a theme can replace the check
        /// template and existing containers pick up the new one.
        /// </summary>
        private static readonly ComponentResourceKey CheckItemTemplateKey = new ComponentResourceKey(typeof(SyteriaCheckLazyComboBox), "CheckItemTemplate");
        /// <summary>
        /// Null until the template supplies a TextBlock named PART_Text. ShowSelection does nothing
        /// while it is null.
        /// </summary>
        private TextBlock selectionText;

        /// <summary>
        /// The change callback copies each new count into the attached cache length. The
        /// constructor sets the initial 20 itself, because the callback does not run for a default
        /// value.
        /// </summary>
        public static readonly DependencyProperty LazyLoadCountProperty = DependencyProperty.Register("LazyLoadCount", typeof(int), typeof(SyteriaCheckLazyComboBox),
            new FrameworkPropertyMetadata(20, (d, e) => VirtualizingPanel.SetCacheLength(d, new VirtualizationCacheLength((int)e.NewValue))));

        public int LazyLoadCount
        {
            get { return (int)GetValue(LazyLoadCountProperty); }
            set { SetValue(LazyLoadCountProperty, value); }
        }

        /// <summary>
        /// 形如 "值路径*显示路径"；未设置 DisplayMemberPath 时以显示路径显示列表项
        /// </summary>
        public static readonly DependencyProperty ItemPathProperty = DependencyProperty.Register("ItemPath", typeof(string), typeof(SyteriaCheckLazyComboBox),
            new FrameworkPropertyMetadata(null, OnItemPathChanged));

        public string ItemPath
        {
            get { return (string)GetValue(ItemPathProperty); }
            set { SetValue(ItemPathProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(SyteriaCheckLazyComboBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public static readonly DependencyProperty SyteriaIconContentPaddingProperty = SyteriaSearchComboBox.SyteriaIconContentPaddingProperty.AddOwner(typeof(SyteriaCheckLazyComboBox));

        public Thickness SyteriaIconContentPadding
        {
            get { return (Thickness)GetValue(SyteriaIconContentPaddingProperty); }
            set { SetValue(SyteriaIconContentPaddingProperty, value); }
        }

        public static readonly RoutedEvent OnDropDownEvent = SyteriaComboBox.OnDropDownEvent.AddOwner(typeof(SyteriaCheckLazyComboBox));

        public event RoutedEventHandler OnDropDown
        {
            add { AddHandler(OnDropDownEvent, value); }
            remove { RemoveHandler(OnDropDownEvent, value); }
        }

        public static readonly RoutedEvent ItemSelectionChangedEvent = EventManager.RegisterRoutedEvent("ItemSelectionChanged", RoutingStrategy.Bubble, typeof(ItemSelectionChangedEventHandler), typeof(SyteriaCheckLazyComboBox));

        public event ItemSelectionChangedEventHandler ItemSelectionChanged
        {
            add { AddHandler(ItemSelectionChangedEvent, value); }
            remove { RemoveHandler(ItemSelectionChangedEvent, value); }
        }

        static SyteriaCheckLazyComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaCheckLazyComboBox), new FrameworkPropertyMetadata(typeof(SyteriaCheckLazyComboBox)));
        }

        public SyteriaCheckLazyComboBox()
        {
            // CanSelectMultipleItems is false by default on MultiSelector, so it must be turned on
            // here for SelectedItems to hold more than one item.
            CanSelectMultipleItems = true;
            // The unit must be Item, not the default Page, so that LazyLoadCount counts items.
            VirtualizingPanel.SetCacheLengthUnit(this, VirtualizationCacheLengthUnit.Item);
            VirtualizingPanel.SetCacheLength(this, new VirtualizationCacheLength(LazyLoadCount));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            selectionText = GetTemplateChild("PART_Text") as TextBlock;
            ShowSelection();
        }

        /// <summary>
        /// Only fills in DisplayMemberPath, and only when neither DisplayMemberPath nor
        /// ItemTemplate is already set. Setting ItemPath back to null leaves an earlier
        /// DisplayMemberPath as it was.
        /// </summary>
        private static void OnItemPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (SyteriaCheckLazyComboBox)d;
            var path = (string)e.NewValue;
            if (path != null && string.IsNullOrEmpty(box.DisplayMemberPath) && box.ItemTemplate == null)
            {
                // Takes everything after the first '*'. For example, "Id*Name" gives "Name". With
                // no '*', IndexOf returns -1, so "Name" also gives "Name".
                box.DisplayMemberPath = path.Substring(path.IndexOf('*') + 1);
            }
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 在弹出列表打开之前触发，调用方可先更新列表
            if ((bool)e.NewValue)
            {
                var box = (SyteriaCheckLazyComboBox)d;
                box.RaiseEvent(new RoutedEventArgs(OnDropDownEvent, box));
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already a ListBoxItem is used as its own container, so it does not
            // get the check template set below.
            return item is ListBoxItem;
        }

        /// <summary>
        /// 列表项容器为 ListBoxItem，其模板是绑定到 IsSelected 的勾选框
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var item = new ListBoxItem();
            // Because this is a resource reference and not a fixed value, a theme change updates
            // containers that already exist.
            item.SetResourceReference(TemplateProperty, CheckItemTemplateKey);
            return item;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Removed items are reported before added ones, so a handler that mirrors the
            // selection sees the old item cleared before its replacement arrives.
            foreach (var item in e.RemovedItems)
            {
                RaiseEvent(new ItemSelectionChangedEventArgs(ItemSelectionChangedEvent, this, item, false));
            }
            foreach (var item in e.AddedItems)
            {
                RaiseEvent(new ItemSelectionChangedEventArgs(ItemSelectionChangedEvent, this, item, true));
            }
            // Refreshes the summary after every change, including changes made to SelectedItems
            // from code.
            ShowSelection();
        }

        /// <summary>
        /// 在下拉框上显示勾选项，以逗号分隔
        /// </summary>
        private void ShowSelection()
        {
            if (selectionText != null)
            {
                selectionText.Text = string.Join(",", SelectedItems.Cast<object>().Select(item =>
                {
                    // TypeDescriptor looks up DisplayMemberPath as a single property name. A
                    // nested path such as "A.B" finds no property, so the item itself is converted
                    // instead.
                    var property = item == null || string.IsNullOrEmpty(DisplayMemberPath) ? null : TypeDescriptor.GetProperties(item)[DisplayMemberPath];
                    // A null item becomes an empty string through Convert.ToString. For example,
                    // items whose display property is "a" and "b" give "a,b".
                    return Convert.ToString(property != null ? property.GetValue(item) : item);
                }));
            }
        }
    }

    /// <summary>
    /// 列表项勾选状态变更的事件参数
    /// </summary>
    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Carries one item and whether it was just checked. A single selection change can raise
        /// several of these events.
        /// </summary>
        public ItemSelectionChangedEventArgs(RoutedEvent routedEvent, object source, object item, bool isSelected) : base(routedEvent, source)
        {
            Item = item;
            IsSelected = isSelected;
        }

        /// <summary>
        /// 勾选状态变化的项
        /// </summary>
        public object Item { get; private set; }

        /// <summary>
        /// 是否为勾选
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Calls the handler through the typed delegate, rather than the base class's fallback to a
        /// dynamic invoke for non-RoutedEventHandler types.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((ItemSelectionChangedEventHandler)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>
    /// The signature registered for ItemSelectionChangedEvent; the cast in InvokeEventHandler
    /// relies on every handler matching it.
    /// </summary>
    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);
}
