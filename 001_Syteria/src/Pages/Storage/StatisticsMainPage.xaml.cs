/*
 * Drives a storage statistics page, with all shared state kept in the StatisticsMainVM found in
 * DataContext. The user picks stores, product types and product specs through dialogs, and each
 * pick is also shown as a removable tag. A search sends the chosen date range and id lists to a
 * remote service and fills the grid with page 1. Scrolling the grid to its bottom fetches the next
 * page on a worker thread and appends it. Two fields coordinate this: canRefreshPage lets only one
 * page load run at a time, and searchVersion drops page results that belong to an older search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;

namespace Syteria.Pages.Storage {
    /// <summary>
    /// StatisticsMainPage.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsMainPage : UserControl, IPage {

        /// <summary>
        /// Gate for scroll paging. The scroll handler clears it before it asks for the next page.
        /// RefreshData sets it again, and so does a page load that returns Flag with at least 30
        /// rows. After a short page it stays false, so later scrolling fetches nothing until the
        /// next search.
        /// </summary>
        private bool canRefreshPage = true;

        /// <summary>
        /// Bumped by each RefreshData. RefreshPageData captures the value when it starts and
        /// compares it on the UI thread, so a page requested for an earlier search is not appended
        /// to the new result list.
        /// </summary>
        private int searchVersion;

        public StatisticsMainPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the search over from page 1.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            RefreshData();
        }

        /// <summary>
        /// Restores the filter fields: both dates become today in yyyy-MM-dd form, and the text,
        /// hint and selection lists and all tags are cleared. The search is not rerun, so the grid
        /// keeps its current rows until the next search.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e) {
            StatisticsMainVM obtainMainVm = DataContext as StatisticsMainVM;
            obtainMainVm.CustomName = string.Empty;
            obtainMainVm.CustomPhone = string.Empty;
            DateTime now = DateTime.Now;
            obtainMainVm.StartDateTime = now.ToString("yyyy-MM-dd");
            obtainMainVm.EndDateTime = now.ToString("yyyy-MM-dd");
            obtainMainVm.StorageHintText = string.Empty;
            obtainMainVm.ProductHintText = string.Empty;
            obtainMainVm.SingleVolumeHintText = string.Empty;
            obtainMainVm.ProductHintText = string.Empty;
            obtainMainVm.SearchStorageStoreVmList.Clear();
            obtainMainVm.SearchProductSpecVmList.Clear();
            obtainMainVm.SearchProductTypeVmList.Clear();
            obtainMainVm.SearchStorageSingleVolumeVmList.Clear();
            obtainMainVm.SearchTagList.Clear();
        }

        /// <summary>
        /// Removes one filter through its tag. The tag's TagType picks which selection list to
        /// search, and the entry is matched by Id and removed. The hint text is then rebuilt from
        /// what remains. The tag itself is removed from SearchTagList last, whatever its type and
        /// whether or not a matching entry was found.
        /// </summary>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e) {
            StatisticsMainVM statisticsMainVm = DataContext as StatisticsMainVM;
            SearchTagVM obtainSearchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (obtainSearchTagVm.TagType == SearchTagType.Storage) {
                // Tag codes are written with Convert.ToString(Id) when tags are created, so
                // parsing the code back gives the Id to match.
                long id = Convert.ToInt64(obtainSearchTagVm.Code);
                StatisticsSearchStorageStoreVM obtainSearchStorageStoreVm =
                    statisticsMainVm.SearchStorageStoreVmList.FirstOrDefault(vm => vm.Id == id);
                if (obtainSearchStorageStoreVm != null) {
                    statisticsMainVm.SearchStorageStoreVmList.Remove(obtainSearchStorageStoreVm);
                    // The store hint is rebuilt only when a matching store was actually removed.
                    statisticsMainVm.StorageHintText = String.Join(",",
                        statisticsMainVm.SearchStorageStoreVmList.Select(vm => vm.StoreName).ToList());
                }
            }
            else if (obtainSearchTagVm.TagType == SearchTagType.ProductType) {
                long id = Convert.ToInt64(obtainSearchTagVm.Code);
                StatisticsSearchProductTypeVM obtainSearchProductTypeVm =
                    statisticsMainVm.SearchProductTypeVmList.FirstOrDefault(vm => vm.Id == id);
                if (obtainSearchProductTypeVm != null) {
                    statisticsMainVm.SearchProductTypeVmList.Remove(obtainSearchProductTypeVm);
                }
                // Product types and product specs share one hint, so it is rebuilt from both lists
                // even if nothing matched.
                string productTypeName = String.Join(",",
                    statisticsMainVm.SearchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
                string productSpecName = string.Join(",",
                    statisticsMainVm.SearchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
                // Joins the two parts and trims the edge commas that an empty part leaves. For
                // example, types "A" and no specs give "A," which trims to "A". No types and specs
                // "X,Y" give ",X,Y" which trims to "X,Y".
                statisticsMainVm.ProductHintText = string.Join(",", new string[] {productTypeName, productSpecName}).TrimEnd(',')
                    .TrimStart(',');
            }
            else if (obtainSearchTagVm.TagType == SearchTagType.ProductSpec) {
                long id = Convert.ToInt64(obtainSearchTagVm.Code);
                StatisticsSearchProductSpecVM obtainSearchProductSpecVm =
                    statisticsMainVm.SearchProductSpecVmList.FirstOrDefault(vm => vm.Id == id);
                if (obtainSearchProductSpecVm != null) {
                    statisticsMainVm.SearchProductSpecVmList.Remove(obtainSearchProductSpecVm);
                }
                string productTypeName = String.Join(",",
                    statisticsMainVm.SearchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
                string productSpecName = string.Join(",",
                    statisticsMainVm.SearchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
                statisticsMainVm.ProductHintText = string.Join(",", new string[] { productTypeName, productSpecName }).TrimEnd(',')
                    .TrimStart(',');
            } else if (obtainSearchTagVm.TagType == SearchTagType.SignleVolume) {
                // Single-volume entries use a double Id, so the tag code is parsed as double and
                // compared as double.
                double id = Convert.ToDouble(obtainSearchTagVm.Code);
                StatisticsSearchSingleVolumeInfoVM obtainSearchSingleVolumeInfoVm =
                    statisticsMainVm.SearchStorageSingleVolumeVmList.FirstOrDefault(vm => vm.Id == id);
                if (obtainSearchSingleVolumeInfoVm != null) {
                    statisticsMainVm.SearchStorageSingleVolumeVmList.Remove(obtainSearchSingleVolumeInfoVm);
                    statisticsMainVm.SingleVolumeHintText = String.Join(",",
                        statisticsMainVm.SearchStorageSingleVolumeVmList.Select(vm => vm.SingleName).ToList());
                }
            }
            // The tag goes after the list update, so the hint rebuilt above already leaves out the
            // removed entry.
            statisticsMainVm.SearchTagList.Remove(obtainSearchTagVm);
        }

        /// <summary>
        /// Opens the product dialog with new lists holding the current type and spec selections.
        /// The selections change only when the dialog raises OkClick. The handler then reconciles
        /// each list with the dialog's checked list: it adds new picks with their tags, drops
        /// unchecked ones with their tags, and rebuilds ProductHintText from both.
        /// </summary>
        private void BtnChooseProduct_Click(object sender, RoutedEventArgs e) {
            StatisticsMainVM statisticsMainVm = DataContext as StatisticsMainVM;
            StatisticsSearchProductDialog dialog = new StatisticsSearchProductDialog(
                statisticsMainVm.SearchProductTypeVmList.ToList(), statisticsMainVm.SearchProductSpecVmList.ToList());
            dialog.OkClick += delegate(StatisticsSearchProductDialog dia) {
                string productTypeHintText = "";
                string productSpecHintText = "";
                List<StatisticsSearchProductSpecVM> searchProductSpecVmList = dia.CheckedSearchProductSpecList;
                // A null or empty checked list means nothing of this kind is chosen, so the else
                // branch clears the whole kind.
                if (searchProductSpecVmList != null && searchProductSpecVmList.Count > 0) {
                    foreach (StatisticsSearchProductSpecVM searchProductSpecVm in searchProductSpecVmList) {
                        // Adds a spec only if no entry with the same Id exists. A tag is added
                        // only if none with the same type and code exists, which keeps one tag per
                        // selected spec.
                        if (
                            !statisticsMainVm.SearchProductSpecVmList.Any(
                                vm => vm.Id == searchProductSpecVm.Id)) {
                            statisticsMainVm.SearchProductSpecVmList.Add(searchProductSpecVm);
                            string searchTagCode = Convert.ToString(searchProductSpecVm.Id);
                            if (!statisticsMainVm.SearchTagList.Any(
                                st => st.TagType == SearchTagType.ProductSpec && st.Code == searchTagCode)) {
                                statisticsMainVm.SearchTagList.Add(
                                    new SearchTagVM() {
                                        Code = searchTagCode,
                                        TagName = searchProductSpecVm.ProductSpecName,
                                        TagType = SearchTagType.ProductSpec
                                    });
                            }
                        }
                    }
                    // Second pass that removes selected specs absent from the checked list. After
                    // a Remove, the later items shift down one slot, so i is stepped back to
                    // examine the item now at that index. Example: list [1,2,3] with only 3
                    // checked. At i=0, 1 is removed, leaving [2,3], and i goes back to 0. Then 2
                    // is removed, leaving [3]. Then 3 is kept and the loop ends.
                    for (int i = 0; i < statisticsMainVm.SearchProductSpecVmList.Count; i++) {
                        StatisticsSearchProductSpecVM obtainSearchProductSpecVm = statisticsMainVm.SearchProductSpecVmList[i];
                        if (
                        !searchProductSpecVmList.Any(
                            vm => vm.Id == obtainSearchProductSpecVm.Id)) {
                            statisticsMainVm.SearchProductSpecVmList.Remove(obtainSearchProductSpecVm);
                            string searchTagCode = Convert.ToString(obtainSearchProductSpecVm.Id);
                            SearchTagVM obtainSearchTagVm =
                                statisticsMainVm.SearchTagList.FirstOrDefault(
                                    st => st.TagType == SearchTagType.ProductSpec && st.Code == searchTagCode);
                            if (obtainSearchTagVm != null) {
                                statisticsMainVm.SearchTagList.Remove(obtainSearchTagVm);
                            }
                            i -= 1;
                        }
                    }
                    // The spec part of the hint follows the dialog's checked order, not the order
                    // of the view model's list.
                    productSpecHintText += string.Join(",",
                        searchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
                }
                else {
                    statisticsMainVm.SearchProductSpecVmList.Clear();
                    // The matching tags are copied to a separate list first, because removing from
                    // SearchTagList while enumerating its Where query would invalidate that
                    // enumeration.
                    List<SearchTagVM> tagList =
                        statisticsMainVm.SearchTagList.Where(
                            st => st.TagType == SearchTagType.ProductSpec).ToList();
                    foreach (SearchTagVM tag in tagList) {
                        statisticsMainVm.SearchTagList.Remove(tag);
                    }
                    statisticsMainVm.ProductHintText = "";
                }
                // Same reconciliation as for specs, applied to product types and ProductType tags.
                List<StatisticsSearchProductTypeVM> searchProductTypeVmList = dia.CheckedSearchProductTypeList;
                if (searchProductTypeVmList != null && searchProductTypeVmList.Count > 0) {
                    foreach (StatisticsSearchProductTypeVM searchProductTypeVm in searchProductTypeVmList) {
                        if (
                            !statisticsMainVm.SearchProductTypeVmList.Any(
                                vm => vm.Id == searchProductTypeVm.Id)) {
                            statisticsMainVm.SearchProductTypeVmList.Add(searchProductTypeVm);
                            string searchTagCode = Convert.ToString(searchProductTypeVm.Id);
                            if (!statisticsMainVm.SearchTagList.Any(
                                st => st.TagType == SearchTagType.ProductType && st.Code == searchTagCode)) {
                                statisticsMainVm.SearchTagList.Add(
                                    new SearchTagVM() {
                                        Code = searchTagCode,
                                        TagName = searchProductTypeVm.ProductTypeName,
                                        TagType = SearchTagType.ProductType
                                    });
                            }
                        }
                    }
                    // Same backward step as the spec loop: i is decremented after each Remove so
                    // the shifted item is not skipped.
                    for (int i = 0; i < statisticsMainVm.SearchProductTypeVmList.Count; i++) {
                        StatisticsSearchProductTypeVM obtainSearchProductTypeVm = statisticsMainVm.SearchProductTypeVmList[i];
                        if (
                        !searchProductTypeVmList.Any(
                            vm => vm.Id == obtainSearchProductTypeVm.Id)) {
                            statisticsMainVm.SearchProductTypeVmList.Remove(obtainSearchProductTypeVm);
                            string searchTagCode = Convert.ToString(obtainSearchProductTypeVm.Id);
                            SearchTagVM obtainSearchTagVm =
                                statisticsMainVm.SearchTagList.FirstOrDefault(
                                    st => st.TagType == SearchTagType.ProductType && st.Code == searchTagCode);
                            if (obtainSearchTagVm != null) {
                                statisticsMainVm.SearchTagList.Remove(obtainSearchTagVm);
                            }
                            i -= 1;
                        }
                    }
                    // Type part of the hint, again in the dialog's checked order.
                    productTypeHintText += string.Join(",",
                        searchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
                }
                else {
                    statisticsMainVm.SearchProductTypeVmList.Clear();
                    List<SearchTagVM> tagList =
                        statisticsMainVm.SearchTagList.Where(
                            st => st.TagType == SearchTagType.ProductType).ToList();
                    foreach (SearchTagVM tag in tagList) {
                        statisticsMainVm.SearchTagList.Remove(tag);
                    }
                    statisticsMainVm.ProductHintText = "";
                }
                // Final hint combines both parts and trims edge commas. This assignment runs last,
                // so it is the value the hint keeps after every OK click.
                statisticsMainVm.ProductHintText =
                    string.Join(",", new string[] {productTypeHintText, productSpecHintText}).TrimEnd(',').TrimStart(',');
            };
            // The reconciliation above runs only when the dialog raises OkClick. Otherwise the
            // current selections are left as they were.
            SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// Store picker following the same add, drop and clear reconciliation as the product
        /// picker, using Storage tags.
        /// </summary>
        private void BtnChooseStore_Click(object sender, RoutedEventArgs e) {
            StatisticsMainVM obtainMainVm = DataContext as StatisticsMainVM;
            StatisticsSearchStoreDialog dialog = new StatisticsSearchStoreDialog(
                obtainMainVm.SearchStorageStoreVmList.ToList());
            dialog.OkClick += delegate(StatisticsSearchStoreDialog dia) {
                List<StatisticsSearchStorageStoreVM> searchStorageStoreVmList = dia.CheckedStorageStoresList;
                if (searchStorageStoreVmList != null && searchStorageStoreVmList.Count > 0) {
                    // The store hint is set straight from the dialog's checked list, before the
                    // view model's list is reconciled.
                    obtainMainVm.StorageHintText = string.Join(",",
                        searchStorageStoreVmList.Select(vm => vm.StoreName).ToList());
                    // Adds newly checked stores by Id, with one Storage tag per store whose code
                    // is the Id's string form.
                    foreach (StatisticsSearchStorageStoreVM searchStorageStoreVm in searchStorageStoreVmList) {
                        if (
                            !obtainMainVm.SearchStorageStoreVmList.Any(
                                vm => vm.Id == searchStorageStoreVm.Id)) {
                            obtainMainVm.SearchStorageStoreVmList.Add(searchStorageStoreVm);
                            string searchTagCode = Convert.ToString(searchStorageStoreVm.Id);
                            if (!obtainMainVm.SearchTagList.Any(
                                st => st.TagType == SearchTagType.Storage && st.Code == searchTagCode)) {
                                obtainMainVm.SearchTagList.Add(
                                    new SearchTagVM {
                                        Code = searchTagCode,
                                        TagName = searchStorageStoreVm.StoreName,
                                        TagType = SearchTagType.Storage
                                    });
                            }
                        }
                    }
                    // Drops stores that are no longer checked, along with their tags. i is
                    // decremented after each Remove so the item shifted into that slot is still
                    // checked.
                    for (int i = 0; i < obtainMainVm.SearchStorageStoreVmList.Count; i++) {
                        StatisticsSearchStorageStoreVM obtainSearchStorageStoreVm = obtainMainVm.SearchStorageStoreVmList[i];
                        if (
                            !searchStorageStoreVmList.Any(
                                vm => vm.Id == obtainSearchStorageStoreVm.Id)) {
                            obtainMainVm.SearchStorageStoreVmList.Remove(obtainSearchStorageStoreVm);
                            string searchTagCode = Convert.ToString(obtainSearchStorageStoreVm.Id);
                            SearchTagVM obtainSearchTagVm =
                                obtainMainVm.SearchTagList.FirstOrDefault(
                                    st => st.TagType == SearchTagType.Storage && st.Code == searchTagCode);
                            if (obtainSearchTagVm != null) {
                                obtainMainVm.SearchTagList.Remove(obtainSearchTagVm);
                            }
                            i -= 1;
                        }
                    }
                }
                else {
                    // Nothing checked: all stores and all Storage tags are cleared, along with the
                    // store hint.
                    obtainMainVm.SearchStorageStoreVmList.Clear();
                    List<SearchTagVM> tagList =
                        obtainMainVm.SearchTagList.Where(
                            st => st.TagType == SearchTagType.Storage).ToList();
                    foreach (SearchTagVM tag in tagList) {
                        obtainMainVm.SearchTagList.Remove(tag);
                    }
                    obtainMainVm.StorageHintText = "";
                }
            };
                    SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// Empty IPage navigation hooks. Only arrival at the page does any work.
        /// </summary>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e) {
        }

        public void OnNavigatedFrom(NavigationEventArgs e) {
        }

        /// <summary>
        /// Each arrival at the page runs a fresh search, which also loads page 1 and opens scroll
        /// paging.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e) {
            RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e) {
        }

        /// <summary>
        /// Starts a new search. It resets PageIndex to 1, bumps searchVersion so any page load
        /// still in flight is discarded, and opens the paging gate. It then validates the dates and
        /// builds the filter strings. The service call runs inside the Staffer's DoExecute handler,
        /// and grid changes go through Dispatcher.Invoke.
        /// </summary>
        public void RefreshData() {
            StatisticsMainVM statisticsMainVm = DataContext as StatisticsMainVM;
            statisticsMainVm.PageIndex = 1;
            searchVersion++;
            canRefreshPage = true;
            // Rejects a range where exactly one date is filled. When both are empty, sTime and
            // eTime stay empty and the query is sent without dates.
            if ((string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime))
                || (!string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime))) {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime)) {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read.
                DateTime startTime = DateTime.Parse(statisticsMainVm.StartDateTime);
                DateTime endTime = DateTime.Parse(statisticsMainVm.EndDateTime);
                // Only a start later than the end is rejected. Equal dates are allowed and cover
                // that single day.
                if (DateTime.Compare(startTime, endTime) > 0) {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");
            }
            // Widens whole dates to full days. A range from day D1 to day D2 is sent as "D1
            // 00:00:00" to "D2 23:59:59", so everything on the end day is included.
            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";
            // Selected ids become a comma-separated string, for example stores 3 and 7 give "3,7".
            // No selection gives an empty string.
            string storageIds = string.Join(",",
                statisticsMainVm.SearchStorageStoreVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            // No product-sample filter is sent from this page.
            string productSampleIds = "";
            string productTypeIds = string.Join(",",
                statisticsMainVm.SearchProductTypeVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSpecIds = string.Join(",",
                statisticsMainVm.SearchProductSpecVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            // Pages hold 30 rows. RefreshPageData uses the same size and treats a full page as the
            // sign that more rows may follow.
            int pageIndex = statisticsMainVm.PageIndex;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate(object o, Staffer.StafferReport report) {
                var service = ServiceFactory.GetSerivce<IStorageStatisticsService>();
                var remoteDto = service.GetAll(sTime, eTime, storageIds, productSampleIds, productTypeIds, productSpecIds,
                   pageIndex, 30);
                // The grid is replaced only when the response has Flag set and non-null ListPage
                // and Data. Otherwise the previous rows stay on screen.
                if (remoteDto.Flag && remoteDto.ListPage!=null) {
                    var storageOrderStatisticsDtoList = remoteDto.ListPage.Data;
                    if (storageOrderStatisticsDtoList != null) {
                        Dispatcher.Invoke(new Action(() => {
                            // Page 1 replaces the grid contents rather than appending to them.
                            statisticsMainVm.StorageStatisticsInfoVmList.Clear();
                            foreach (var dto in storageOrderStatisticsDtoList) {
                                StatisticsMainInfoVM tmpStatisticsMainInfoVm = new StatisticsMainInfoVM();
                                // The date-time from the server is cut down to its date part for
                                // display.
                                tmpStatisticsMainInfoVm.ObtainTime = Convert.ToDateTime(dto.ObtainTime).ToString("yyyy-MM-dd");
                                tmpStatisticsMainInfoVm.ProductId = dto.ProductSampleId;
                                tmpStatisticsMainInfoVm.ProductName = dto.ProductSampleName;
                                tmpStatisticsMainInfoVm.ProductTypeId = dto.ProductTypeId;
                                tmpStatisticsMainInfoVm.ProductTypeName = dto.ProductTypeName;
                                tmpStatisticsMainInfoVm.ProductSpecId = dto.ProductSpecId;
                                tmpStatisticsMainInfoVm.ProductSpecName = dto.ProductSpecName;
                                tmpStatisticsMainInfoVm.StorageId = dto.StorageId;
                                tmpStatisticsMainInfoVm.StorageCode = dto.StorageName;
                                tmpStatisticsMainInfoVm.ProductUnit = dto.ProductUnit;
                                tmpStatisticsMainInfoVm.TakeTotalVolume = dto.TakeTotalVolume;
                                tmpStatisticsMainInfoVm.TakeTotalTunnage = dto.TakeTotalTunnage;
                                tmpStatisticsMainInfoVm.TakeTotalTunnage = dto.TakeTotalTunnage;
                                tmpStatisticsMainInfoVm.TakeTotalAmount = dto.TakeTotalAmount;
                                tmpStatisticsMainInfoVm.ObtainTotalVolume = dto.ObtainTotalVolume;
                                tmpStatisticsMainInfoVm.ObtainTotalTunnage = dto.ObtainTotalTunnage;
                                tmpStatisticsMainInfoVm.ObtainTotalAmount = dto.ObtainTotalAmount;
                                statisticsMainVm.StorageStatisticsInfoVmList.Add(tmpStatisticsMainInfoVm);
                            }
                            // Totals come from the response envelope, not from summing the rows
                            // above.
                            statisticsMainVm.ResultSumObtainAmount = remoteDto.TotalSumObtainAmount;
                            statisticsMainVm.ResultSumObtainVolume = remoteDto.TotalSumObtainVolume;
                            statisticsMainVm.ResultSumObtainTunnage = remoteDto.TotalSumObtainTunnage;
                            statisticsMainVm.ResultSumTakeAmount = remoteDto.TotalSumTakeAmount;
                            statisticsMainVm.ResultSumTakeVolume = remoteDto.TotalSumTakeVolume;
                            statisticsMainVm.ResultSumTakeTunnage = remoteDto.TotalSumTakeTunnage;
                            statisticsMainVm.ResultSumCount = remoteDto.SumOrderCount;
                            // Scrolls back to the first row so a new result list is shown from its
                            // top.
                            if (DGStorageStatisticsList.Items.Count > 0) {
                                canRefreshPage = true;
                                DGStorageStatisticsList.ScrollIntoView(DGStorageStatisticsList.Items[0]);
                            }
                        }));
                    }
                }
                // Hands the whole response to the Staffer report, whether or not rows were loaded.
                report.FromBaseDto(remoteDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Infinite-scroll trigger. It reacts only to real vertical movement that lands exactly on
        /// the bottom, when offset equals ScrollableHeight. It closes the gate before loading, so
        /// the repeated scroll events that follow cannot start a second load for the same page.
        /// </summary>
        private void DGStorageRemainList_OnScrollChanged(object sender, ScrollChangedEventArgs e) {
            ScrollViewer obtainScrollViewer = e.OriginalSource as ScrollViewer;
            if (e.VerticalChange != 0) {
                double verticalOffset = e.VerticalOffset;
                double scrollableHeight = obtainScrollViewer.ScrollableHeight;
                if (verticalOffset == scrollableHeight) {
                    if (canRefreshPage) {
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the next page for the current filters and appends it. The checks and parameters
        /// match RefreshData, but PageIndex is advanced, the call runs on a new thread and rows are
        /// added rather than replaced. If a date check fails here, canRefreshPage stays false, so
        /// paging stays off until the next RefreshData.
        /// </summary>
        private void RefreshPageData() {
            StatisticsMainVM statisticsMainVm = DataContext as StatisticsMainVM;
            if ((string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime))
                || (!string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime))) {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(statisticsMainVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsMainVm.EndDateTime)) {
                DateTime startTime = DateTime.Parse(statisticsMainVm.StartDateTime);
                DateTime endTime = DateTime.Parse(statisticsMainVm.EndDateTime);
                if (DateTime.Compare(startTime, endTime) > 0) {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";
            string storageIds = string.Join(",",
                statisticsMainVm.SearchStorageStoreVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSampleIds = "";
            string productTypeIds = string.Join(",",
                statisticsMainVm.SearchProductTypeVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSpecIds = string.Join(",",
                statisticsMainVm.SearchProductSpecVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            // Pre-increment: RefreshData has loaded page 1, so the first bottom scroll asks for
            // page 2, the next for page 3, and so on.
            int pageIndex = ++statisticsMainVm.PageIndex;
            // Captures the search this request belongs to, for the stale check below.
            int requestVersion = searchVersion;
            // The remote call runs on a separate thread. The bound collection is then changed
            // through Dispatcher.Invoke, which puts the update on the UI thread that owns it.
            new System.Threading.Thread(delegate() {
                var service = ServiceFactory.GetSerivce<IStorageStatisticsService>();
                RemoteCollection<Biz.Entity.Remote.StorageStatisticsDto> storageOrderStatisticsDtoList = service.GetAllByPage(
                    sTime, eTime, storageIds, productSampleIds, productTypeIds, productSpecIds,
                    pageIndex, 30);
                // If the call returns null, nothing is appended and the gate stays closed.
                if (storageOrderStatisticsDtoList != null) {
                    Dispatcher.Invoke(new Action(() => {
                        // Drops a stale page. Example: page 2 is requested while searchVersion is
                        // 4, then the user searches again and it becomes 5. When page 2 arrives, 4
                        // differs from 5, so it is not appended to the new page 1.
                        if (requestVersion != searchVersion) return;
                        // Appends to the existing rows without clearing them first.
                        foreach (var dto in storageOrderStatisticsDtoList) {
                            StatisticsMainInfoVM tmpStatisticsMainInfoVm = new StatisticsMainInfoVM();
                            tmpStatisticsMainInfoVm.ObtainTime = Convert.ToDateTime(dto.ObtainTime).ToString("yyyy-MM-dd");
                            tmpStatisticsMainInfoVm.ProductId = dto.ProductSampleId;
                            tmpStatisticsMainInfoVm.ProductName = dto.ProductSampleName;
                            tmpStatisticsMainInfoVm.ProductTypeId = dto.ProductTypeId;
                            tmpStatisticsMainInfoVm.ProductTypeName = dto.ProductTypeName;
                            tmpStatisticsMainInfoVm.ProductSpecId = dto.ProductSpecId;
                            tmpStatisticsMainInfoVm.ProductSpecName = dto.ProductSpecName;
                            tmpStatisticsMainInfoVm.StorageId = dto.StorageId;
                            tmpStatisticsMainInfoVm.StorageCode = dto.StorageName;
                            tmpStatisticsMainInfoVm.ProductUnit = dto.ProductUnit;
                            tmpStatisticsMainInfoVm.TakeTotalVolume = dto.TakeTotalVolume;
                            tmpStatisticsMainInfoVm.TakeTotalTunnage = dto.TakeTotalTunnage;
                            tmpStatisticsMainInfoVm.TakeTotalTunnage = dto.TakeTotalTunnage;
                            tmpStatisticsMainInfoVm.TakeTotalAmount = dto.TakeTotalAmount;
                            tmpStatisticsMainInfoVm.ObtainTotalVolume = dto.ObtainTotalVolume;
                            tmpStatisticsMainInfoVm.ObtainTotalTunnage = dto.ObtainTotalTunnage;
                            tmpStatisticsMainInfoVm.ObtainTotalAmount = dto.ObtainTotalAmount;
                            statisticsMainVm.StorageStatisticsInfoVmList.Add(tmpStatisticsMainInfoVm);
                        }
                        // Reopens paging only for a successful full page. A page of 30 rows lets
                        // the next bottom scroll fetch another page. A page of 12 rows counts as
                        // the last one, so scrolling stops loading until the next search.
                        if (storageOrderStatisticsDtoList.Flag
                            && storageOrderStatisticsDtoList.Count >= 30) {
                            canRefreshPage = true;
                        }
                    }));
                }
            }).Start();
        }

    }
}
