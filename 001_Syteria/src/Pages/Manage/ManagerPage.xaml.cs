/*
 * Picking a tab loads its page into FrameManage, shows or hides the create button with a matching
 * label, and stores the tab Id in the button's Tag. A click on the button reads that Tag back to
 * choose the entry dialog. The dialog's OkClick is wired to refresh whichever list page the frame
 * holds at click time. Navigating to this page selects the first tab, and navigating away clears
 * the selection, so each return raises a fresh selection change.
 */
using Syteria.Infrastructure;
using Syteria.Pages.Manage.Buyer;
using Syteria.Pages.Manage.Farmer;
using Syteria.Pages.Manage.Shipper;
using Syteria.Pages.Manage.Storager;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Manage
{
    public partial class ManagerPage : UserControl, IPage
    {
        public ManagerPage()
        {
            InitializeComponent();
        }

        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection to -1 raises this event with no added items. The guard skips
            // it, so the button keeps its last label and visibility.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var menuItem = e.AddedItems[0] as Link;
                PagesHelper.RedirectToPage(this.FrameManage, menuItem.UrlSource);
                if (menuItem.Id == "2001")
                {
                    this.BtnOpenTicket.Visibility = Visibility.Visible;
                    this.BtnOpenTicket.Content = "新建收购商";
                }
                else if (menuItem.Id == "2002")
                {
                    this.BtnOpenTicket.Visibility = Visibility.Visible;
                    this.BtnOpenTicket.Content = "新增农户";
                }
                else if (menuItem.Id == "2003")
                {
                    this.BtnOpenTicket.Visibility = Visibility.Visible;
                    this.BtnOpenTicket.Content = "新增客户";
                }
                else if (menuItem.Id == "2004")
                {
                    this.BtnOpenTicket.Visibility = Visibility.Visible;
                    this.BtnOpenTicket.Content = "新增买货方";
                }
                else
                {
                    this.BtnOpenTicket.Visibility = Visibility.Collapsed;
                }
                // The Id is stored even for tabs that collapse the button. The click handler
                // matches only the four known Ids, so any other Tag does nothing.
                this.BtnOpenTicket.Tag = menuItem.Id;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BtnManageCreate_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToString turns a null Tag into an empty string. A click before any tab is
            // chosen therefore matches no branch.
            var key = Convert.ToString(this.BtnOpenTicket.Tag);
            if (key == "2001")
            {
                ManagerShipperDetailDialog dialog = new ManagerShipperDetailDialog();
                // The page instance is captured now, not when OK fires. The refresh targets the
                // page shown when the dialog opened.
                var shipperPage = this.FrameManage.Content as ManagerShipperPage;
                dialog.OkClick += ((o) =>
                {
                    shipperPage.RefreshData();
                });
                SyteriaDialogHost.Show(null, dialog);
            }
            else if (key == "2002")
            {
                ManagerFarmerDetailDialog dialog = new ManagerFarmerDetailDialog();
                var farmerPage = this.FrameManage.Content as ManagerFarmerPage;
                dialog.OkClick += ((o) =>
                {
                    farmerPage.Refresh();
                });
                SyteriaDialogHost.Show(null, dialog);
            }
            else if (key == "2003")
            {
                ManagerStoragerDetailDialog dialog = new ManagerStoragerDetailDialog();
                var storagerPage = this.FrameManage.Content as ManagerStoragerPage;
                dialog.OkClick += ((o) =>
                {
                    storagerPage.RefreshData();
                });
                SyteriaDialogHost.Show(null, dialog);
            }
            else if (key == "2004")
            {
                ManagerBuyerDetailDialog dialog = new ManagerBuyerDetailDialog();
                var buyerPage = this.FrameManage.Content as ManagerBuyerPage;
                dialog.OkClick += ((o) =>
                {
                    buyerPage.Refresh();
                });
                SyteriaDialogHost.Show(null, dialog);
            }
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (this.TabMenus.HasItems)
            {
                // Clearing the index makes the later reset to 0 count as a change. Without it,
                // returning to this page with the first tab still selected would raise no
                // SelectionChanged and would not reload the frame.
                this.TabMenus.SelectedIndex = -1;
            }
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            if (this.TabMenus.HasItems)
            {
                // This raises SelectionChanged, which redirects the frame to the first tab's page
                // and sets up the button.
                this.TabMenus.SelectedIndex = 0;
            }
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }
}
