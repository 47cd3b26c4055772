/*
 * Splits a nullable DateTime into a DatePicker part and a TextBox part from the template, and
 * joins them back into one value. ShowParts writes the value out to both parts. Compose reads them
 * back when the date changes or the time box loses focus. The showing flag stops the writes made
 * by ShowParts from triggering Compose. Every change to SelectedDateTime refreshes the parts and
 * raises SelectedDateTimeChanged with the old and new values. Without both PART_Date and
 * PART_Time, the control still holds the value but shows nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 日期时间选择：日期用日历选择，时间在文本框中输入（HH:mm:ss）
    /// </summary>
    public class SyteriaDateTimePicker : Control
    {
        private DatePicker datePart;
        private TextBox timePart;
        /// <summary>
        /// True only while ShowParts writes to the parts, so the SelectedDateChanged this causes
        /// does not recompose from half-updated parts.
        /// </summary>
        private bool showing;

        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register("SelectedDateTime", typeof(DateTime?), typeof(SyteriaDateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateTimeChanged));

        /// <summary>
        /// 选中的日期时间（默认双向绑定）
        /// </summary>
        public DateTime? SelectedDateTime
        {
            get { return (DateTime?)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        /// <summary>
        /// Uses SelectionChangedEventArgs, so handlers find the old value in RemovedItems and the
        /// new one in AddedItems.
        /// </summary>
        public static readonly RoutedEvent SelectedDateTimeChangedEvent = EventManager.RegisterRoutedEvent("SelectedDateTimeChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(SyteriaDateTimePicker));

        /// <summary>
        /// 选中的日期时间变更后触发
        /// </summary>
        public event SelectionChangedEventHandler SelectedDateTimeChanged
        {
            add { AddHandler(SelectedDateTimeChangedEvent, value); }
            remove { RemoveHandler(SelectedDateTimeChangedEvent, value); }
        }

        static SyteriaDateTimePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaDateTimePicker), new FrameworkPropertyMetadata(typeof(SyteriaDateTimePicker)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            datePart = GetTemplateChild("PART_Date") as DatePicker;
            timePart = GetTemplateChild("PART_Time") as TextBox;
            if (datePart != null && timePart != null)
            {
                // Date changes recompose at once, but typed time is applied only when the text box
                // loses focus.
                datePart.SelectedDateChanged += (s, e) => Compose();
                timePart.LostFocus += (s, e) => Compose();
                ShowParts();
            }
        }

        private static void OnSelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (SyteriaDateTimePicker)d;
            picker.ShowParts();
            // Raised for every change, including changes from Compose, with single-element arrays.
            // A null value appears as a null element.
            picker.RaiseEvent(new SelectionChangedEventArgs(SelectedDateTimeChangedEvent, new[] { e.OldValue }, new[] { e.NewValue }));
        }

        private void ShowParts()
        {
            if (datePart == null || timePart == null)
            {
                return;
            }
            showing = true;
            datePart.SelectedDate = SelectedDateTime?.Date;
            // A null value clears both parts, the date and the text.
            timePart.Text = SelectedDateTime?.ToString("HH:mm:ss");
            showing = false;
        }

        /// <summary>
        /// 由日期与时间两部分组成选中值；时间无法识别时按 00:00:00
        /// </summary>
        private void Compose()
        {
            if (showing)
            {
                return;
            }
            TimeSpan time;
            // If parsing fails, time keeps its default of zero. For example, "9:30" gives
            // 09:30:00, and unreadable text gives midnight.
            TimeSpan.TryParse(timePart.Text, out time);
            // With no date selected the sum is null, so clearing the date clears the whole value
            // whatever the time text says. A parsed span over a day, such as "1.02:00:00", moves
            // the date forward.
            SetCurrentValue(SelectedDateTimeProperty, datePart.SelectedDate?.Date + time);
            // Rewrites the text in HH:mm:ss form even when the value did not change, e.g. "9:30"
            // becomes "09:30:00".
            ShowParts();
        }
    }
}
