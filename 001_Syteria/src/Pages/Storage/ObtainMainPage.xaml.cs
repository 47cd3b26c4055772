/*
 * Shows a filterable, incrementally loaded list of storage obtain order items backed by
 * IStorageObtainService, and lets the user edit or delete orders and export the loaded rows to an
 * .xls file. Filter choices made through dialogs and the single-volume checklist are mirrored into
 * the view model's lists and its SearchTagList; tag close buttons and reset undo them. RefreshData
 * runs a fresh search from page 1 and must come before RefreshPageData, which the grid's scroll
 * handler calls to append later pages. The canRefreshPage and searchVersion fields coordinate
 * these two loads so that only one page request is armed and stale pages are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
using Microsoft.Win32;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainMainPage.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainMainPage : UserControl, IPage
    {
        /// <summary>
        /// Gate for scroll-triggered paging. The scroll handler loads another page only while this
        /// is true, and it clears the flag before loading. RefreshData sets it again only when its
        /// results put rows in the grid. RefreshPageData sets it only when a page came back with at
        /// least 30 orders, so a short page ends paging until the next search.
        /// </summary>
        private bool canRefreshPage = true;

        /// <summary>
        /// Generation counter that every RefreshData call increases. RefreshPageData captures it
        /// before starting its thread and drops the page if it has changed in the meantime. For
        /// example, a page requested under version 3 is ignored once a new search has raised the
        /// counter to 4.
        /// </summary>
        private int searchVersion = 0;

        public ObtainMainPage()
        {
            InitializeComponent();
        }

        private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside a grid row, so its DataContext is that row's
            // ObtainMainInfoVM; Id is the parent order, not the item.
            var obtainMainInfoVm = (sender as Button).DataContext as ObtainMainInfoVM;

            // The dialog gets the order Id; confirming it reruns the search from page 1 so the
            // edited order appears with its current values.
            var modifyDialog = new ObtainMainDetailDialog(obtainMainInfoVm.Id);
            modifyDialog.OkClick += dialog =>
            {
                RefreshData();
            };
            SyteriaDialogHost.Show(null, modifyDialog);
        }

        private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
        {
            var obtainMainInfoVm = (sender as Button).DataContext as ObtainMainInfoVM;

            // The dialog offers two confirmations: OkItemClick removes only this row's item, and
            // OkAllClick removes the whole order with all its items.
            var storageDeleteDialog = new StorageDeleteDialog();

            storageDeleteDialog.OkItemClick += (src, args) =>
            {
                // The Staffer is bound to this page. DoExecute performs the removal and hands the
                // service result to d through FromBaseDto, and OnSuccess reloads the list from
                // page 1.
                var staffer = new Staffer(this);
                staffer.OnSuccess += (control, o) =>
                {
                    RefreshData();
                };
                staffer.DoExecute += (o, d) =>
                {
                    var storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                    // ItemId identifies the single order item shown in this row.
                    var result = storageObtainService.RemoveStorageOrderObtainItem(obtainMainInfoVm.ItemId);
                    d.FromBaseDto(result);
                };
                staffer.Start();
            };
            storageDeleteDialog.OkAllClick += (src, args) =>
            {
                var staffer = new Staffer(this);
                staffer.OnSuccess += (control, o) =>
                {
                    RefreshData();
                };
                staffer.DoExecute += (o, d) =>
                {
                    var storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                    // Id is the order the row belongs to, so every row of that order disappears
                    // after the refresh.
                    var result = storageObtainService.RemoveStorageOrderObtain(obtainMainInfoVm.Id);
                    d.FromBaseDto(result);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, storageDeleteDialog);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A search always restarts from page 1 and replaces the loaded rows instead of
            // appending to them.
            RefreshData();
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset clears every text filter, selection list and tag, and sets both dates to
            // today. It does not run a query; the user still has to press search.
            var obtainMainVm = this.DataContext as ObtainMainVM;
            obtainMainVm.StorageHintText = string.Empty;
            obtainMainVm.SingleVolumeHintText = string.Empty;
            obtainMainVm.CustomName = string.Empty;
            obtainMainVm.CustomPhone = string.Empty;
            obtainMainVm.ProductHintText = string.Empty;
            var nowTime = DateTime.Now;
            // This is the same format that RefreshData parses back with DateTime.Parse, so a
            // today-to-today range searches one full day.
            obtainMainVm.StartDateTime = nowTime.ToString("yyyy-MM-dd");
            obtainMainVm.EndDateTime = nowTime.ToString("yyyy-MM-dd");
            obtainMainVm.SearchStorageStoreVmList.Clear();
            obtainMainVm.SearchProductSpecVmList.Clear();
            obtainMainVm.SearchProductTypeVmList.Clear();
            obtainMainVm.SearchStorageSingleVolumeVmList.Clear();
            obtainMainVm.SearchTagList.Clear();
            // Deselecting the checklist box keeps its visible selection in step with the cleared
            // tags.
            if (CLBoxSingleVolumeList.SelectedItems != null && CLBoxSingleVolumeList.SelectedItems.Count > 0)
            {
                CLBoxSingleVolumeList.SelectedItems.Clear();
            }
        }

        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            // Removes the clicked filter tag and the matching entry from the view model list of
            // its kind, then rebuilds that kind's hint text from what is left.
            var obtainMainVm = this.DataContext as ObtainMainVM;
            var vm = (sender as Button).DataContext as SearchTagVM;
            if (vm.TagType == SearchTagType.Storage)
            {
                // Tag codes are the entity Id written as a string, so they are parsed back to
                // compare against Ids; a non-numeric code makes Convert.ToInt64 throw.
                var id = Convert.ToInt64(vm.Code);
                var entityVm =
                    obtainMainVm.SearchStorageStoreVmList.FirstOrDefault(vm1 => vm1.Id == id);
                if (entityVm != null)
                {
                    obtainMainVm.SearchStorageStoreVmList.Remove(entityVm);
                    // The storage hint text is rebuilt only when a matching store was found and
                    // removed.
                    obtainMainVm.StorageHintText = string.Join(",",
                        obtainMainVm.SearchStorageStoreVmList.Select(vm1 => vm1.StoreName).ToList());
                }
            }
            else if (vm.TagType == SearchTagType.ProductType)
            {
                var id = Convert.ToInt64(vm.Code);
                var entityVm =
                    obtainMainVm.SearchProductTypeVmList.FirstOrDefault(vm1 => vm1.Id == id);
                if (entityVm != null)
                {
                    obtainMainVm.SearchProductTypeVmList.Remove(entityVm);
                }

                // Product types and specs share one hint text, so both lists are joined and the
                // text is rebuilt even when nothing was removed.
                var tName = string.Join(",",
                    obtainMainVm.SearchProductTypeVmList.Select(vm1 => vm1.ProductTypeName).ToList());
                var sName = string.Join(",",
                    obtainMainVm.SearchProductSpecVmList.Select(vm1 => vm1.ProductSpecName).ToList());
                // Trimming commas drops the separator left by an empty half. For example, no types
                // and spec names "A,B" give ",A,B", which becomes "A,B".
                obtainMainVm.ProductHintText = string.Join(",", new string[] {tName, sName}).Trim(new char[] {','});
            }
            else if (vm.TagType == SearchTagType.ProductSpec)
            {
                var id = Convert.ToInt64(vm.Code);
                var entityVm =
                    obtainMainVm.SearchProductSpecVmList.FirstOrDefault(vm1 => vm1.Id == id);
                if (entityVm != null)
                {
                    obtainMainVm.SearchProductSpecVmList.Remove(entityVm);
                }

                var tName = string.Join(",",
                    obtainMainVm.SearchProductTypeVmList.Select(vm1 => vm1.ProductTypeName).ToList());
                var sName = string.Join(",",
                    obtainMainVm.SearchProductSpecVmList.Select(vm1 => vm1.ProductSpecName).ToList());
                obtainMainVm.ProductHintText = string.Join(",", new string[] {tName, sName}).Trim(new char[] {','});
            }
            else if (vm.TagType == SearchTagType.SignleVolume)
            {
                // Single-volume entries are matched by comparing the string form of the stored Id
                // with the tag code, which is the same conversion used when the tag was created.
                var dialogVolumeVm =
                    obtainMainVm.SearchStorageSingleVolumeVmList.FirstOrDefault(sv => Convert.ToString(sv.Id) == vm.Code);
                if (dialogVolumeVm != null)
                {
                    obtainMainVm.SearchStorageSingleVolumeVmList.Remove(dialogVolumeVm);
                    obtainMainVm.SingleVolumeHintText = string.Join(",",
                        obtainMainVm.SearchStorageSingleVolumeVmList.Select(sv => sv.SingleName).ToList());
                }
                // A single-volume tag may also come from the checklist box selection, so the
                // matching selected item is deselected too.
                var entityVmList = CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
                if (obtainMainVm.SearchTagList != null && entityVmList != null)
                {
                    // Checklist items carry double Ids, so the code is parsed as a double here.
                    var id = Convert.ToDouble(vm.Code);
                    var entityVm = entityVmList.FirstOrDefault(sv => sv.Id == id);
                    if (entityVm != null)
                    {
                        CLBoxSingleVolumeList.SelectedItems.Remove(entityVm);
                    }
                }
            }

            // The tag itself is removed last, for every tag type, whether or not a matching list
            // entry existed.
            obtainMainVm.SearchTagList.Remove(vm);
        }

        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
        }

        private void DPEndTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DPStartTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void BtnChooseProduct_Click(object sender, RoutedEventArgs e)
        {
            var obtainMainVm = this.DataContext as ObtainMainVM;
            // The dialog receives copies of the current type and spec lists so it can pre-check
            // them; changes reach the view model only in the OkClick handler.
            var dialog = new ObtainSearchProductDialog(obtainMainVm.SearchProductTypeVmList.ToList(),
                obtainMainVm.SearchProductSpecVmList.ToList());
            dialog.OkClick += (ObtainSearchProductDialog dialog1) =>
            {
                var tName = "";
                var sName = "";
                // For each kind, the handler makes the view model list equal the checked list. It
                // adds missing checked entries along with their tags, removes entries that are no
                // longer checked along with their tags, and clears both when nothing is checked.
                var searchProductSpecVmList = dialog1.CheckedSearchProductSpecList;
                if (searchProductSpecVmList != null && searchProductSpecVmList.Count > 0)
                {
                    foreach (var searchProductSpecVm in searchProductSpecVmList)
                    {
                        // Entries are matched by Id, so an entry that is already present keeps its
                        // existing instance and tag.
                        if (!obtainMainVm.SearchProductSpecVmList.Any(vm => vm.Id == searchProductSpecVm.Id))
                        {
                            obtainMainVm.SearchProductSpecVmList.Add(searchProductSpecVm);

                            string stId = System.Convert.ToString(searchProductSpecVm.Id);
                            // Guards against a second tag for the same spec Id.
                            if (!(obtainMainVm.SearchTagList.Any(st => (st.TagType == SearchTagType.ProductSpec) && (st.Code == stId))))
                            {
                                obtainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchProductSpecVm.ProductSpecName,
                                    TagType = SearchTagType.ProductSpec
                                });
                            }
                        }
                    }

                    // An indexed loop is used because entries are removed while iterating; i--
                    // makes the next pass revisit the index the following entry shifted into. For
                    // example, the list [A,B,C] with only A and C checked removes B at i=1 and
                    // then checks C at i=1.
                    for (int i = 0; i < obtainMainVm.SearchProductSpecVmList.Count; i++)
                    {
                        var searchProductSpecVm = obtainMainVm.SearchProductSpecVmList[i];
                        if (!searchProductSpecVmList.Any(vm => vm.Id == searchProductSpecVm.Id))
                        {
                            obtainMainVm.SearchProductSpecVmList.Remove(searchProductSpecVm);
                            string stId = System.Convert.ToString(searchProductSpecVm.Id);
                            var stag = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                (st.TagType == SearchTagType.ProductSpec) && (st.Code == stId));
                            if (stag != null)
                            {
                                obtainMainVm.SearchTagList.Remove(stag);
                            }

                            i--;
                        }
                    }

                    // sName stays empty when no spec is checked, and the final comma trim relies
                    // on that.
                    sName += string.Join(",",
                        searchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
                }
                else
                {
                    obtainMainVm.SearchProductSpecVmList.Clear();
                    // The tags are collected with ToList first, so removing them does not modify
                    // the sequence being enumerated.
                    var stList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductSpec)
                        .ToList();
                    foreach (var sv in stList)
                    {
                        obtainMainVm.SearchTagList.Remove(sv);
                    }
                }

                // Product types go through the same add, prune and clear steps as specs, building
                // tName instead.
                var searchProductTypeVmList = dialog1.CheckedSearchProductTypeList;
                if (searchProductTypeVmList != null && searchProductTypeVmList.Count > 0)
                {
                    foreach (var searchProductTypeVm in searchProductTypeVmList)
                    {
                        if (!obtainMainVm.SearchProductTypeVmList.Any(vm => vm.Id == searchProductTypeVm.Id))
                        {
                            obtainMainVm.SearchProductTypeVmList.Add(searchProductTypeVm);

                            string stId = System.Convert.ToString(searchProductTypeVm.Id);
                            if (!(obtainMainVm.SearchTagList.Any(st =>
                                (st.TagType == SearchTagType.ProductType) && (st.Code == stId))))
                            {
                                obtainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchProductTypeVm.ProductTypeName,
                                    TagType = SearchTagType.ProductType
                                });
                            }
                        }
                    }

                    for (int i = 0; i < obtainMainVm.SearchProductTypeVmList.Count; i++)
                    {
                        var searchProductTypeVm = obtainMainVm.SearchProductTypeVmList[i];
                        if (!searchProductTypeVmList.Any(vm => vm.Id == searchProductTypeVm.Id))
                        {
                            obtainMainVm.SearchProductTypeVmList.Remove(searchProductTypeVm);
                            string stId = System.Convert.ToString(searchProductTypeVm.Id);
                            var stag = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                (st.TagType == SearchTagType.ProductType) && (st.Code == stId));
                            if (stag != null)
                            {
                                obtainMainVm.SearchTagList.Remove(stag);
                            }

                            i--;
                        }
                    }

                    tName += string.Join(",",
                        searchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
                }
                else
                {
                    obtainMainVm.SearchProductTypeVmList.Clear();
                    var stList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductType)
                        .ToList();
                    foreach (var sv in stList)
                    {
                        obtainMainVm.SearchTagList.Remove(sv);
                    }
                }

                // The hint shows types first, then specs, with any leading or trailing comma
                // trimmed when one side is empty.
                obtainMainVm.ProductHintText = string.Join(",", new string[] {tName, sName}).Trim(new char[] {','});
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnChooseStore_Click(object sender, RoutedEventArgs e)
        {
            var obtainMainVm = this.DataContext as ObtainMainVM;
            // Store selection mirrors the product dialog: the checked list replaces
            // SearchStorageStoreVmList and the Storage tags, keyed by store Id.
            var dialog = new ObtainSearchStoreDialog(obtainMainVm.SearchStorageStoreVmList.ToList());
            dialog.OkClick += dialog1 =>
            {
                var storageStoreVmList = dialog1.CheckedStorageStoresList;
                if (storageStoreVmList != null && storageStoreVmList.Count > 0)
                {
                    // The hint text comes straight from the checked list, so it follows the
                    // dialog's order rather than the view model list's order.
                    obtainMainVm.StorageHintText = string.Join(",",
                        storageStoreVmList.Select(vm => vm.StoreName).ToList());

                    foreach (var searchStorageStoreVm in storageStoreVmList)
                    {
                        if (!obtainMainVm.SearchStorageStoreVmList.Any(vm => vm.Id == searchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageStoreVmList.Add(searchStorageStoreVm);

                            string stId = System.Convert.ToString(searchStorageStoreVm.Id);
                            if (!(obtainMainVm.SearchTagList.Any(st =>
                                (st.TagType == SearchTagType.Storage) && (st.Code == stId))))
                            {
                                obtainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchStorageStoreVm.StoreName,
                                    TagType = SearchTagType.Storage
                                });
                            }
                        }
                    }

                    // This uses the same index-adjusting removal as the product lists: after
                    // removing at i, i-- keeps the next entry from being skipped.
                    for (int i = 0; i < obtainMainVm.SearchStorageStoreVmList.Count; i++)
                    {
                        var searchStorageStoreVm = obtainMainVm.SearchStorageStoreVmList[i];
                        if (!storageStoreVmList.Any(vm => vm.Id == searchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageStoreVmList.Remove(searchStorageStoreVm);
                            string stId = System.Convert.ToString(searchStorageStoreVm.Id);
                            var stag = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                (st.TagType == SearchTagType.Storage) && (st.Code == stId));
                            if (stag != null)
                            {
                                obtainMainVm.SearchTagList.Remove(stag);
                            }

                            i--;
                        }
                    }
                }
                else
                {
                    // An empty or null checked list clears all store filters, their tags and the
                    // hint text.
                    obtainMainVm.SearchStorageStoreVmList.Clear();
                    var stList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.Storage).ToList();
                    foreach (var sv in stList)
                    {
                        obtainMainVm.SearchTagList.Remove(sv);
                    }

                    obtainMainVm.StorageHintText = "";
                }
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        #region Implementation of INavigationEvent

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each arrival on the page runs a fresh search from page 1 with the current filters.
            RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Reads all filters from the view model and queries the first page of 30 through the
        /// Staffer. It then replaces the grid rows and summary totals with the result.
        /// </summary>
        public void RefreshData()
        {
            var obtainMainVm = this.DataContext as ObtainMainVM;
            // The PageIndex reset and version increase happen before validation, so even a
            // rejected date range stops any page still in flight from being appended.
            obtainMainVm.PageIndex = 1;
            var pageIndex = obtainMainVm.PageIndex;
            searchVersion++;
            canRefreshPage = true;

            // A range with exactly one blank date is rejected; when both are blank there is no
            // time filter, and empty sTime and eTime are sent.
            if ((string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime))
            {
                // DateTime.Parse throws FormatException on text it cannot read. A start later than
                // the end shows the alert instead of querying.
                var startTime = DateTime.Parse(obtainMainVm.StartDateTime);
                var endTime = DateTime.Parse(obtainMainVm.EndDateTime);
                if (DateTime.Compare(startTime, endTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");
            }

            // Widens the date-only bounds to whole days, so equal start and end dates cover that
            // day from 00:00:00 through 23:59:59.
            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";

            string customName = obtainMainVm.CustomName;
            string customPhone = obtainMainVm.CustomPhone;
            // Id lists are sent comma separated; for example, stores 3 and 7 give "3,7", and an
            // empty list gives an empty string.
            string storageIds = string.Join(",",
                obtainMainVm.SearchStorageStoreVmList.Select(vm => vm.Id).ToList());
            // No product sample filter is collected on this page, so this is always sent empty.
            string productSampleIds = "";
            string productTypeIds = string.Join(",",
                obtainMainVm.SearchProductTypeVmList.Select(vm => vm.Id).ToList());
            string productSpecIds = string.Join(",",
                obtainMainVm.SearchProductSpecVmList.Select(vm => vm.Id).ToList());

            string singleVolumes = "";
            // Single-volume filters are taken from the tags, not from
            // SearchStorageSingleVolumeVmList, so both the dialog and the checklist box selection
            // feed the query.
            var singleVolumeList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                .Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }

            // Paging stays disabled while the first page loads; it is re-enabled below only if
            // rows arrive.
            canRefreshPage = false;
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                // Fetches page 1 with a page size of 30, together with summary totals for the
                // whole filter.
                var storageObtainRootDto =
                    storageObtainService.GetAll(sTime, eTime, customName, customPhone, storageIds,
                        productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex,
                        30);

                if (storageObtainRootDto.Flag)
                {
                    var storageOrderObtainDtoPage = storageObtainRootDto.ListPage;
                    var storageOrderObtainDtoList = storageOrderObtainDtoPage.Data;
                    // Collection and control changes go through the Dispatcher so that they run on
                    // the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Existing rows are cleared even when the result holds no data, so an
                        // empty result leaves an empty grid.
                        obtainMainVm.StorageObtainInfoVmList.Clear();

                        if (storageOrderObtainDtoList != null)
                        {
                            // Each order is flattened into one row per item, with the order fields
                            // repeated on every row; for example, orders with 3 and 1 items give 4
                            // rows.
                            foreach (var orderObtainDto in storageOrderObtainDtoList)
                            {
                                var obtainList = orderObtainDto.StorageOrderObtainItemDtoList;
                                foreach (var itemDto in obtainList)
                                {
                                    var itemVm = new ObtainMainInfoVM();
                                    // The row's Id is the order and its ItemId is the item; these
                                    // are the values the modify and delete buttons read back.
                                    itemVm.Id = orderObtainDto.Id;
                                    itemVm.ItemId = itemDto.Id;
                                    itemVm.ObtainTime = Convert.ToDateTime(orderObtainDto.ObtainTime).ToString("yyyy-MM-dd");
                                    itemVm.ProductName = orderObtainDto.ProductSampleName;
                                    itemVm.ProductTypeName = orderObtainDto.ProductTypeName;
                                    itemVm.CustomName = orderObtainDto.StorageCustomName;
                                    itemVm.CustomPhone = orderObtainDto.StorageCustomPhone;
                                    itemVm.Amount = itemDto.ObtainAmount;
                                    itemVm.StorageCode = itemDto.StorageName;
                                    itemVm.ProductSpecName = itemDto.ProductSpecName;
                                    itemVm.SingleVolume = itemDto.ObtainSingleVolume;
                                    itemVm.ProductUnit = itemDto.ProductUnit;
                                    itemVm.TotalVolume = itemDto.ObtainVolume;
                                    // TotalTunnage is ObtainVolume divided by 2000; for example,
                                    // 5000 gives 2.5.
                                    itemVm.TotalTunnage = itemDto.ObtainVolume / 2000d;
                                    itemVm.AddTime = itemDto.AddTime;
                                    obtainMainVm.StorageObtainInfoVmList.Add(itemVm);
                                }
                            }
                        }

                        // The totals come from the service's summary for the whole filter, not
                        // from the rows loaded so far.
                        obtainMainVm.ResultSumAmount = storageObtainRootDto.SumAmount;
                        obtainMainVm.ResultSumCount = storageObtainRootDto.SumOrderCount;
                        obtainMainVm.ResultSumVolume = storageObtainRootDto.SumVolume;
                        obtainMainVm.ResultSumTunnage = storageObtainRootDto.SumTunnage;
                        // Scrolling to the first row puts the new results at the top. With no
                        // rows, canRefreshPage stays false and scrolling loads nothing.
                        if (DGStorageOrderList.Items.Count > 0)
                        {
                            canRefreshPage = true;
                            DGStorageOrderList.ScrollIntoView(DGStorageOrderList.Items[0]);
                        }
                    }));
                }

                // The result is passed to the Staffer through d whether or not Flag was set.
                d.FromBaseDto(storageObtainRootDto);
            };
            staffer.Start();
        }

        private void BtnChooseSingleVolume_Click(object sender, RoutedEventArgs e)
        {
            // The single-volume dialog follows the same replace-and-prune pattern as stores, keyed
            // by volume Id and using SignleVolume tags.
            var obtainMainVm = this.DataContext as ObtainMainVM;
            var dialog =
                new ObtainSearchSingleVolumeDialog(
                    obtainMainVm.SearchStorageSingleVolumeVmList.ToList());
            dialog.OkClick += (ObtainSearchSingleVolumeDialog dialog1) =>
            {
                var singleVolumeVmList = dialog1.CheckedStorageSingleVolumeVmList;
                if (singleVolumeVmList != null && singleVolumeVmList.Count > 0)
                {
                    obtainMainVm.SingleVolumeHintText = string.Join(",",
                        singleVolumeVmList.Select(vm => vm.SingleName).ToList());

                    foreach (var searchStorageStoreVm in singleVolumeVmList)
                    {
                        if (!obtainMainVm.SearchStorageSingleVolumeVmList.Any(vm =>
                            vm.Id == searchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageSingleVolumeVmList.Add(searchStorageStoreVm);

                            string stId = System.Convert.ToString(searchStorageStoreVm.Id);
                            if (!(obtainMainVm.SearchTagList.Any(st =>
                                (st.TagType == SearchTagType.SignleVolume) && (st.Code == stId))))
                            {
                                obtainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchStorageStoreVm.SingleName,
                                    TagType = SearchTagType.SignleVolume
                                });
                            }
                        }
                    }

                    // Uses the index-adjusting removal found in the other dialogs, so the entry
                    // that shifts into index i is not skipped.
                    for (int i = 0; i < obtainMainVm.SearchStorageSingleVolumeVmList.Count; i++)
                    {
                        var singleVolumeVm = obtainMainVm.SearchStorageSingleVolumeVmList[i];
                        if (!singleVolumeVmList.Any(vm => vm.Id == singleVolumeVm.Id))
                        {
                            obtainMainVm.SearchStorageSingleVolumeVmList.Remove(singleVolumeVm);
                            string stId = System.Convert.ToString(singleVolumeVm.Id);
                            var stag = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                (st.TagType == SearchTagType.SignleVolume) && (st.Code == stId));
                            if (stag != null)
                            {
                                obtainMainVm.SearchTagList.Remove(stag);
                            }

                            i--;
                        }
                    }
                }
                else
                {
                    // When nothing is checked, the volume list, its tags and the hint text are all
                    // cleared.
                    obtainMainVm.SearchStorageSingleVolumeVmList.Clear();

                    var stList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                        .ToList();
                    foreach (var sv in stList)
                    {
                        obtainMainVm.SearchTagList.Remove(sv);
                    }

                    obtainMainVm.SingleVolumeHintText = "";
                }
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        #endregion

        /// <summary>
        /// Writes only the rows already loaded into StorageObtainInfoVmList, in their list order,
        /// to an .xls workbook at the chosen path.
        /// </summary>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "files(*.xls)|*.xls";
            sfd.FileName = "StorageObtain.xls";
            if (sfd.ShowDialog() == true)
            {
                // HSSFWorkbook writes the binary .xls format, which matches the file filter.
                HSSFWorkbook workbook = new HSSFWorkbook();
                HSSFSheet sheet = (HSSFSheet) workbook.CreateSheet("入库单");
                // Header row 0 holds 13 column titles; data rows start at row 1 and fill the same
                // 13 columns in the same order.
                IRow rowheader = sheet.CreateRow(0);
                rowheader.CreateCell(0).SetCellValue("入库时间");
                rowheader.CreateCell(1).SetCellValue("库号");
                rowheader.CreateCell(2).SetCellValue("客户姓名");
                rowheader.CreateCell(3).SetCellValue("客户电话");
                rowheader.CreateCell(4).SetCellValue("商品名称");
                rowheader.CreateCell(5).SetCellValue("类型");
                rowheader.CreateCell(6).SetCellValue("规格");
                rowheader.CreateCell(7).SetCellValue("单位");
                rowheader.CreateCell(8).SetCellValue("数量");
                rowheader.CreateCell(9).SetCellValue("每件重量");
                rowheader.CreateCell(10).SetCellValue("总重量");
                rowheader.CreateCell(11).SetCellValue("总吨数");
                rowheader.CreateCell(12).SetCellValue("创建时间");

                var obtainMainVm = this.DataContext as ObtainMainVM;
                var rowCount = 1;
                foreach (var obtainMainInfoVm in obtainMainVm.StorageObtainInfoVmList)
                {
                    var rowItem = sheet.CreateRow(rowCount++);
                    rowItem.CreateCell(0).SetCellValue(obtainMainInfoVm.ObtainTime);
                    rowItem.CreateCell(1).SetCellValue(obtainMainInfoVm.StorageCode);
                    rowItem.CreateCell(2).SetCellValue(obtainMainInfoVm.CustomName);
                    rowItem.CreateCell(3).SetCellValue(obtainMainInfoVm.CustomPhone);
                    rowItem.CreateCell(4).SetCellValue(obtainMainInfoVm.ProductName);
                    rowItem.CreateCell(5).SetCellValue(obtainMainInfoVm.ProductTypeName);
                    rowItem.CreateCell(6).SetCellValue(obtainMainInfoVm.ProductSpecName);
                    rowItem.CreateCell(7).SetCellValue(obtainMainInfoVm.ProductUnit);
                    rowItem.CreateCell(8).SetCellValue(obtainMainInfoVm.Amount);
                    rowItem.CreateCell(9).SetCellValue(obtainMainInfoVm.SingleVolume);
                    rowItem.CreateCell(10).SetCellValue(obtainMainInfoVm.TotalVolume);
                    rowItem.CreateCell(11).SetCellValue(obtainMainInfoVm.TotalTunnage);
                    rowItem.CreateCell(12).SetCellValue(obtainMainInfoVm.AddTime);
                }

                // FileMode.Create overwrites an existing file of the same name.
                FileStream file = new FileStream(sfd.FileName, FileMode.Create);
                workbook.Write(file);
                file.Close();
                workbook.Close();
            }
        }

        private void DGStorageOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //如果是垂直方向的滚动触发。
            var scrollViewer = e.OriginalSource as ScrollViewer;
            // Only vertical scrolling that reaches the bottom can trigger the next page.
            if (e.VerticalChange != 0)
            {
                double verticalOffset = e.VerticalOffset;
                double ScrollableHeight = scrollViewer.ScrollableHeight;
                // This is an exact equality test, so the load fires only when the offset lands
                // exactly on ScrollableHeight.
                if ((verticalOffset) == ScrollableHeight)
                {
                    if (canRefreshPage)
                    {
                        // The flag is cleared before loading, so further scroll events during the
                        // load do not request the same page again.
                        canRefreshPage = false;
                        this.RefreshPageData();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the next page on a worker thread with the same filters as RefreshData and appends
        /// its rows. Unlike RefreshData, it neither clears rows nor updates the summary totals.
        /// </summary>
        private void RefreshPageData()
        {
            var obtainMainVm = this.DataContext as ObtainMainVM;

            // Same validation as RefreshData; returning here leaves canRefreshPage false, because
            // the scroll handler has already cleared it.
            if ((string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime))
            {
                var startTime = DateTime.Parse(obtainMainVm.StartDateTime);
                var endTime = DateTime.Parse(obtainMainVm.EndDateTime);
                if (DateTime.Compare(startTime, endTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");
            }

            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";

            string customName = obtainMainVm.CustomName;
            string customPhone = obtainMainVm.CustomPhone;
            string storageIds = string.Join(",",
                obtainMainVm.SearchStorageStoreVmList.Select(vm => vm.Id).ToList());
            string productSampleIds = "";
            string productTypeIds = string.Join(",",
                obtainMainVm.SearchProductTypeVmList.Select(vm => vm.Id).ToList());
            string productSpecIds = string.Join(",",
                obtainMainVm.SearchProductSpecVmList.Select(vm => vm.Id).ToList());

            string singleVolumes = "";
            var singleVolumeList = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                .Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }

            // Pre-increment: after a search PageIndex is 1, so the first scroll requests page 2
            // and stores 2 back.
            var pageIndex = ++obtainMainVm.PageIndex;
            // Captured on the UI thread before the thread starts, for the staleness check below.
            var version = searchVersion;
            // A plain thread keeps the service call off the UI thread. Any exception is caught and
            // discarded, which leaves no rows appended and paging disabled.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
              try
              {
                var storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                var storageOrderObtainDtoList =
                    storageObtainService.GetAllByPage(sTime, eTime, customName, customPhone, storageIds,
                        productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex,
                        30);
                if (storageOrderObtainDtoList.Flag)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A search started after this request has changed searchVersion, so this
                        // page belongs to the old filters and is dropped.
                        if (version != searchVersion) return;
                        foreach (var orderObtainDto in storageOrderObtainDtoList)
                        {
                            var obtainList = orderObtainDto.StorageOrderObtainItemDtoList;
                            foreach (var itemDto in obtainList)
                            {
                                var itemVm = new ObtainMainInfoVM();
                                itemVm.Id = orderObtainDto.Id;
                                itemVm.ItemId = itemDto.Id;
                                itemVm.ObtainTime = Convert.ToDateTime(orderObtainDto.ObtainTime).ToString("yyyy-MM-dd");
                                itemVm.ProductName = orderObtainDto.ProductSampleName;
                                itemVm.ProductTypeName = orderObtainDto.ProductTypeName;
                                itemVm.CustomName = orderObtainDto.StorageCustomName;
                                itemVm.CustomPhone = orderObtainDto.StorageCustomPhone;
                                itemVm.Amount = itemDto.ObtainAmount;
                                itemVm.StorageCode = itemDto.StorageName;
                                itemVm.ProductSpecName = itemDto.ProductSpecName;
                                itemVm.SingleVolume = itemDto.ObtainSingleVolume;
                                itemVm.ProductUnit = itemDto.ProductUnit;
                                itemVm.TotalVolume = itemDto.ObtainVolume;
                                itemVm.TotalTunnage = itemDto.ObtainVolume / 2000d;
                                itemVm.AddTime = itemDto.AddTime;
                                obtainMainVm.StorageObtainInfoVmList.Add(itemVm);
                            }
                        }

                        // Only a full page of 30 orders re-arms paging; a shorter page is treated
                        // as the last one.
                        if (storageOrderObtainDtoList.Flag && storageOrderObtainDtoList.Count >= 30)
                        {
                            canRefreshPage = true;
                        }
                    }));
                }
              }
              catch (Exception)
              {
              }
            })).Start();
        }

        /// <summary>
        /// When the single-volume checklist opens, this fetches the distinct volumes for the
        /// current date range and syncs StorageSingleVolumeVmList to them.
        /// </summary>
        private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            RemoteCollection<double> singleVolumeList = null;
            ObtainMainVM obtainMainVm = null;
            this.Dispatcher.Invoke(new Action(() => { obtainMainVm = this.DataContext as ObtainMainVM; }));
            // Same date-range validation and whole-day widening as RefreshData.
            if ((string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                 string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(obtainMainVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(obtainMainVm.EndDateTime))
            {
                var startTime = DateTime.Parse(obtainMainVm.StartDateTime);
                var endTime = DateTime.Parse(obtainMainVm.EndDateTime);
                if (DateTime.Compare(startTime, endTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");
            }

            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";

            var storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
            // Called synchronously in the handler, so the dropdown waits for the service reply.
            singleVolumeList = storageObtainService.getSingleVolumes(-1, sTime, eTime);
            if (singleVolumeList.Flag)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var singleVolume in singleVolumeList)
                    {
                        // Volumes not yet listed are added, with a display name made of the value
                        // plus a unit suffix.
                        if (!obtainMainVm.StorageSingleVolumeVmList.Any(sv => sv.Id == singleVolume))
                        {
                            var itemVm = new ObtainSearchSingleVolumeInfoVM();

                            itemVm.Id = singleVolume;
                            itemVm.SingleName = Convert.ToString(singleVolume) + "斤";
                            obtainMainVm.StorageSingleVolumeVmList?.Add(itemVm);
                        }
                    }

                    // Entries that are no longer returned for this range are removed, using i-- so
                    // the shifted next entry is not skipped.
                    for (int i = 0; i < obtainMainVm.StorageSingleVolumeVmList.Count; i++)
                    {
                        var singleVolumeVm = obtainMainVm.StorageSingleVolumeVmList[i];
                        if (!singleVolumeList.Any(v => v == singleVolumeVm.Id))
                        {
                            obtainMainVm.StorageSingleVolumeVmList.Remove(singleVolumeVm);
                            i--;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Keeps the SignleVolume tags equal to the checklist selection. With nothing selected, all
        /// such tags are removed; selected volumes without a tag get one; tags with no selected
        /// volume are removed.
        /// </summary>
        private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var obtainMainVm = this.DataContext as ObtainMainVM;
            var entityVmList = CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
            // Snapshot taken with ToList, so adding and removing tags below does not disturb these
            // loops.
            var currentSearchTagVmList =
                obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                    .ToList();
            if (entityVmList == null || entityVmList.Count == 0)
            {
                if (currentSearchTagVmList != null && currentSearchTagVmList.Count > 0)
                {
                    foreach (var sstVm in currentSearchTagVmList)
                    {
                        obtainMainVm.SearchTagList.Remove(sstVm);
                    }
                }
            }

            foreach (var obtainSearchSingleVolumeInfoVm in entityVmList)
            {
                var code = Convert.ToString(obtainSearchSingleVolumeInfoVm.Id);
                // Codes are compared as strings produced by Convert.ToString of the double Id,
                // which is the same form the tags were created with.
                if (!currentSearchTagVmList.Any(sstv => sstv.Code == code))
                {
                    obtainMainVm.SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = Convert.ToString(obtainSearchSingleVolumeInfoVm.SingleName),
                        TagType = SearchTagType.SignleVolume
                    });
                }
            }

            foreach (var currentSearchTagVm in currentSearchTagVmList)
            {
                // Tag codes are parsed back to double to compare them with the selected Ids.
                var id = Convert.ToDouble(currentSearchTagVm.Code);
                if (!entityVmList.Any(sv => sv.Id == id))
                {
                    obtainMainVm.SearchTagList.Remove(currentSearchTagVm);
                }
            }
        }
    }
}
