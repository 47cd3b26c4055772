/*
 * Keeps a static list of busy indicators and counts nested show and hide requests on each one.
 * Each instance passes itself and the shared list to Overlay.Register when it is constructed.
 * Loading and UnLoading look an indicator up in that list, either by Name or, for a null name,
 * through Overlay and the current window. Loading raises the counter and sets IsBusy. UnLoading
 * lowers the counter and clears IsBusy only when it reaches zero, so the two calls must be paired.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 忙碌指示：IsBusy 为真时在内容上显示遮罩、进度条与 BusyContent。
    /// 静态方法 Loading/UnLoading 按名称（null 为当前窗口的指示器）开关，可嵌套调用。
    /// </summary>
    public class SyteriaBusyIndicator : ContentControl
    {
        /// <summary>
        /// Shared by every window. The static lookups search only the instances that were handed to
        /// Overlay.Register together with this list.
        /// </summary>
        private static readonly List<SyteriaBusyIndicator> Indicators = new List<SyteriaBusyIndicator>();
        /// <summary>
        /// Number of Loading calls not yet matched by an UnLoading. IsBusy stays true while this is
        /// above zero.
        /// </summary>
        private int loadingCount;

        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(SyteriaBusyIndicator));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register("BusyContent", typeof(object), typeof(SyteriaBusyIndicator));

        /// <summary>
        /// 忙碌时显示的内容（通常是提示文字）
        /// </summary>
        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        static SyteriaBusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaBusyIndicator), new FrameworkPropertyMetadata(typeof(SyteriaBusyIndicator)));
        }

        public SyteriaBusyIndicator()
        {
            Overlay.Register(this, Indicators);
        }

        /// <summary>
        /// 显示名为 name 的忙碌指示（null 为当前窗口的），text 为 null 时显示默认文字
        /// </summary>
        public static void Loading(string name, string text)
        {
            // If several indicators share a name, FirstOrDefault takes the earliest one in the
            // list. If nothing matches, the call does nothing.
            var indicator = name == null
                ? Overlay.Find(Indicators, Overlay.CurrentWindow(), true)
                : Indicators.FirstOrDefault(i => i.Name == name);
            if (indicator != null)
            {
                indicator.loadingCount++;
                // Each nested call replaces the text, so the message from the latest Loading is
                // the one shown.
                indicator.BusyContent = text ?? "正在加载，请稍候...";
                indicator.IsBusy = true;
            }
        }

        /// <summary>
        /// 结束一次 Loading；全部结束后隐藏忙碌指示
        /// </summary>
        public static void UnLoading(string name)
        {
            // First looks for a busy indicator in the current window, or one with the given name.
            // If none is found, the second search accepts any busy indicator when the name is
            // null.
            var indicator = Indicators.FirstOrDefault(i => i.loadingCount > 0 && (name == null
                ? Window.GetWindow(i) == Overlay.CurrentWindow() : i.Name == name))
                ?? Indicators.FirstOrDefault(i => i.loadingCount > 0 && (name == null || i.Name == name));
            // Only an indicator found with a count above zero is decremented, so the count cannot
            // go below zero. For example, two Loading calls and then one UnLoading leave the count
            // at 1 and IsBusy true.
            if (indicator != null && --indicator.loadingCount == 0)
            {
                indicator.IsBusy = false;
            }
        }
    }
}
