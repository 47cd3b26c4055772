/*
 * Lists delivery people in a grid, loading pages of 30 from IShipperService with name and
 * enabled-status filters taken from ManagerShipperVM. RefreshData clears the list and starts again
 * at page 1, while scrolling to the bottom calls RefreshPageData to append the next page. The
 * canRefreshPage flag stops new append requests while one is pending, and stops paging after a
 * short page. The refreshGeneration counter lets results from an older refresh be dropped when
 * they arrive. The edit and delete dialogs call RefreshData when they succeed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Newtonsoft.Json;
using System.Threading;

namespace Syteria.Pages.Manage.Shipper {
    /// <summary>
    /// 配送员管理
    /// </summary>
    public partial class ManagerShipperPage : UserControl, IPage {

        //是否可以继续刷新
        private bool canRefreshPage = true;

        /// <summary>
        /// Each RefreshData increments this, and every request captures it; results are applied
        /// only while it still matches, so a slow reply from before a new search cannot mix into
        /// the new list.
        /// </summary>
        private int refreshGeneration;

        public ManagerShipperPage() {
            InitializeComponent();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e) {
        }

        public void OnNavigatedFrom(NavigationEventArgs e) {
        }

        public void OnNavigatedTo(NavigationEventArgs e) {
            RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e) {
        }

        public void RefreshData() {
            var managerShipperVM = this.DataContext as ManagerShipperVM;
            managerShipperVM.PageIndex = 1;
            canRefreshPage = true;

            bool? searchEnabled = null;
            // An empty or whitespace filter is passed as null; otherwise Convert.ToBoolean parses
            // the string, accepting only true or false in any case and throwing on anything else.
            if (!String.IsNullOrWhiteSpace(managerShipperVM.SearchEnabled)) {
                searchEnabled = Convert.ToBoolean(managerShipperVM.SearchEnabled);
            }
            String searchShipperName = managerShipperVM.SearchShipperName;
            //清空已存
            managerShipperVM.ShipperVMList.Clear();
            int generation = ++refreshGeneration;
            int pageIndex = managerShipperVM.PageIndex;

            //配送员列表
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) => {
                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                ListPageDto<ShipperDto> listPageDto = shipperService.GetShipperByPage(searchShipperName,
                    searchEnabled,
                    pageIndex, 30);
                if (listPageDto != null) {
                    List<ShipperDto> shipperDtoList = listPageDto.Data;
                    Dispatcher.Invoke(new Action(() => {
                        // The list was cleared before the request, so a stale or empty result
                        // leaves it empty.
                        if (generation == refreshGeneration && shipperDtoList != null && shipperDtoList.Count > 0) {
                            foreach(var item in shipperDtoList) {
                                ShipperVM shipperVM = new ShipperVM();
                                shipperVM.Id = item.Id;
                                shipperVM.ShipperName = item.Name;
                                shipperVM.Address = item.Address;
                                shipperVM.Phone = item.PhoneNumber;
                                shipperVM.Status = item.Enabled ? "启用" : "禁止";
                                shipperVM.Enabled = item.Enabled;
                                managerShipperVM.ShipperVMList.Add(shipperVM);
                            }
                        }

                        // Scrolls to the first row so the reloaded list shows from its top.
                        if (DGShipperList.Items.Count > 0) {
                            canRefreshPage = true;
                            DGShipperList.ScrollIntoView(DGShipperList.Items[0]);
                        }

                    }));
                }
                // The dto goes to the Staffer whether or not rows were added.
                d.FromBaseDto(listPageDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            RefreshData();
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e) {
            //row
            ShipperVM shipperVM = (sender as Button).DataContext as ShipperVM;
            //detailDialog
            ManagerShipperDetailDialog detailDialog = new ManagerShipperDetailDialog(shipperVM.Id);
            // Opens the dialog in modify mode; a successful save reloads from page 1, so any pages
            // already appended are dropped.
            detailDialog.OkClick += (ManagerShipperDetailDialog dialog) => {
                RefreshData();
            };
            //弹窗
            SyteriaDialogHost.Show(null,detailDialog);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e) {
            ShipperVM shipperVM = (sender as Button).DataContext as ShipperVM;
            ShipperDeleteBox contentControl = new ShipperDeleteBox();
            // The delete runs only after the confirm box's OkClick; the row's view model is
            // captured, and its Id is read when the job runs.
            contentControl.OkClick += (object sar,RoutedEventArgs args)=> {
                Staffer staffer = new Staffer(this);
                staffer.OnSuccess += (control, o) => {
                    //刷新
                    RefreshData();
                };

                staffer.DoExecute += (o, d) => {
                    IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                    BaseDto baseDto = shipperService.DeleteShipper(shipperVM.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null,contentControl);
            
        }

        /// <summary>
        /// Clears the filters without reloading; the grid changes only on the next search or
        /// refresh.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e) {
            ManagerShipperVM managerAccountVM = this.DataContext as ManagerShipperVM;
            managerAccountVM.SearchEnabled = "";
            managerAccountVM.SearchShipperName = "";
        }

        private void DGShipperList_OnScrollChanged(object sender,ScrollChangedEventArgs e) {

            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // A VerticalChange of 0 means the event came from an extent or viewport change rather
            // than a scroll, so it is ignored.
            if (e.VerticalChange != 0) {
                double currVerticalOffset = e.VerticalOffset;//当前垂直滚动条位置
                double currScrollableHeight = scrollViewer.ScrollableHeight;//当前垂直滚动条长度
                // Exact equality means the view is at the very bottom: offset 420 with
                // ScrollableHeight 420 triggers a load, and 419.5 does not.
                if (currVerticalOffset == currScrollableHeight) {
                    if (canRefreshPage) {
                        // Cleared before loading, so further bottom scrolls do nothing until
                        // RefreshPageData or RefreshData sets it back.
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }

            
        }

        private void RefreshPageData() {
            var managerAccountVM = this.DataContext as ManagerShipperVM;
            bool? searchEnabled = null;
            if (!String.IsNullOrWhiteSpace(managerAccountVM.SearchEnabled)) {
                searchEnabled = Convert.ToBoolean(managerAccountVM.SearchEnabled);
            }
            String searchShipperName = managerAccountVM.SearchShipperName;
            // PageIndex is incremented before the request, so a grid at page 1 asks for page 2;
            // the index stays advanced even if the request fails.
            int pageIndex = ++managerAccountVM.PageIndex;
            // Read, not incremented: appended pages belong to the current refresh, and a
            // RefreshData started meanwhile makes this page stale.
            int generation = refreshGeneration;

            // Runs on a new thread instead of a Staffer, so only the grid update goes through
            // Dispatcher.Invoke.
            new Thread(new ThreadStart(() => {
               //配送员列表
               IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                ListPageDto<ShipperDto> listPageDto = shipperService.GetShipperByPage(searchShipperName,
                searchEnabled,
                pageIndex, 30);
                if (listPageDto != null) {
                List<ShipperDto> shipperDtoList = listPageDto.Data;
                this.Dispatcher.Invoke(new Action(() => {
                 // A newer RefreshData has already cleared the list and reset paging, so this page
                 // is dropped.
                 if (generation != refreshGeneration) return;
                 if (shipperDtoList != null && shipperDtoList.Count > 0) {
                   foreach (var item in shipperDtoList) {
                        ShipperVM shipperVM = new ShipperVM();
                        shipperVM.Id = item.Id;
                        shipperVM.ShipperName = item.Name;
                        shipperVM.Address = item.Address;
                        shipperVM.Phone = item.PhoneNumber;
                        shipperVM.Status = item.Enabled ? "启用" : "禁止";
                        shipperVM.Enabled = item.Enabled;
                        managerAccountVM.ShipperVMList.Add(shipperVM);
                    }
                }

                // Paging is re-armed only after a successful full page: 30 rows allow another
                // load, while 12 rows or a failed call leave canRefreshPage false until the next
                // RefreshData.
                if (listPageDto.Flag) {
                    if (shipperDtoList != null) {
                    if (shipperDtoList.Count >= 30) {
                    canRefreshPage = true;
                    }
                    }
                }

                }));
                }
            })).Start();
        }
    }
}
