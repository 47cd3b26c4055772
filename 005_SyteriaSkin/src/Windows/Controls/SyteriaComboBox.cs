/*
 * A ComboBox subclass that adds a clear button, replaceable button and icon templates, and an
 * OnDropDown routed event. ContentPadding and ClearButtonFontSize are taken from SyteriaTextBox
 * through AddOwner. In turn, ButtonTemplate, IconTemplate and OnDropDownEvent are reused by
 * SyteriaDatePicker and SyteriaCheckLazyComboBox. After the template is applied, a PART_Clear
 * button, if there is one, resets SelectedItem. Each time the list opens, OnDropDown is raised
 * before the base handling so callers can reload the items first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 单选下拉框：每次展开时触发 OnDropDown（在界面线程上，供调用方重新加载列表），
    /// 带清除按钮，按钮区与图标可由 ButtonTemplate、IconTemplate 替换。
    /// </summary>
    public class SyteriaComboBox : ComboBox
    {
        /// <summary>
        /// AddOwner shares SyteriaTextBox's identifier and default, so a single style setter key
        /// works for both controls.
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty = SyteriaTextBox.ContentPaddingProperty.AddOwner(typeof(SyteriaComboBox));

        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        public static readonly DependencyProperty ClearButtonFontSizeProperty = SyteriaTextBox.ClearButtonFontSizeProperty.AddOwner(typeof(SyteriaComboBox));

        public double ClearButtonFontSize
        {
            get { return (double)GetValue(ClearButtonFontSizeProperty); }
            set { SetValue(ClearButtonFontSizeProperty, value); }
        }

        /// <summary>
        /// 显示在选中内容前的按钮区模板（SyteriaDatePicker 共用，为其日期按钮的外观）
        /// </summary>
        public static readonly DependencyProperty ButtonTemplateProperty = DependencyProperty.Register("ButtonTemplate", typeof(ControlTemplate), typeof(SyteriaComboBox));

        /// <summary>
        /// Null unless a style or caller sets it; a template that uses it must cope with no button
        /// template.
        /// </summary>
        public ControlTemplate ButtonTemplate
        {
            get { return (ControlTemplate)GetValue(ButtonTemplateProperty); }
            set { SetValue(ButtonTemplateProperty, value); }
        }

        /// <summary>
        /// 右侧图标的模板（SyteriaDatePicker 共用）
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register("IconTemplate", typeof(ControlTemplate), typeof(SyteriaComboBox));

        public ControlTemplate IconTemplate
        {
            get { return (ControlTemplate)GetValue(IconTemplateProperty); }
            set { SetValue(IconTemplateProperty, value); }
        }

        /// <summary>
        /// 下拉列表展开时触发（SyteriaCheckLazyComboBox 共用）
        /// </summary>
        public static readonly RoutedEvent OnDropDownEvent = EventManager.RegisterRoutedEvent("OnDropDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SyteriaComboBox));

        /// <summary>
        /// The event bubbles, so a container can handle OnDropDown for every combo box inside it
        /// with one handler.
        /// </summary>
        public event RoutedEventHandler OnDropDown
        {
            add { AddHandler(OnDropDownEvent, value); }
            remove { RemoveHandler(OnDropDownEvent, value); }
        }

        static SyteriaComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaComboBox), new FrameworkPropertyMetadata(typeof(SyteriaComboBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template part is optional. Without PART_Clear the control has no clear action.
            var clear = GetTemplateChild("PART_Clear") as ButtonBase;
            if (clear != null)
            {
                // SetCurrentValue keeps any binding on SelectedItem in place, so the null flows
                // back through a two-way binding instead of replacing it.
                clear.Click += (s, e) => SetCurrentValue(SelectedItemProperty, null);
            }
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            // Raised before base.OnDropDownOpened, so OnDropDown handlers run before the standard
            // DropDownOpened event is fired.
            RaiseEvent(new RoutedEventArgs(OnDropDownEvent, this));
            base.OnDropDownOpened(e);
        }
    }
}
