/*
 * Navigates by Uri. Changing Source runs Navigate, which asks the current IPage whether it may
 * leave. It then loads or reuses the target with Application.LoadComponent, swaps Content, and
 * notifies both pages and the Navigated subscribers. Pages are cached by their path without the
 * '#fragment', so a loaded page keeps its state across visits. A cancelled navigation sets Source
 * back to its old value under the reverting flag, so the callback does not navigate again.
 */
using Syteria.Skin.Windows.Navigation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 页面框架：设置 Source 即同步加载应用程序中的页面（如 /Pages/...xaml）并显示为 Content。
    /// 每个地址的页面只加载一次，之后再导航到该地址时显示同一个实例；
    /// 离开与进入页面时调用其 IPage 方法，OnNavigatingFrom 中取消则 Source 恢复原值。
    /// </summary>
    public class SyteriaFrame : ContentControl
    {
        /// <summary>
        /// Keyed by path with the fragment removed. This class only adds entries and never removes
        /// them.
        /// </summary>
        private readonly Dictionary<string, object> pages = new Dictionary<string, object>();
        /// <summary>
        /// True only while a cancelled navigation restores the old Source.
        /// </summary>
        private bool reverting;

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(SyteriaFrame),
            new FrameworkPropertyMetadata(null, (d, e) => ((SyteriaFrame)d).Navigate((Uri)e.OldValue, (Uri)e.NewValue)));

        /// <summary>
        /// 当前页面的地址
        /// </summary>
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 导航完成后触发
        /// </summary>
        public event EventHandler<NavigationEventArgs> Navigated;

        private void Navigate(Uri oldSource, Uri newSource)
        {
            if (reverting)
            {
                return;
            }
            var oldPage = Content as IPage;
            var navigating = new NavigatingCancelEventArgs { Source = newSource };
            oldPage?.OnNavigatingFrom(navigating);
            if (navigating.Cancel)
            {
                // Restoring through SetCurrentValue re-enters the property callback; reverting
                // makes that re-entrant call return at once.
                reverting = true;
                SetCurrentValue(SourceProperty, oldSource);
                reverting = false;
                return;
            }

            object content = null;
            string fragment = null;
            if (newSource != null)
            {
                string path = newSource.OriginalString;
                int hash = path.IndexOf('#');
                // For example, "/Pages/A.xaml#top" splits into path "/Pages/A.xaml" and fragment
                // "top". A trailing '#' gives an empty fragment, which still triggers
                // OnFragmentNavigation.
                if (hash >= 0)
                {
                    fragment = path.Substring(hash + 1);
                    path = path.Substring(0, hash);
                }
                if (!pages.TryGetValue(path, out content))
                {
                    // The path is treated as relative, so it must name a component within the
                    // application. If it cannot be found, the exception comes out of the Source
                    // setter after OnNavigatingFrom has already run.
                    content = Application.LoadComponent(new Uri(path, UriKind.Relative));
                    pages[path] = content;
                }
            }

            var navigated = new NavigationEventArgs { Source = newSource, Content = content };
            // OnNavigatedFrom runs before Content changes. A null Source leaves Content null and
            // skips the page calls.
            oldPage?.OnNavigatedFrom(navigated);
            Content = content;
            var page = content as IPage;
            if (page != null)
            {
                page.OnNavigatedTo(navigated);
                if (fragment != null)
                {
                    page.OnFragmentNavigation(new FragmentNavigationEventArgs { Fragment = fragment });
                }
            }
            // Raised on every completed navigation, including to a null Source or to content that
            // is not an IPage.
            Navigated?.Invoke(this, navigated);
        }
    }
}
