/*
 * Hosts the storage tabs. Selecting a Link in TabMenus loads its UrlSource into FrameStorage and
 * stores its Id in BtnOpenTicket.Tag, and the button is shown only for ids 1001 and 1002. Clicking
 * the button reads that Tag back to pick the matching new-ticket dialog. When that dialog
 * confirms, the page in the frame gets its date range set to today and is refreshed. Navigating to
 * this page selects the first tab, which runs the same selection path.
 */
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls; 
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// StorageHomePage.xaml 的交互逻辑
    /// </summary>
    public partial class StorageHomePage : UserControl, IPage
    {
        public StorageHomePage()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(Syteria.Skin.Windows.Navigation.NavigationEventArgs e)
        {

        }

        public void OnNavigatedTo(Syteria.Skin.Windows.Navigation.NavigationEventArgs e)
        {
            // If index 0 is already selected, SelectionChanged is not raised again, so the frame
            // keeps its current content.
            if (TabMenus.HasItems)
            {
                TabMenus.SelectedIndex = 0;
            }
        }

        public void OnNavigatingFrom(Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs e)
        {

        }

        private void BtnOpenTicket_Click(object sender, RoutedEventArgs e)
        {
            // The Tag always holds the Id of the most recently selected tab, so the branch below
            // follows the active tab.
            var id =Convert.ToString(BtnOpenTicket.Tag);
            //收料入库
            if (id == "1001")
            {
                var dialog = new ObtainMainDetailDialog();
                // The page is read from the frame at click time and captured by the handler, which
                // runs only after the dialog reports OK.
                var page = FrameStorage.Content as ObtainMainPage;
                dialog.OkClick += (o) => { 
                    var finder = page.DataContext as ViewModel.ObtainMainVM;
                    var now = DateTime.Now;
                    // Start and end both become today's date as yyyy-MM-dd text, narrowing the
                    // filter to a single day before RefreshData.
                    finder.StartDateTime = now.ToString("yyyy-MM-dd");
                    finder.EndDateTime = now.ToString("yyyy-MM-dd");
                    page.RefreshData();
                 };
                SyteriaDialogHost.Show(null, dialog);
            }//领料出库
            else if (id == "1002")
            {
                var dialog = new TakeMainDetailDialog();
                var page = FrameStorage.Content as TakeMainPage;
                dialog.OkClick += (o) => {
                    var finder = page.DataContext as ViewModel.TakeMainVM;
                    var now = DateTime.Now;
                    finder.StartDateTime = now.ToString("yyyy-MM-dd");
                    finder.EndDateTime = now.ToString("yyyy-MM-dd");
                    page.RefreshData();
                };
                SyteriaDialogHost.Show(null, dialog);
            }
        }

        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and then the frame and button are
            // left as they were.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var link = e.AddedItems[0] as Link;
                Syteria.Infrastructure.PagesHelper.RedirectToPage(FrameStorage, link.UrlSource);
                if (link.Id == "1001")
                {
                    BtnOpenTicket.Visibility = System.Windows.Visibility.Visible;
                }
                else if (link.Id == "1002")
                {
                    BtnOpenTicket.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    BtnOpenTicket.Visibility = System.Windows.Visibility.Collapsed;
                }
                BtnOpenTicket.Tag=link.Id;
             
            }
        }
    }
}
