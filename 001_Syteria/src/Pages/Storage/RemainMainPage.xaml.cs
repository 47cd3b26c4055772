/*
 * Shows a paged list of remaining stock held in storage. The user can narrow it by customer name,
 * store, product type, product spec and per-piece weight, and can export the loaded rows to an
 * .xls file. Filter choices come from three picker dialogs and a checked list box; each choice is
 * kept in a view-model list and mirrored as a removable tag in SearchTagList, and closing a tag
 * undoes both. RefreshData loads page 1 through a Staffer and replaces the rows, while scrolling
 * the grid to its bottom calls RefreshPageData on a new thread to append the next page of 30. The
 * two loaders share canRefreshPage, which stops overlapping page loads and halts paging after a
 * short page, and searchVersion, which lets a page that returns after a newer search be dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Brushes = System.Windows.Media.Brushes;

namespace Syteria.Pages.Storage
{
    /// <summary>
    ///     RemainMainPage.xaml 的交互逻辑
    /// </summary>
    public partial class RemainMainPage : UserControl, IPage
    {
        /// <summary>
        /// Gate for infinite scrolling: the scroll handler requests a page only while this is true,
        /// and it clears the flag first. RefreshData also clears it, and sets it again only when
        /// the new first page put rows in the grid. RefreshPageData sets it again only when a page
        /// of the current search came back with 30 or more items, so a short page ends paging until
        /// the next search.
        /// </summary>
        private bool canRefreshPage = true;
        /// <summary>
        /// Counts the searches started by RefreshData. RefreshPageData captures the count before
        /// its request and drops the result if it has changed: a page requested at version 3 is
        /// ignored once a new search has raised the counter to 4.
        /// </summary>
        private int searchVersion;

        public RemainMainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Runs a new search from page 1 with whatever filters the view model holds now.
            RefreshData();
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Resets the filters only; the result grid keeps its rows until the next search or
            // navigation. Both date fields are set to today's date formatted as yyyy-MM-dd.
            RemainMainVM vm = DataContext as RemainMainVM;
            vm.CustomName = string.Empty;
            vm.CustomPhone = string.Empty;
            DateTime now = DateTime.Now;
            vm.StartDateTime = now.ToString("yyyy-MM-dd");
            vm.EndDateTime = now.ToString("yyyy-MM-dd");
            vm.StorageHintText = string.Empty;
            vm.ProductHintText = string.Empty;
            vm.SingleVolumeHintText = string.Empty;
            vm.ProductHintText = string.Empty;

            // Clearing every selection list together with the whole tag list keeps them in step,
            // since each tag mirrors one entry of these lists or of the check-box selection.
            vm.SearchStorageStoreVmList.Clear();
            vm.SearchProductSpecVmList.Clear();
            vm.SearchProductTypeVmList.Clear();
            vm.SearchStorageSingleVolumeVmList.Clear();
            vm.SearchTagList.Clear();
            // The check-box selection is held by the control, not by the view model, so it is
            // cleared separately; the items offered in the box stay.
            if (CLBoxSingleVolumeList.SelectedItems != null && CLBoxSingleVolumeList.SelectedItems.Count > 0)
                CLBoxSingleVolumeList.SelectedItems.Clear();
        }

        /// <summary>
        /// 删除搜索标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            // Removes one filter tag and the selection it stands for. The tag's Code holds the
            // selected item's Id as text, so it is parsed back to compare against the lists.
            RemainMainVM vm = DataContext as RemainMainVM;
            SearchTagVM tagVm = (sender as Button)?.DataContext as SearchTagVM;
            if (tagVm.TagType == SearchTagType.Storage)
            {
                // This page writes storage codes with Convert.ToString of the store Id, so ToInt64
                // reads them back; the hint is then rebuilt from the stores that remain.
                long id = Convert.ToInt64(tagVm.Code);
                RemainSearchStorageStoreVM storageStoreVm =
                    vm.SearchStorageStoreVmList.FirstOrDefault(vm1 => vm1.Id == id);
                if (storageStoreVm != null)
                {
                    vm.SearchStorageStoreVmList.Remove(storageStoreVm);
                    vm.StorageHintText = string.Join(",",
                        vm.SearchStorageStoreVmList.Select(vm1 => vm1.StoreName).ToList());
                }
            }
            else if (tagVm.TagType == SearchTagType.ProductType)
            {
                // Product type and spec tags share one hint text, so after the type is removed the
                // hint is rebuilt from both lists below.
                long id = Convert.ToInt64(tagVm.Code);
                RemainSearchProductTypeVM typeVm = vm.SearchProductTypeVmList.FirstOrDefault(vm2 => vm2.Id == id);
                if (typeVm != null)
                {
                    vm.SearchProductTypeVmList.Remove(typeVm);
                }

                string productTypeName =
                    string.Join(",",
                        vm.SearchProductTypeVmList.Select(vm1 => vm1.ProductTypeName).ToList());
                string specName =
                    string.Join(",",
                        vm.SearchProductSpecVmList.Select(vm1 => vm1.ProductSpecName).ToList());
                // Joining and then trimming commas drops the separator when either part is empty:
                // types "A,B" with no specs give "A,B," which trims to "A,B", and both empty give
                // "," which trims to an empty string.
                vm.ProductHintText = string.Join(",", productTypeName, specName).Trim(',');
            }
            else if (tagVm.TagType == SearchTagType.ProductSpec)
            {
                // Same as the type branch, but removes from the spec list; the combined hint is
                // rebuilt the same way.
                long id = Convert.ToInt64(tagVm.Code);
                RemainSearchProductSpecVM specVm = vm.SearchProductSpecVmList.FirstOrDefault(vm2 => vm2.Id == id);
                if (specVm != null)
                {
                    vm.SearchProductSpecVmList.Remove(specVm);
                }

                string productTypeName =
                    string.Join(",",
                        vm.SearchProductTypeVmList.Select(vm1 => vm1.ProductTypeName).ToList());
                string specName =
                    string.Join(",",
                        vm.SearchProductSpecVmList.Select(vm1 => vm1.ProductSpecName).ToList());
                vm.ProductHintText = string.Join(",", productTypeName, specName).Trim(',');
            }
            else if (tagVm.TagType == SearchTagType.SignleVolume)
            {
                // A per-piece weight may have been chosen in the dialog, in the check-box list, or
                // in both, and both paths create tags of this type, so the entry is removed from
                // each place. The dialog list is matched by the text of its Id and the box by the
                // code parsed as a double; code "5" matches an Id of 5.0 in both.
                RemainSearchSingleVolumeInfoVM dialogVolumeVm =
                    vm.SearchStorageSingleVolumeVmList.FirstOrDefault(sv => Convert.ToString(sv.Id) == tagVm.Code);
                if (dialogVolumeVm != null)
                {
                    vm.SearchStorageSingleVolumeVmList.Remove(dialogVolumeVm);
                    vm.SingleVolumeHintText = string.Join(",",
                        vm.SearchStorageSingleVolumeVmList.Select(sv => sv.SingleName).ToList());
                }
                // Only items actually selected in the box are searched, so removing one from
                // SelectedItems deselects that weight in the box as well.
                List<ObtainSearchSingleVolumeInfoVM> searchSingleVolumeInfoVmList =
                    CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
                if (vm.SearchTagList != null && searchSingleVolumeInfoVmList != null)
                {
                    double id = Convert.ToDouble(tagVm.Code);
                    ObtainSearchSingleVolumeInfoVM volumeInfoVm =
                        searchSingleVolumeInfoVmList.FirstOrDefault(sv => sv.Id == id);
                    if (volumeInfoVm != null)
                    {
                        CLBoxSingleVolumeList.SelectedItems.Remove(volumeInfoVm);
                    }
                }
            }
            // The tag itself goes last, after the lists it mirrored have been updated.
            vm.SearchTagList.Remove(tagVm);
        }

        /// <summary>
        /// 搜索商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChooseProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product picker seeded with copies of the chosen types and specs. ToList
            // gives the dialog new lists, so the dialog cannot change the view-model collections
            // directly; the OK handler below merges its result.
            RemainMainVM remainMainVm = DataContext as RemainMainVM;
            RemainSearchProductDialog searchDialog =
                new RemainSearchProductDialog(remainMainVm.SearchProductTypeVmList.ToList(),
                    remainMainVm.SearchProductSpecVmList.ToList());
            // The OK handler treats the dialog's checked lists as the new full selection. It first
            // adds unseen items with a tag each, then removes items and tags that are no longer
            // checked. An empty or null list clears that category.
            searchDialog.OkClick += dialog =>
            {
                string productTypeName = "";
                string productSpecName = "";
                List<RemainSearchProductSpecVM> productSpecVmList = dialog.CheckedSearchProductSpecList;
                if (productSpecVmList != null && productSpecVmList.Count > 0)
                {
                    foreach (RemainSearchProductSpecVM searchProductSpecVm in productSpecVmList)
                    {
                        // Matching by Id keeps an already chosen spec from being added twice, and
                        // the tag check does the same for its tag.
                        if (!remainMainVm.SearchProductSpecVmList.Any(vm => vm.Id == searchProductSpecVm.Id))
                        {
                            remainMainVm.SearchProductSpecVmList.Add(searchProductSpecVm);
                            string stId = Convert.ToString(searchProductSpecVm.Id);
                            if (!remainMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.ProductSpec && st.Code == stId))
                            {
                                remainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchProductSpecVm.ProductSpecName,
                                    TagType = SearchTagType.ProductSpec
                                });
                            }
                        }
                    }
                    // This second pass removes specs that are no longer checked. After a removal
                    // the following items shift down one index, so i-- makes the loop look at the
                    // same index again. With [A,B,C] and checked [A,C], B at index 1 is removed, i
                    // returns to 1, and C is checked next.
                    for (var i = 0; i < remainMainVm.SearchProductSpecVmList.Count; i++)
                    {
                        RemainSearchProductSpecVM obtainSearchProductSpecVm = remainMainVm.SearchProductSpecVmList[i];
                        if (!productSpecVmList.Any(vm => vm.Id == obtainSearchProductSpecVm.Id))
                        {
                            remainMainVm.SearchProductSpecVmList.Remove(obtainSearchProductSpecVm);
                            string stId = Convert.ToString(obtainSearchProductSpecVm.Id);
                            SearchTagVM tagVm =
                                remainMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.ProductSpec && st.Code == stId);
                            if (tagVm != null)
                            {
                                remainMainVm.SearchTagList.Remove(tagVm);
                            }
                            i--;
                        }
                    }
                    // The spec part of the hint lists every checked spec name, in the dialog's
                    // order.
                    productSpecName +=
                        string.Join(",", productSpecVmList.Select(vm => vm.ProductSpecName).ToList());
                }
                else
                {
                    // Nothing is checked, so all specs and all spec tags are dropped. The ToList
                    // snapshot lets the tags be removed from SearchTagList while the snapshot is
                    // walked.
                    remainMainVm.SearchProductSpecVmList.Clear();
                    List<SearchTagVM> searchTagsRemove =
                        remainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductSpec).ToList();
                    foreach (SearchTagVM tagVm in searchTagsRemove)
                    {
                        remainMainVm.SearchTagList.Remove(tagVm);
                    }
                    remainMainVm.ProductHintText = "";
                }

                // Types get the same add-then-remove merge as the specs above.
                List<RemainSearchProductTypeVM> productTypeVmList = dialog.CheckedSearchProductTypeList;
                if (productTypeVmList != null && productTypeVmList.Count > 0)
                {
                    foreach (RemainSearchProductTypeVM searchProductTypeVm in productTypeVmList)
                    {
                        if (!remainMainVm.SearchProductTypeVmList.Any(vm => vm.Id == searchProductTypeVm.Id))
                        {
                            remainMainVm.SearchProductTypeVmList.Add(searchProductTypeVm);
                            
                            string stId = Convert.ToString(searchProductTypeVm.Id);
                            if (!remainMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.ProductType && st.Code == stId))
                            {
                                remainMainVm.SearchTagList.Add(new SearchTagVM()
                                {
                                    Code = stId,
                                    TagName = searchProductTypeVm.ProductTypeName,
                                    TagType = SearchTagType.ProductType
                                });
                            }
                        }
                    }
                    // Same index-stepping pass as for specs, removing types the dialog no longer
                    // checks together with their tags.
                    for (var i = 0; i < remainMainVm.SearchProductTypeVmList.Count; i++)
                    {
                        RemainSearchProductTypeVM obtainSearchProductTypeVm = remainMainVm.SearchProductTypeVmList[i];
                        if (!productTypeVmList.Any(vm => vm.Id == obtainSearchProductTypeVm.Id))
                        {
                            remainMainVm.SearchProductTypeVmList.Remove(obtainSearchProductTypeVm);
                            string stId = Convert.ToString(obtainSearchProductTypeVm.Id);
                            SearchTagVM tagVm =
                                remainMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.ProductType && st.Code == stId);
                            if (tagVm != null)
                            {
                                remainMainVm.SearchTagList.Remove(tagVm);
                            }
                            i--;
                        }
                    }
                    productTypeName +=
                        string.Join(",", productTypeVmList.Select(vm => vm.ProductTypeName).ToList());
                }
                else
                {
                    remainMainVm.SearchProductTypeVmList.Clear();
                    List<SearchTagVM> searchTagsRemove =
                        remainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductType).ToList();
                    foreach (SearchTagVM tagVm in searchTagsRemove)
                    {
                        remainMainVm.SearchTagList.Remove(tagVm);
                    }
                    remainMainVm.ProductHintText = "";
                }
                // The hint is set here from both parts, whatever the branches above assigned, and
                // trimmed as in the tag-close handler: types "A" and specs "X,Y" give "A,X,Y".
                remainMainVm.ProductHintText = string.Join(",", productTypeName, productSpecName).Trim(',');
            };
            // The cast selects the Show overload whose first parameter is a string, and passes
            // null for it.
            SyteriaDialogHost.Show((string)null, searchDialog);
        }

        /// <summary>
        /// 搜索门店
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChooseStore_Click(object sender, RoutedEventArgs e)
        {
            // Opens the store picker with a copy of the current store selection, and merges the
            // checked stores back the same way as the product picker.
            RemainMainVM obtainMainVm = DataContext as RemainMainVM;
            RemainSearchStoreDialog searchDialog =
                new RemainSearchStoreDialog(obtainMainVm.SearchStorageStoreVmList.ToList());
            searchDialog.OkClick += dialog =>
            {
                List<RemainSearchStorageStoreVM> storeVmList = dialog.CheckedStorageStoresList;
                if (storeVmList != null && storeVmList.Count > 0)
                {
                    // The hint is taken straight from the checked list, in the order the dialog
                    // returned it.
                    obtainMainVm.StorageHintText = string.Join(",", storeVmList.Select(vm => vm.StoreName).ToList());
                    foreach (RemainSearchStorageStoreVM searchStorageStoreVm in storeVmList)
                    {
                        if (!obtainMainVm.SearchStorageStoreVmList.Any(vm => vm.Id == searchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageStoreVmList.Add(searchStorageStoreVm);

                            string stId = Convert.ToString(searchStorageStoreVm.Id);
                            if (!obtainMainVm.SearchTagList.Any(
                                    st => st.TagType == SearchTagType.Storage && st.Code == stId))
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
                    // Removes stores that are no longer checked, stepping i back after each
                    // removal so the item that moves into that index is not skipped.
                    for (var i = 0; i < obtainMainVm.SearchStorageStoreVmList.Count; i++)
                    {
                        RemainSearchStorageStoreVM obtainSearchStorageStoreVm = obtainMainVm.SearchStorageStoreVmList[i];
                        if (!storeVmList.Any(vm => vm.Id == obtainSearchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageStoreVmList.Remove(obtainSearchStorageStoreVm);

                            string stId = Convert.ToString(obtainSearchStorageStoreVm.Id);
                            SearchTagVM tagVm = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                st.TagType == SearchTagType.Storage && st.Code == stId);
                            if (tagVm != null)
                            {
                                obtainMainVm.SearchTagList.Remove(tagVm);
                            }
                            i--;
                        }
                    }
                }
                else
                {
                    // When no store is checked, the stores, their tags and the hint are all
                    // cleared.
                    obtainMainVm.SearchStorageStoreVmList.Clear();
                    List<SearchTagVM> searchTagsRemove =
                        obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.Storage).ToList();
                    foreach (SearchTagVM tagVm in searchTagsRemove)
                    {
                        obtainMainVm.SearchTagList.Remove(tagVm);
                    }
                    obtainMainVm.StorageHintText = "";
                }
            };
            SyteriaDialogHost.Show((string)null, searchDialog);
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each navigation to the page reloads page 1 with the filters kept in the view model.
            RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        //刷新余货列表数据
        public void RefreshData()
        {
            // Loads page 1 and replaces the grid rows. PageIndex is reset to 1, and searchVersion
            // is raised so that any page still loading from the previous search is dropped when it
            // returns. Paging stays blocked until this load shows rows.
            RemainMainVM remainMainVm = DataContext as RemainMainVM;
            remainMainVm.PageIndex = 1;
            int pageIndex = remainMainVm.PageIndex;
            searchVersion++;
            canRefreshPage = false;
            string customName = remainMainVm.CustomName;
            // Ids are sent as comma-separated text: stores with Ids 3 and 7 give "3,7", and no
            // stores gives an empty string. All filter values are read into locals here, before
            // the work delegate runs.
            string storageIds =
                string.Join(",",
                    remainMainVm.SearchStorageStoreVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            // The page has no product-sample filter, so an empty value is sent.
            string productSampleIds = "";
            string productTypeIds =
                string.Join(",",
                    remainMainVm.SearchProductTypeVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSpecIds =
                string.Join(",",
                    remainMainVm.SearchProductSpecVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string singleVolumes = "";
            // Weights are read from the tags rather than from a list, because the tags are where
            // both the weight dialog and the check-box list record their choices. Tags with codes
            // "2.5" and "5" send "2.5,5".
            List<string> searchSingleVolumeInfoVmList =
                remainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                    .Select(st => st.Code)
                    .ToList();
            if (searchSingleVolumeInfoVmList != null && searchSingleVolumeInfoVmList.Count > 0)
            {
                singleVolumes = string.Join(",", searchSingleVolumeInfoVmList);
            }

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, report) =>
            {
                // Requests page pageIndex, which is 1 here, with 30 rows per page. The response
                // also carries the sums shown in the ResultSum fields.
                IStorageRemainService storageBalanceService = ServiceFactory.GetSerivce<IStorageRemainService>();
                StorageRemainRootDto rootDto = storageBalanceService.GetAll(customName,
                    storageIds,
                    productSampleIds,
                    productTypeIds,
                    productSpecIds,
                    singleVolumes,
                    pageIndex, 30);
                if (rootDto.Flag)
                {
                    var listPage = rootDto.ListPage;
                    if (listPage != null)
                    {
                        List<StorageRemainDto> storageOrderRemainDtoList = listPage.Data;
                        // The grid's collection and the sums are changed inside Dispatcher.Invoke.
                        Dispatcher.Invoke(() =>
                        {
                            // Rows from the previous search are replaced, not appended.
                            remainMainVm.StorageRemainInfoVmList.Clear();
                            foreach (StorageRemainDto storageRemainDto in storageOrderRemainDtoList)
                            {
                                // Rows whose Amount or Volume is zero are skipped, so a page may
                                // show fewer than 30 rows while paging still counts by the
                                // server's pages. In the rows that are kept, Amount and
                                // TotalVolume are nonzero, and a zero SingleVolume or Tunnage
                                // becomes null.
                                if (storageRemainDto.Amount != 0 && storageRemainDto.Volume != 0)
                                {
                                    remainMainVm.StorageRemainInfoVmList.Add(new RemainMainInfoVM
                                    {
                                        ProductTypeName = storageRemainDto.ProductTypeName,
                                        CustomName = storageRemainDto.StorageCustomName,
                                        CustomPhone = storageRemainDto.StorageCustomPhone,
                                        Amount = (storageRemainDto.Amount == 0 ? (long?)null : (long?)storageRemainDto.Amount),
                                        ProductId = storageRemainDto.ProductSampleId,
                                        ProductName = storageRemainDto.ProductSampleName,
                                        StorageId = storageRemainDto.StorageId,
                                        StorageCode = storageRemainDto.StorageName,
                                        ProductSpecId = storageRemainDto.ProductSpecId,
                                        ProductSpecName = storageRemainDto.ProductSpecName,
                                        SingleVolume = (storageRemainDto.SingleVolume == 0 ? (double?)null : (double?)storageRemainDto.SingleVolume),
                                        ProductUnit = storageRemainDto.ProductUnit,
                                        TotalVolume = (storageRemainDto.Volume == 0 ? (double?)null : (double?)storageRemainDto.Volume),
                                        TotalTunnage = (storageRemainDto.Tunnage == 0 ? (double?)null : (double?)storageRemainDto.Tunnage)
                                    });
                                }
                            }
                            // The sums come from the response, not from the filtered rows shown.
                            remainMainVm.ResultSumAmount = rootDto.SumAmount;
                            remainMainVm.ResultSumCount = rootDto.SumOrderCount;
                            remainMainVm.ResultSumVolume = rootDto.SumVolume;
                            remainMainVm.ResultSumTunnage = rootDto.SumTunnage;
                            // Paging is re-enabled only when the new page produced rows; the grid
                            // then scrolls back to its first row.
                            if (DGStorageRemainList.Items.Count > 0)
                            {
                                canRefreshPage = true;
                                DGStorageRemainList.ScrollIntoView(DGStorageRemainList.Items[0]);
                            }
                        });
                    }
                }
                // The response is handed to the report whether or not Flag was set.
                report.FromBaseDto(rootDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 搜索斤重
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChooseSingleVolume_Click(object sender, RoutedEventArgs e)
        {
            // Opens the per-piece weight picker seeded with a copy of the weights already chosen
            // there. The OK handler merges the result by Id, as the store picker does.
            RemainMainVM obtainMainVm = DataContext as RemainMainVM;
            RemainSearchSingleVolumeDialog searchDialog =
                new RemainSearchSingleVolumeDialog(
                    obtainMainVm.SearchStorageSingleVolumeVmList.ToList());
            searchDialog.OkClick += dialog =>
            {
                List<RemainSearchSingleVolumeInfoVM> singleVolumeVmList =
                    dialog.CheckedStorageSingleVolumeVmList;
                if (singleVolumeVmList != null && singleVolumeVmList.Count > 0)
                {
                    // The hint lists the SingleName of every checked weight.
                    obtainMainVm.SingleVolumeHintText = string.Join(",",
                        singleVolumeVmList.Select(vm => vm.SingleName).ToList());
                    foreach (RemainSearchSingleVolumeInfoVM searchStorageStoreVm in singleVolumeVmList)
                    {
                        if (!obtainMainVm.SearchStorageSingleVolumeVmList.Any(vm => vm.Id == searchStorageStoreVm.Id))
                        {
                            obtainMainVm.SearchStorageSingleVolumeVmList.Add(searchStorageStoreVm);

                            string stId = Convert.ToString(searchStorageStoreVm.Id);
                            if (!obtainMainVm.SearchTagList.Any(
                                    st => st.TagType == SearchTagType.SignleVolume && st.Code == stId))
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
                    // Drops weights that are no longer checked, together with their tags; i--
                    // keeps the next item from being skipped after a removal.
                    for (var i = 0; i < obtainMainVm.SearchStorageSingleVolumeVmList.Count; i++)
                    {
                        RemainSearchSingleVolumeInfoVM obtainSearchSingleVolumeInfoVm =
                            obtainMainVm.SearchStorageSingleVolumeVmList[i];
                        if (!singleVolumeVmList.Any(vm => vm.Id == obtainSearchSingleVolumeInfoVm.Id))
                        {
                            obtainMainVm.SearchStorageSingleVolumeVmList.Remove(obtainSearchSingleVolumeInfoVm);

                            string stId = Convert.ToString(obtainSearchSingleVolumeInfoVm.Id);
                            SearchTagVM tagVm = obtainMainVm.SearchTagList.FirstOrDefault(st =>
                                st.TagType == SearchTagType.SignleVolume && st.Code == stId);
                            if (tagVm != null)
                            {
                                obtainMainVm.SearchTagList.Remove(tagVm);
                            }
                            i--;
                        }
                    }
                }
                else
                {
                    // An empty result clears the dialog weights and every weight tag. That
                    // includes tags that came from the check-box list, since both sources use the
                    // SignleVolume type.
                    obtainMainVm.SearchStorageSingleVolumeVmList.Clear();
                    List<SearchTagVM> searchTagsRemove =
                        obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
                    foreach (SearchTagVM tagVm in searchTagsRemove)
                    {
                        obtainMainVm.SearchTagList.Remove(tagVm);
                    }
                    obtainMainVm.SingleVolumeHintText = "";
                }
            };
            SyteriaDialogHost.Show((string)null, searchDialog);
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the rows currently loaded in the grid's collection: page 1 plus any
            // pages loaded by scrolling, not the full search result.
            SaveFileDialog sfDialog = new SaveFileDialog();
            sfDialog.Filter = "files(*.xls)|*.xls";
            sfDialog.FileName = "StorageRemain.xls";
            if (sfDialog.ShowDialog() == true)
            {
                // HSSFWorkbook writes the binary .xls format that matches the filter above. The
                // header is row 0, with eleven columns, one for each field written below.
                HSSFWorkbook workbook = new HSSFWorkbook();
                HSSFSheet orderSheet = (HSSFSheet)workbook.CreateSheet("余货单");
                IRow titleRow = orderSheet.CreateRow(0);
                titleRow.CreateCell(0).SetCellValue("库号");
                titleRow.CreateCell(1).SetCellValue("客户姓名");
                titleRow.CreateCell(2).SetCellValue("客户电话");
                titleRow.CreateCell(3).SetCellValue("商品名称");
                titleRow.CreateCell(4).SetCellValue("类型");
                titleRow.CreateCell(5).SetCellValue("规格");
                titleRow.CreateCell(6).SetCellValue("单位");
                titleRow.CreateCell(7).SetCellValue("数量");
                titleRow.CreateCell(8).SetCellValue("每件重量");
                titleRow.CreateCell(9).SetCellValue("总重量");
                titleRow.CreateCell(10).SetCellValue("总吨数");

                RemainMainVM obtainMainVm = DataContext as RemainMainVM;
                // Data rows start at index 1, under the header.
                int rowIndex = 1;
                foreach (RemainMainInfoVM infoVm in obtainMainVm.StorageRemainInfoVmList)
                {
                    IRow row = orderSheet.CreateRow(rowIndex++);
                    row.CreateCell(0).SetCellValue(infoVm.StorageCode);
                    row.CreateCell(1).SetCellValue(infoVm.CustomName);
                    row.CreateCell(2).SetCellValue(infoVm.CustomPhone);
                    row.CreateCell(3).SetCellValue(infoVm.ProductName);
                    row.CreateCell(4).SetCellValue(infoVm.ProductTypeName);
                    row.CreateCell(5).SetCellValue(infoVm.ProductSpecName);
                    row.CreateCell(6).SetCellValue(infoVm.ProductUnit);
                    // Null numbers are written as 0. Amount is cast to double because numeric
                    // cells take a double value.
                    row.CreateCell(7).SetCellValue((double)infoVm.Amount.GetValueOrDefault(0));
                    row.CreateCell(8).SetCellValue(infoVm.SingleVolume.GetValueOrDefault());
                    row.CreateCell(9).SetCellValue(infoVm.TotalVolume.GetValueOrDefault());
                    row.CreateCell(10).SetCellValue(infoVm.TotalTunnage.GetValueOrDefault());
                }

                // FileMode.Create overwrites an existing file of the name chosen in the dialog.
                FileStream fs = new FileStream(sfDialog.FileName, FileMode.Create);
                workbook.Write(fs);
                fs.Close();
                workbook.Close();
            }
        }

        private void DGStorageRemainList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Handles scroll events from the grid's ScrollViewer and loads the next page when the
            // view reaches the bottom.
            ScrollViewer sv = e.OriginalSource as ScrollViewer;
            // Only vertical movement counts; events with no vertical change, such as horizontal
            // scrolling, are ignored.
            if (e.VerticalChange != 0)
            {
                double top = e.VerticalOffset;
                double height = sv.ScrollableHeight;
                // At the bottom the offset equals ScrollableHeight, for example 1200 of 1200.
                // Clearing canRefreshPage before the call stops further scroll events from
                // starting a second load while this one runs.
                if (top == height)
                {
                    if (canRefreshPage)
                    {
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        private void RefreshPageData()
        {
            // Appends the next page to the grid. It reads the filters as they stand in the view
            // model now, which are those of the last search unless they were edited since.
            RemainMainVM remainMainVm = DataContext as RemainMainVM;
            string customName = remainMainVm.CustomName;
            string storageIds =
                string.Join(",",
                    remainMainVm.SearchStorageStoreVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSampleIds = "";
            string productTypeIds =
                string.Join(",",
                    remainMainVm.SearchProductTypeVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string productSpecIds =
                string.Join(",",
                    remainMainVm.SearchProductSpecVmList.Select(vm => Convert.ToString(vm.Id)).ToList());
            string singleVolumes = "";
            List<string> searchSingleVolumeInfoVmList =
                remainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume)
                    .Select(st => st.Code)
                    .ToList();
            if (searchSingleVolumeInfoVmList != null && searchSingleVolumeInfoVmList.Count > 0)
            {
                singleVolumes = string.Join(",", searchSingleVolumeInfoVmList);
            }

            // The pre-increment moves PageIndex on before reading it: after RefreshData has set 1,
            // the first scroll asks for page 2 and the next for page 3.
            int pageIndex = ++remainMainVm.PageIndex;
            // Captures the version of the search this page belongs to, for comparison when the
            // result comes back.
            int version = searchVersion;
            // The request runs on a new thread, so the UI thread does not wait on it; the rows are
            // added through Dispatcher.Invoke.
            new Thread(() =>
            {
                IStorageRemainService storageRemainService = ServiceFactory.GetSerivce<IStorageRemainService>();
                RemoteCollection<StorageRemainDto> storageRemainDtoList =
                    storageRemainService.GetAllByPage(customName,
                        storageIds,
                        productSampleIds,
                        productTypeIds,
                        productSpecIds,
                        singleVolumes,
                        pageIndex, 30);
                if (storageRemainDtoList.Flag)
                {
                    if (storageRemainDtoList != null)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            // A newer search started while this page was loading, so its rows are
                            // discarded.
                            if (version != searchVersion)
                                return;
                            foreach (StorageRemainDto storageRemainDto in storageRemainDtoList)
                            {
                                // Uses the same zero filter and field mapping as RefreshData, but
                                // rows are appended instead of replacing the list.
                                if (storageRemainDto.Amount != 0 && storageRemainDto.Volume != 0)
                                {
                                    remainMainVm.StorageRemainInfoVmList.Add(new RemainMainInfoVM
                                    {
                                        ProductTypeName = storageRemainDto.ProductTypeName,
                                        CustomName = storageRemainDto.StorageCustomName,
                                        CustomPhone = storageRemainDto.StorageCustomPhone,
                                        Amount = (storageRemainDto.Amount == 0 ? (long?)null : (long?)storageRemainDto.Amount),
                                        ProductId = storageRemainDto.ProductSampleId,
                                        ProductName = storageRemainDto.ProductSampleName,
                                        StorageId = storageRemainDto.StorageId,
                                        StorageCode = storageRemainDto.StorageName,
                                        ProductSpecId = storageRemainDto.ProductSpecId,
                                        ProductSpecName = storageRemainDto.ProductSpecName,
                                        SingleVolume = (storageRemainDto.SingleVolume == 0 ? (double?)null : (double?)storageRemainDto.SingleVolume),
                                        ProductUnit = storageRemainDto.ProductUnit,
                                        TotalVolume = (storageRemainDto.Volume == 0 ? (double?)null : (double?)storageRemainDto.Volume),
                                        TotalTunnage = (storageRemainDto.Tunnage == 0 ? (double?)null : (double?)storageRemainDto.Tunnage)
                                    });
                                }
                                // A returned page of 30 or more items re-enables paging. A shorter
                                // page leaves canRefreshPage false until the next search.
                                if (storageRemainDtoList.Flag &&
                                    !(storageRemainDtoList.Count < 30))
                                {
                                    canRefreshPage = true;
                                }
                            }
                        });
                    }
                }
            }).Start();
        }

        private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Refreshes the weights offered by the check-box list each time it drops down, by
            // asking the obtain service for its per-piece weights. The call is made directly in
            // this handler, on the UI thread.
            IStorageObtainService storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
            RemoteCollection<double> singleVolumeList = storageObtainService.getSingleVolumes(-1d, "", "");
            if (singleVolumeList.Flag)
            {
                // The handler already runs on the UI thread, so Invoke runs the update
                // synchronously.
                Dispatcher.Invoke(() =>
                {
                    RemainMainVM vm = DataContext as RemainMainVM;
                    foreach (double singleVolume in singleVolumeList)
                    {
                        // New weights are added with a label of the value followed by 斤, so 2.5
                        // becomes "2.5斤". Existing items are left in place rather than rebuilt.
                        if (
                            !vm.StorageSingleVolumeVmList.Any(
                                sv => sv.Id == singleVolume))
                        {
                            var infoVm = new ObtainSearchSingleVolumeInfoVM
                            {
                                Id = singleVolume,
                                SingleName = Convert.ToString(singleVolume) + "斤"
                            };
                            vm.StorageSingleVolumeVmList?.Add(infoVm);
                        }
                    }
                    // Weights the service no longer returns are then removed, with i-- so that the
                    // item which moves into the vacated index is also checked.
                    for (int i = 0; i < vm.StorageSingleVolumeVmList.Count; i++)
                    {
                        ObtainSearchSingleVolumeInfoVM singleVolumeVm = vm.StorageSingleVolumeVmList[i];
                        if (!singleVolumeList.Any(v => v == singleVolumeVm.Id))
                        {
                            vm.StorageSingleVolumeVmList.Remove(singleVolumeVm);
                            i--;
                        }
                    }
                });
            }
        }

        private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Rebuilds the weight tags from the box's current selection. The weight tags are
            // copied into a list first, so tags can be removed from SearchTagList while that copy
            // is walked.
            RemainMainVM vm = DataContext as RemainMainVM;
            List<ObtainSearchSingleVolumeInfoVM> searchSingleVolumeInfoVmList =
                CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
            List<SearchTagVM> searchTagVmList =
                vm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
            // With nothing selected, every weight tag is removed, including those added by the
            // weight dialog.
            if (searchSingleVolumeInfoVmList == null || searchSingleVolumeInfoVmList.Count == 0)
            {
                if (searchTagVmList != null && searchTagVmList.Count > 0)
                {
                    foreach (SearchTagVM tagVm in searchTagVmList)
                    {
                        vm.SearchTagList.Remove(tagVm);
                    }
                }
            }

            // Adds a tag for each selected weight that has none; the code is its Id as text, so
            // 5.0 gives "5".
            foreach (ObtainSearchSingleVolumeInfoVM searchSingleVolumeInfoVm in searchSingleVolumeInfoVmList)
            {
                string code = Convert.ToString(searchSingleVolumeInfoVm.Id);
                if (
                    !searchTagVmList.Any(sstv => sstv.Code == code))
                {
                    vm.SearchTagList.Add(new SearchTagVM
                    {
                        Code = code,
                        TagName = Convert.ToString(searchSingleVolumeInfoVm.SingleName),
                        TagType = SearchTagType.SignleVolume
                    });
                }
            }
            // Removes weight tags that have no selected item of the same value, parsing each code
            // back to a double, so "5" matches 5.0. This also removes tags from the weight dialog
            // whose value is not selected in the box.
            foreach (SearchTagVM tagVm in searchTagVmList)
            {
                double id = Convert.ToDouble(tagVm.Code);
                if (!searchSingleVolumeInfoVmList.Any(sv => sv.Id == id))
                {
                    vm.SearchTagList.Remove(tagVm);
                }
            }
        }
    }
}
