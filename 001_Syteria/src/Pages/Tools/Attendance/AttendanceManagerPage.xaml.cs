/*
 * 考勤：员工、部门、打卡明细、考勤表、工资、考勤设置与操作日志，选中的页面显示在 AttendanceFrame 中。
 * 页面内跳转(如工资页的“工资设置”)时，选中对应的页签。
 */
using Syteria.Infrastructure;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Navigation;
using System.Linq;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Attendance
{
    /// <summary>
    /// 考勤
    /// </summary>
    public partial class AttendanceManagerPage : UserControl, IPage
    {
        public AttendanceManagerPage()
        {
            InitializeComponent();
        }

        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                Link current = e.AddedItems[0] as Link;
                // Each tab is a Link whose UrlSource is loaded into AttendanceFrame.
                PagesHelper.RedirectToPage(AttendanceFrame, current.UrlSource);
            }
        }

        private void AttendanceFrame_OnNavigated(object sender, NavigationEventArgs e)
        {
            // The match is on OriginalString, so the frame's Source must be written exactly like
            // the tab's UrlSource; a page with no matching tab leaves the selection unchanged.
            Link link = TabMenus.Items.OfType<Link>().FirstOrDefault(lk => lk.UrlSource.OriginalString == e.Source.OriginalString);
            if (link != null)
            {
                TabMenus.SelectedItem = link;
            }
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Clearing the selection on leave makes setting index 0 on return a real change, so
            // the first tab loads again.
            TabMenus.SelectedIndex = -1;
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // The page always opens on the first tab.
            TabMenus.SelectedIndex = 0;
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }
}
