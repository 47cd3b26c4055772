/*
 * Drives a paged list of storage take (outbound) records: it builds search filters, loads the
 * results through IStorageTakeService and lets the user edit, delete and export them. Each filter
 * dialog keeps two things in the page's TakeMainVM in step: a selection list for its kind, and the
 * shared SearchTagList that shows removable tags. RefreshData reads those lists, loads page 1 and
 * replaces the grid. When the grid is scrolled to the bottom, RefreshPageData loads the next page
 * of 30 on a worker thread. Two fields link the two loaders: refreshVersion tells a late page
 * result that a newer search has replaced it, and canRefreshPage allows only one page load at a
 * time.
 */
using Syteria.Biz.Service;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Pages.Common;
using System.Threading;

namespace Syteria.Pages.Storage
{
	public partial class TakeMainPage : UserControl, IPage
	{
		/// <summary>
		/// Gate for infinite scrolling. The scroll handler clears it before it starts a page load,
		/// and it is set again only when a load ends in a way that may have more data. While it is
		/// false, reaching the bottom of the grid does nothing.
		/// </summary>
		private Boolean canRefreshPage = true;
		
		/// <summary>
		/// Generation counter that RefreshData raises on each new search. RefreshPageData captures
		/// it when it starts and compares it when results arrive, so a page fetched for an older
		/// search is dropped instead of being appended to the new results.
		/// </summary>
		private int refreshVersion = 0;
		
		public TakeMainPage()
		{
			InitializeComponent();
		}
		
		#region 事件
		
		/// <summary>
		/// Opens the detail dialog for the clicked row's order Id, taken from the button's
		/// DataContext. The list is reloaded only if the dialog reports OK.
		/// </summary>
		private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
		{
			TakeMainInfoVM obtainMainInfoVm = (sender as Button).DataContext as TakeMainInfoVM;
			
			TakeMainDetailDialog dialog = new TakeMainDetailDialog(obtainMainInfoVm.Id);
            // Reloads from page 1 rather than patching the single row, so totals and paging
            // restart with the current filters.
            dialog.OkClick += delegate(TakeMainDetailDialog d)
               {
				   this.RefreshData();
               };
			
			SyteriaDialogHost.Show(null, dialog);
		}

	    /// <summary>
	    /// Offers two delete choices in one dialog: remove only the clicked item (by ItemId) or the
	    /// whole order (by Id). Both choices call the service through a Staffer and reload the list
	    /// from page 1 on success.
	    /// </summary>
	    private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
		{
			TakeMainInfoVM obtainMainInfoVm = (sender as Button).DataContext as TakeMainInfoVM;
			
			StorageDeleteDialog dialog = new StorageDeleteDialog();
			// Removes just this row's item. Other items of the same order stay and still show as
			// rows after the reload.
			dialog.OkItemClick += delegate(object src, RoutedEventArgs args)
				{
				Staffer staffer = new Staffer(this);
				staffer.OnSuccess += delegate(Object control, StafferEventArgs o)
				{
					this.RefreshData();
				};
                staffer.DoExecute += delegate(object o, Staffer.StafferReport d)
				{					
					IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
                    var baseDto = storageTakeService.RemoveStorageOrderTakeItem(obtainMainInfoVm.ItemId);
                    d.FromBaseDto(baseDto);
				};
				staffer.Start();
			};
			
			// Removes the whole order by its Id, so every row that was expanded from that order
			// disappears after the reload.
			dialog.OkAllClick += delegate(object src, RoutedEventArgs args)
			{
				Staffer staffer = new Staffer(this);
				staffer.OnSuccess += delegate(Object control, StafferEventArgs o)
				{
					this.RefreshData();
				};
                staffer.DoExecute += delegate(object o, Staffer.StafferReport d)
				{					
					IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
                    var baseDto = storageTakeService.RemoveStorageOrderTake(obtainMainInfoVm.Id);
                    d.FromBaseDto(baseDto);
				};
				staffer.Start();
			};
			
			SyteriaDialogHost.Show(null, dialog);
		}

        /// <summary>
        /// Runs a new search with the current filters. RefreshData resets paging and discards any
        /// page load still in flight.
        /// </summary>
        private void BtnSearch_Click(object send, RoutedEventArgs e)
        {
            this.RefreshData();
        }
		
		/// <summary>
		/// Clears every filter and sets both dates to today. It does not search; the grid keeps its
		/// rows until Search is pressed or the page is navigated to again.
		/// </summary>
		private void BtnReset_Click(object sender, RoutedEventArgs e)
		{
            TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			takeMainVm.CustomName = string.Empty;
			takeMainVm.CustomPhone = string.Empty;
			
			// Both bounds take the same day. RefreshData later expands them to that day's 00:00:00
			// through 23:59:59.
			DateTime now = DateTime.Now;
			takeMainVm.StartDateTime = now.ToString("yyyy-MM-dd");
			takeMainVm.EndDateTime = now.ToString("yyyy-MM-dd");
			
			takeMainVm.StorageHintText = string.Empty;
			takeMainVm.ProductHintText = string.Empty;
			takeMainVm.SingleVolumeHintText = string.Empty;
			takeMainVm.ProductHintText = string.Empty;
			
			// 清理选择项
			takeMainVm.SearchStorageStoreVmList.Clear();
			// The selection lists and SearchTagList are cleared together so that no tag is left
			// pointing at a selection that no longer exists.
			takeMainVm.SearchProductSpecVmList.Clear();
			takeMainVm.SearchProductTypeVmList.Clear();
			takeMainVm.SearchStorageSingleVolumeVmList.Clear();
			
			takeMainVm.SearchTagList.Clear();
			
			// The single-volume checklist keeps its own SelectedItems, so it has to be cleared
			// separately from the view-model lists.
			if (CLBoxSingleVolumeList.SelectedItems != null && CLBoxSingleVolumeList.SelectedItems.Count > 0)
				CLBoxSingleVolumeList.SelectedItems.Clear();
		}
		
		/// <summary>
		/// Handles the close button on a search tag. It removes the matching entry from that kind's
		/// selection list, rebuilds the hint text for that kind, and finally removes the tag
		/// itself. Tag Code holds the selection's Id as a string, so each branch converts it back
		/// before matching.
		/// </summary>
		private void BtnTagClose_Click(object sender, RoutedEventArgs e)
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			SearchTagVM searchTag = (sender as Button).DataContext as SearchTagVM;
			
			if (searchTag.TagType == SearchTagType.Storage) {
			    // Store Ids are compared as long, matching how the tag Code was produced with
			    // Convert.ToString of the Id.
			    long id = Convert.ToInt64(searchTag.Code);
			    var searchStorageStoreVm = takeMainVm.SearchStorageStoreVmList.FirstOrDefault(vm => vm.Id == id);
			    if (searchStorageStoreVm != null) {
					takeMainVm.SearchStorageStoreVmList.Remove(searchStorageStoreVm);
					
					// The storage hint is rebuilt from the remaining stores only, so removing the
					// last store leaves it empty.
					takeMainVm.StorageHintText = string.Join(",", takeMainVm.SearchStorageStoreVmList.Select(vm => vm.StoreName).ToList());
				}
			} else if (searchTag.TagType == SearchTagType.ProductType) {
				// 删除样本类型
				long id = Convert.ToInt64(searchTag.Code);
			    var searchProductTypeVm = takeMainVm.SearchProductTypeVmList.FirstOrDefault(vm => vm.Id == id);
			    if (searchProductTypeVm != null) {
					takeMainVm.SearchProductTypeVmList.Remove(searchProductTypeVm);
				}
				
				// 刷新提示信息
				string newPSName = string.Join(",", takeMainVm.SearchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
				string newSSName = string.Join(",", takeMainVm.SearchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
				// Types come first, then specs. Trim(',') drops the leading or trailing comma when
				// one side is empty: no types and specs "A,B" gives ",A,B", which is trimmed to
				// "A,B".
				takeMainVm.ProductHintText = string.Join(",", newPSName, newSSName).Trim(',');
			} else if (searchTag.TagType == SearchTagType.ProductSpec) {
				// 删除样本规格
				long id = Convert.ToInt64(searchTag.Code);
			    var searchProductSpecVm = takeMainVm.SearchProductSpecVmList.FirstOrDefault(vm => vm.Id == id);
			    if (searchProductSpecVm != null) {
					takeMainVm.SearchProductSpecVmList.Remove(searchProductSpecVm);
				}
				
				// 刷新提示信息
				string newPSName = string.Join(",", takeMainVm.SearchProductTypeVmList.Select(vm => vm.ProductTypeName).ToList());
				string newSSName = string.Join(",", takeMainVm.SearchProductSpecVmList.Select(vm => vm.ProductSpecName).ToList());
				takeMainVm.ProductHintText = string.Join(",", newPSName, newSSName).Trim(',');
			} else if (searchTag.TagType == SearchTagType.SignleVolume) {
				// Single-volume Ids are doubles, so this match compares them as strings, in the
				// same form in which the tag Code was written.
				var dialogVolumeVm = takeMainVm.SearchStorageSingleVolumeVmList.FirstOrDefault(sv => Convert.ToString(sv.Id) == searchTag.Code);
				if (dialogVolumeVm != null) {
					takeMainVm.SearchStorageSingleVolumeVmList.Remove(dialogVolumeVm);
					takeMainVm.SingleVolumeHintText = string.Join(",", takeMainVm.SearchStorageSingleVolumeVmList.Select(sv => sv.SingleName).ToList());
				}
				// The same value may also be checked in the checklist box. Unchecking it there
				// keeps the box in step; that box's selection-changed handler also edits
				// SearchTagList.
				List<ObtainSearchSingleVolumeInfoVM> tempVmList = CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
				if (takeMainVm.SearchTagList != null && tempVmList != null) {
					double id = Convert.ToDouble(searchTag.Code);
					var singleVolumeVm = tempVmList.FirstOrDefault(sv => sv.Id == id);
					if (singleVolumeVm != null) {
						CLBoxSingleVolumeList.SelectedItems.Remove(singleVolumeVm);
					}
				}
			}
			
			// 删除此搜索项
			takeMainVm.SearchTagList.Remove(searchTag);
		}
		
		#endregion
		
		#region 私有方法
		
		/// <summary>
		/// Opens the product filter dialog with copies of the current type and spec selections. On
		/// OK it reconciles each list with what the dialog returns, then rebuilds ProductHintText.
		/// Specs are handled before types, but the hint is built as types then specs.
		/// </summary>
		private void BtnChooseProduct_Click(object sender, RoutedEventArgs e)
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			// ToList hands the dialog copies, so checking and unchecking inside the dialog does
			// not change the view model until OK is handled.
			TakeSearchProductDialog dialog = new TakeSearchProductDialog(takeMainVm.SearchProductTypeVmList.ToList(), takeMainVm.SearchProductSpecVmList.ToList());
			dialog.OkClick += delegate(TakeSearchProductDialog d)
				{
					// 添加或减少规格
					string newPSName = "";
					string newSSName = "";
					
					// A null or empty result means nothing is checked. The else branch then drops
					// every spec selection and every spec tag.
					List<TakeSearchProductSpecVM> psVmList = dialog.CheckedSearchProductSpecList;
					if (psVmList != null && psVmList.Count > 0) {
						foreach (TakeSearchProductSpecVM searchProductSpecVm in psVmList) {
							// Adds only specs that are not already selected, matched by Id, and
							// adds a tag only if no spec tag with that Code exists. Repeated OKs
							// therefore never duplicate entries.
							if (! takeMainVm.SearchProductSpecVmList.Any(vm => vm.Id == searchProductSpecVm.Id)) {
								takeMainVm.SearchProductSpecVmList.Add(searchProductSpecVm);
								
								// 添加此搜索条件到列表
								string stId = Convert.ToString(searchProductSpecVm.Id);
								if (!takeMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.ProductSpec && st.Code == stId)) {
									takeMainVm.SearchTagList.Add(new SearchTagVM{
										 Code = stId,
										 TagName = searchProductSpecVm.ProductSpecName,
										 TagType = SearchTagType.ProductSpec
									});
								}
							}
						}
						
						// 表中剔除取消的
						for (int i = 0; i < takeMainVm.SearchProductSpecVmList.Count; i++) {
							// Second pass: removes any selected spec that the dialog no longer
							// returns, together with its tag.
							TakeSearchProductSpecVM obtainSearchProductSpecVm = takeMainVm.SearchProductSpecVmList[i];
							if (!psVmList.Any(vm => vm.Id == obtainSearchProductSpecVm.Id)) {
								takeMainVm.SearchProductSpecVmList.Remove(obtainSearchProductSpecVm);
								 
								// 删除此搜索条件
								string stId = Convert.ToString(obtainSearchProductSpecVm.Id);
								SearchTagVM oldSTVM = takeMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.ProductSpec && st.Code == stId);
								if (oldSTVM != null) {
									takeMainVm.SearchTagList.Remove(oldSTVM);
								}
								
								// Removing shifts the next element into index i, so i is stepped
								// back to check that element rather than skip it.
								i--;
							}
						}
						
						// 添加提示文字
						newSSName += string.Join(",", psVmList.Select(vm => vm.ProductSpecName).ToList());
					} else {
						// 清理选择项
						takeMainVm.SearchProductSpecVmList.Clear();
						
						// 从搜索项列表删除所有此类型
						List<SearchTagVM> oldSTVMs = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductSpec).ToList();
						// The matches are copied with ToList first, because removing from
						// SearchTagList while enumerating it directly would fail.
						foreach (SearchTagVM st in oldSTVMs) {
							takeMainVm.SearchTagList.Remove(st);
						}
						
						// This value is overwritten after the type branch by the combined hint, so
						// the spec part of the hint simply stays empty.
						takeMainVm.ProductHintText = "";
					}
					
					List<TakeSearchProductTypeVM> ptVmList = dialog.CheckedSearchProductTypeList;
					if (ptVmList != null && ptVmList.Count > 0) {
						foreach (TakeSearchProductTypeVM searchProductTypeVm in ptVmList) {
							if (! takeMainVm.SearchProductTypeVmList.Any(vm => vm.Id == searchProductTypeVm.Id)) {
								takeMainVm.SearchProductTypeVmList.Add(searchProductTypeVm);
								
								// 添加此搜索条件到列表
								string stId = Convert.ToString(searchProductTypeVm.Id);
								if (!takeMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.ProductType && st.Code == stId)) {
									takeMainVm.SearchTagList.Add(new SearchTagVM{
										 Code = stId,
										 TagName = searchProductTypeVm.ProductTypeName,
										 TagType = SearchTagType.ProductType
									});
								}
							}
						}
						
						// 表中剔除取消的
						for (int i = 0; i < takeMainVm.SearchProductTypeVmList.Count; i++) {
							TakeSearchProductTypeVM obtainSearchProductTypeVm = takeMainVm.SearchProductTypeVmList[i];
							if (!ptVmList.Any(vm => vm.Id == obtainSearchProductTypeVm.Id)) {
								takeMainVm.SearchProductTypeVmList.Remove(obtainSearchProductTypeVm);
								
								// 删除此搜索条件
								string stId = Convert.ToString(obtainSearchProductTypeVm.Id);
								SearchTagVM oldSTVM = takeMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.ProductType && st.Code == stId);
								if (oldSTVM != null) {
									takeMainVm.SearchTagList.Remove(oldSTVM);
								}
								
								i--;
							}
						}
						
						// 添加提示文字
						newPSName = newPSName + string.Join(",", ptVmList.Select(vm => vm.ProductTypeName).ToList());
					} else {
						// 清理选择项
						takeMainVm.SearchProductTypeVmList.Clear();
						
						// 从搜索项列表删除所有此类型
						List<SearchTagVM> oldSTVMs = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.ProductType).ToList();
						foreach (SearchTagVM st in oldSTVMs) {
							takeMainVm.SearchTagList.Remove(st);
						}
						
						takeMainVm.ProductHintText = "";
					}
					
					// Final hint: type names, then spec names, with outer commas trimmed. When
					// both lists are empty it becomes an empty string.
					takeMainVm.ProductHintText = string.Join(",", newPSName, newSSName).Trim(',');
				};
			
			SyteriaDialogHost.Show(null, dialog);
		}
		
		/// <summary>
		/// Store filter dialog. On OK it reconciles the store selection and the store tags with the
		/// checked stores, in the same way as the product dialog.
		/// </summary>
		private void BtnChooseStore_Click(object sender, RoutedEventArgs e)
		{
			TakeMainVM obtainMainVm = this.DataContext as TakeMainVM;
			
			TakeSearchStoreDialog dialog = new TakeSearchStoreDialog(obtainMainVm.SearchStorageStoreVmList.ToList());
			dialog.OkClick += delegate(TakeSearchStoreDialog d)
				{
					List<TakeSearchStorageStoreVM> storageStoresVmList = dialog.CheckedStorageStoresList;
					if (storageStoresVmList != null && storageStoresVmList.Count > 0) {
						// The hint is taken from the dialog's checked list in its order, not from
						// SearchStorageStoreVmList.
						obtainMainVm.StorageHintText = string.Join(",", storageStoresVmList.Select(vm => vm.StoreName).ToList());
						
						foreach (TakeSearchStorageStoreVM searchStorageStoreVm in storageStoresVmList) {
							if (! obtainMainVm.SearchStorageStoreVmList.Any(vm => vm.Id == searchStorageStoreVm.Id)) {
								obtainMainVm.SearchStorageStoreVmList.Add(searchStorageStoreVm);
								
								// 添加此搜索条件到列表
								string stId = Convert.ToString(searchStorageStoreVm.Id);
								if (!obtainMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.Storage && st.Code == stId)) {
									obtainMainVm.SearchTagList.Add(new SearchTagVM{
										 Code = stId,
										 TagName = searchStorageStoreVm.StoreName,
										 TagType = SearchTagType.Storage
									});
								}
							}
						}
						
						// 表中剔除取消的
						for (int i = 0; i < obtainMainVm.SearchStorageStoreVmList.Count; i++) {
							// Drops stores that were unchecked in the dialog, with their tags; i--
							// keeps the index on the element that moved into this slot.
							TakeSearchStorageStoreVM obtainSearchStorageStoreVm = obtainMainVm.SearchStorageStoreVmList[i];
							if (!storageStoresVmList.Any(vm => vm.Id == obtainSearchStorageStoreVm.Id)) {
								obtainMainVm.SearchStorageStoreVmList.Remove(obtainSearchStorageStoreVm);
								
								// 删除此搜索条件
								string stId = Convert.ToString(obtainSearchStorageStoreVm.Id);
								SearchTagVM oldSTVM = obtainMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.Storage && st.Code == stId);
								if (oldSTVM != null) {
									obtainMainVm.SearchTagList.Remove(oldSTVM);
								}
								
								i--;
							}
						}
					} else {
						// 清理选择项
						obtainMainVm.SearchStorageStoreVmList.Clear();
						
						// 从搜索项列表删除所有此类型
						List<SearchTagVM> oldSTVMs = obtainMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.Storage).ToList();
						// Nothing checked: every storage tag is removed and the hint is cleared.
						foreach (SearchTagVM st in oldSTVMs) {
							obtainMainVm.SearchTagList.Remove(st);
						}
						
						obtainMainVm.StorageHintText = "";
					}
				};
			
			SyteriaDialogHost.Show(null, dialog);
		}
		
		#endregion
		
		#region 导航
		
		public void OnFragmentNavigation(FragmentNavigationEventArgs e)
		{
		}

		public void OnNavigatedFrom(NavigationEventArgs e)
		{
		}

		/// <summary>
		/// Each arrival on the page runs a fresh search with whatever filters the view model
		/// already holds.
		/// </summary>
		public void OnNavigatedTo(NavigationEventArgs e)
		{
			this.RefreshData();
		}

		public void OnNavigatingFrom(NavigatingCancelEventArgs e)
		{
		}
		
		#endregion
		
		#region 获取数据
		
		/// <summary>
		/// Starts a new search. It resets paging to page 1, raises refreshVersion and re-enables
		/// scrolling, then checks the date range, builds the query strings and loads 30 records
		/// through a Staffer. On a success flag the grid is replaced and the four summary totals
		/// are set.
		/// </summary>
		public void RefreshData()
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			// 刷新数据
			takeMainVm.PageIndex = 1;
			// Raising the version here makes any RefreshPageData result still in flight discard
			// itself when it arrives.
			refreshVersion++;
			
			// 设置加载数据可用
			canRefreshPage = true;
			
			// The two dates must be both blank (no time bound) or both filled. Exactly one filled
			// shows an alert and stops before any request is made.
			if (
				(
					string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == true && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == false
				)
               ||
				(
					string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == false && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == true
				)
			
               )
				{
					SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
					return;
				}
			
			// 查询条件
			string sTime = string.Empty;
			string eTime = string.Empty;
			// Both dates are parsed and must not be reversed. A start later than the end alerts
			// and stops; equal dates are allowed.
			if (string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == false && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == false) {
				DateTime sdt = DateTime.Parse(takeMainVm.StartDateTime);
				DateTime edt = DateTime.Parse(takeMainVm.EndDateTime);
				if (DateTime.Compare(sdt, edt) > 0) {
					SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
					return;
				}
				
				sTime = sdt.ToString("yyyy-MM-dd");
				eTime = edt.ToString("yyyy-MM-dd");
			}
			
			// Expands each day to its full span, so a one-day range covers that day from 00:00:00
			// to 23:59:59.
			if (! string.IsNullOrWhiteSpace(sTime))
				sTime = sTime + " 00:00:00";
			
			if (! string.IsNullOrWhiteSpace(eTime))
				eTime = eTime + " 23:59:59";
			
			string customName = takeMainVm.CustomName;
			string customPhone = takeMainVm.CustomPhone;
			
			// Ids are sent as comma-separated strings. An empty selection gives an empty string,
			// which the service receives as is.
			string storageIds = string.Join(",", takeMainVm.SearchStorageStoreVmList.Select(vm => vm.Id).ToList());
			string productSampleIds = "";
			string productTypeIds = string.Join(",", takeMainVm.SearchProductTypeVmList.Select(vm => vm.Id).ToList());
			string productSpecIds = string.Join(",", takeMainVm.SearchProductSpecVmList.Select(vm => vm.Id).ToList());
			string singleVolumes = "";
            // Single volumes come from SearchTagList, not from SearchStorageSingleVolumeVmList.
            // This way values picked in the dialog and values checked in the checklist box both
            // count, because both write tags.
            List<string> singleVolumeList = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }
			
			// The page's query values are copied into locals above, so the DoExecute handler works
			// with the filters as they were when the search started.
			Staffer staffer = new Staffer(this);
			staffer.DoExecute += delegate(object o, Staffer.StafferReport d)
				{
					IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
					StorageTakeRootDto storageTakeRootDto = storageTakeService.GetAll(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, takeMainVm.PageIndex, 30);
		            // When the flag is false or ListPage is null, the grid is left unchanged and
		            // only the report is filled.
		            if (storageTakeRootDto.Flag) {
		            	ListPageDto<StorageOrderTakeDto> listPage = storageTakeRootDto.ListPage;
						if (listPage != null) {
							List<StorageOrderTakeDto> storageOrderTakeDtoList = listPage.Data;
			            	// 添加到表
							this.Dispatcher.Invoke(new Action(() => {
			        			// The list is cleared and refilled inside one Dispatcher.Invoke,
			        			// so the bound collection changes on the UI thread.
			        			takeMainVm.StorageTakeInfoVmList.Clear();
								foreach (StorageOrderTakeDto storageOrderTakeDto in storageOrderTakeDtoList) {
									List<StorageOrderTakeItemDto> storageOrderTakeItems = storageOrderTakeDto.StorageOrderTakeItemDtoList;
									// Each order is expanded into one row per take item. Rows
									// carry both the order Id and the item Id, which the delete
									// dialog uses.
									foreach (var storageOrderTakeItem in storageOrderTakeItems) {
										TakeMainInfoVM obtainMainInfoVm = new TakeMainInfoVM();
										
										obtainMainInfoVm.Id = storageOrderTakeDto.Id;
										obtainMainInfoVm.ItemId = storageOrderTakeItem.Id;
										
										obtainMainInfoVm.TakeTime = Convert.ToDateTime(storageOrderTakeDto.TakeTime).ToString("yyyy-MM-dd");
										obtainMainInfoVm.ProductName = storageOrderTakeDto.ProductSampleName;
										obtainMainInfoVm.ProductTypeName = storageOrderTakeDto.ProductTypeName;
										obtainMainInfoVm.CustomName = storageOrderTakeDto.StorageCustomName;
										obtainMainInfoVm.CustomPhone = storageOrderTakeDto.StorageCustomPhone;
										
										obtainMainInfoVm.Amount = storageOrderTakeItem.TakeAmount;
										obtainMainInfoVm.StorageCode = storageOrderTakeItem.StorageName;
										obtainMainInfoVm.ProductSpecName = storageOrderTakeItem.ProductSpecName;
										obtainMainInfoVm.SingleVolume = storageOrderTakeItem.TakeSingleVolume;
										obtainMainInfoVm.ProductUnit = storageOrderTakeItem.ProductUnit;
										
										obtainMainInfoVm.TotalVolume = storageOrderTakeItem.TakeVolume;
										obtainMainInfoVm.TotalTunnage = storageOrderTakeItem.TakeVolume / 2000;
										obtainMainInfoVm.AddTime = storageOrderTakeItem.AddTime;
										
										takeMainVm.StorageTakeInfoVmList.Add(obtainMainInfoVm);
									}
								}
								// Totals come from the service for the whole query, not from the
								// rows loaded so far.
								takeMainVm.ResultSumAmount = storageTakeRootDto.SumAmount;
								takeMainVm.ResultSumCount = storageTakeRootDto.SumOrderCount;
								takeMainVm.ResultSumVolume = storageTakeRootDto.SumVolume;
								takeMainVm.ResultSumTunnage = storageTakeRootDto.SumTunnage;
								
			        			// Scrolls back to the first row so a new search starts at the top.
			        			// canRefreshPage was already set to true at the start of this
			        			// method.
			        			if (DGTakeOrderList.Items.Count > 0)
								{
									canRefreshPage = true;
									DGTakeOrderList.ScrollIntoView(DGTakeOrderList.Items[0]);
								}
							}));
						}
		            }
		            
					// Runs on both success and failure, passing the service result to the Staffer
					// report.
					d.FromBaseDto(storageTakeRootDto);
				};
			staffer.Start();
		}
		
		#endregion
		
		/// <summary>
		/// Single-volume filter dialog. On OK it reconciles SearchStorageSingleVolumeVmList and its
		/// tags with the checked values, as the store dialog does.
		/// </summary>
		private void BtnChooseSingleVolume_Click(object sender, RoutedEventArgs e)
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			// Receives a copy of the current selection, so the dialog edits nothing until OK.
			TakeSearchSingleVolumeDialog dialog = new TakeSearchSingleVolumeDialog(takeMainVm.SearchStorageSingleVolumeVmList.ToList());
			dialog.OkClick += delegate(TakeSearchSingleVolumeDialog d)
				{
					List<TakeSearchSingleVolumeInfoVM> singleVolumeListVm = dialog.CheckedStorageSingleVolumeVmList;
					if (singleVolumeListVm != null && singleVolumeListVm.Count > 0) {
						// The hint follows the dialog's checked order.
						takeMainVm.SingleVolumeHintText = string.Join(",", singleVolumeListVm.Select(vm => vm.SingleName).ToList());
						
						foreach (TakeSearchSingleVolumeInfoVM searchStorageStoreVm in singleVolumeListVm) {
							if (! takeMainVm.SearchStorageSingleVolumeVmList.Any(vm => vm.Id == searchStorageStoreVm.Id)) {
								takeMainVm.SearchStorageSingleVolumeVmList.Add(searchStorageStoreVm);
								
								// 添加此搜索条件到列表
								string stId = Convert.ToString(searchStorageStoreVm.Id);
								if (!takeMainVm.SearchTagList.Any(st => st.TagType == SearchTagType.SignleVolume && st.Code == stId)) {
									takeMainVm.SearchTagList.Add(new SearchTagVM{
										 Code = stId,
										 TagName = searchStorageStoreVm.SingleName,
										 TagType = SearchTagType.SignleVolume
									});
								}
							}
						}
						
						// 表中剔除取消的
						for (int i = 0; i < takeMainVm.SearchStorageSingleVolumeVmList.Count; i++) {
							// Removes values that are no longer checked, along with their tags;
							// i-- rechecks the element shifted into this index.
							TakeSearchSingleVolumeInfoVM obtainSearchSingleVolumeInfoVm = takeMainVm.SearchStorageSingleVolumeVmList[i];
							if (!singleVolumeListVm.Any(vm => vm.Id == obtainSearchSingleVolumeInfoVm.Id)) {
								takeMainVm.SearchStorageSingleVolumeVmList.Remove(obtainSearchSingleVolumeInfoVm);
								
								// 删除此搜索条件
								string stId = Convert.ToString(obtainSearchSingleVolumeInfoVm.Id);
								SearchTagVM oldSTVM = takeMainVm.SearchTagList.FirstOrDefault(st => st.TagType == SearchTagType.SignleVolume && st.Code == stId);
								if (oldSTVM != null) {
									takeMainVm.SearchTagList.Remove(oldSTVM);
								}
								
								i--;
							}
						}
					} else {
						// 清理选择项
						takeMainVm.SearchStorageSingleVolumeVmList.Clear();
						
						// 从搜索项列表删除所有此类型
						List<SearchTagVM> oldSTVMs = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
						foreach (SearchTagVM st in oldSTVMs) {
							takeMainVm.SearchTagList.Remove(st);
						}
						
						takeMainVm.SingleVolumeHintText = "";
					}
				};
			
			SyteriaDialogHost.Show(null, dialog);
		}
		
		/// <summary>
		/// Writes the rows currently in the grid to an .xls workbook. Only the pages loaded so far
		/// are exported, not every match of the query. Row 0 holds 13 headers, and data starts at
		/// row 1 in the same column order.
		/// </summary>
		private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
		    sfd.Filter =  "files(*.xls)|*.xls";
		    sfd.FileName = "StorageTake.xls";
		    if (sfd.ShowDialog() == true)
		    {
		        HSSFWorkbook hssfworkbook = new HSSFWorkbook();
		        // HSSFWorkbook produces the legacy binary .xls format, which matches the file
		        // filter above.
		        HSSFSheet hssfsheet = (HSSFSheet)hssfworkbook.CreateSheet("出库单");
		        
		        IRow row0 = hssfsheet.CreateRow(0);
		        row0.CreateCell(0).SetCellValue("出库时间");
		        row0.CreateCell(1).SetCellValue("库号");
		        row0.CreateCell(2).SetCellValue("客户姓名");
		        row0.CreateCell(3).SetCellValue("客户电话");
		        row0.CreateCell(4).SetCellValue("商品名称");
		        row0.CreateCell(5).SetCellValue("类型");
		        row0.CreateCell(6).SetCellValue("规格");
		        row0.CreateCell(7).SetCellValue("单位");
		        row0.CreateCell(8).SetCellValue("数量");
		        row0.CreateCell(9).SetCellValue("每件重量");
		        row0.CreateCell(10).SetCellValue("总重量");
		        row0.CreateCell(11).SetCellValue("总吨数");
		        row0.CreateCell(12).SetCellValue("创建时间");
		        
		        TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
		        int rowIndex = 1;
				// rowIndex++ is read before it is incremented, so the first record goes to row 1,
				// below the header.
				foreach (TakeMainInfoVM takeMainInfoVm in takeMainVm.StorageTakeInfoVmList) {
			        IRow row = hssfsheet.CreateRow(rowIndex++);
			        
			        row.CreateCell(0).SetCellValue(takeMainInfoVm.TakeTime);
			        row.CreateCell(1).SetCellValue(takeMainInfoVm.StorageCode);
			        row.CreateCell(2).SetCellValue(takeMainInfoVm.CustomName);
			        row.CreateCell(3).SetCellValue(takeMainInfoVm.CustomPhone);
			        row.CreateCell(4).SetCellValue(takeMainInfoVm.ProductName);
			        row.CreateCell(5).SetCellValue(takeMainInfoVm.ProductTypeName);
			        row.CreateCell(6).SetCellValue(takeMainInfoVm.ProductSpecName);
			        row.CreateCell(7).SetCellValue(takeMainInfoVm.ProductUnit);
			        
			        row.CreateCell(8).SetCellValue(takeMainInfoVm.Amount);
			        row.CreateCell(9).SetCellValue(takeMainInfoVm.SingleVolume);
			        
			        row.CreateCell(10).SetCellValue(takeMainInfoVm.TotalVolume);
			        row.CreateCell(11).SetCellValue(takeMainInfoVm.TotalTunnage);
			        
			        row.CreateCell(12).SetCellValue(takeMainInfoVm.AddTime);
				}
		        
		        // FileMode.Create replaces an existing file of the same name.
		        FileStream file = new FileStream(sfd.FileName, FileMode.Create);
		        hssfworkbook.Write(file);
		        file.Close();
		        hssfworkbook.Close();
		    }
		}
		
		/// <summary>
		/// Infinite scroll: when a vertical scroll lands exactly at the bottom of the grid, the
		/// next page is requested.
		/// </summary>
		private void DGStorageOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			var sv = e.OriginalSource as ScrollViewer;
			if (e.VerticalChange != 0)//判断垂直滚动触发动作
			{
				var ofsetHeight = e.VerticalOffset;
				var fullHeight = sv.ScrollableHeight;
				// Offset equal to ScrollableHeight means the bottom has been reached. A grid that
				// does not scroll has ScrollableHeight 0, but a nonzero VerticalChange is needed
				// to get here at all.
				if (ofsetHeight == fullHeight)
				{
					if (canRefreshPage)
					{
						// Cleared before the call, so further bottom hits do nothing until the
						// load ends and sets it again.
						canRefreshPage = false;
						RefreshPageData();
					}
				}
			}
		}
		
		/// <summary>
		/// Loads the next page with the same filters and checks as RefreshData, but on a new
		/// Thread, and appends the rows instead of replacing them. Totals are not changed.
		/// </summary>
		private void RefreshPageData()
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			if (
				(
					string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == true && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == false
				)
               ||
				(
					string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == false && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == true
				)
			
               )
				{
					SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
					return;
				}
			
			// 查询条件
			string sTime = string.Empty;
			string eTime = string.Empty;
			if (string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == false && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == false) {
				DateTime sdt = DateTime.Parse(takeMainVm.StartDateTime);
				DateTime edt = DateTime.Parse(takeMainVm.EndDateTime);
				if (DateTime.Compare(sdt, edt) > 0) {
					SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
					return;
				}
				
				sTime = sdt.ToString("yyyy-MM-dd");
				eTime = edt.ToString("yyyy-MM-dd");
			}
			
			if (! string.IsNullOrWhiteSpace(sTime))
				sTime = sTime + " 00:00:00";
			
			if (! string.IsNullOrWhiteSpace(eTime))
				eTime = eTime + " 23:59:59";
			
			string customName = takeMainVm.CustomName;
			string customPhone = takeMainVm.CustomPhone;
			
			string storageIds = string.Join(",", takeMainVm.SearchStorageStoreVmList.Select(vm => vm.Id).ToList());
			string productSampleIds = "";
			string productTypeIds = string.Join(",", takeMainVm.SearchProductTypeVmList.Select(vm => vm.Id).ToList());
			string productSpecIds = string.Join(",", takeMainVm.SearchProductSpecVmList.Select(vm => vm.Id).ToList());
			string singleVolumes = "";
            List<string> singleVolumeList = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }
			
			// The version and the next page number are captured now. If RefreshData runs
			// meanwhile, the result is recognized as stale. PageIndex itself advances only when a
			// page is actually applied.
			int version = refreshVersion;
			int pageIndex = takeMainVm.PageIndex + 1;
			// The service call runs on this worker thread, and every change to the view model or
			// to canRefreshPage goes through the Dispatcher.
			Thread t = new Thread(new ThreadStart(() => {
			try {
				IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
				RemoteCollection<StorageOrderTakeDto> storageOrderTakeDtoList = storageTakeService.GetAllByPage(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, 30);
	            // On a false flag, scrolling is re-enabled only if no new search has started, so a
	            // later scroll can retry this same page.
	            if (!storageOrderTakeDtoList.Flag) {
					this.Dispatcher.Invoke(new Action(() => {
						if (version == refreshVersion)
							canRefreshPage = true;
					}));
	            }
	            if (storageOrderTakeDtoList.Flag) {
					this.Dispatcher.Invoke(new Action(() => {
						// A stale result is dropped whole: PageIndex is not advanced and no rows
						// are added.
						if (version != refreshVersion)
							return;
						// Advancing after success means a failed page is requested again, not
						// skipped.
						takeMainVm.PageIndex = pageIndex;
		            	// 添加到表
						foreach (StorageOrderTakeDto storageOrderTakeDto in storageOrderTakeDtoList) {
							List<StorageOrderTakeItemDto> storageOrderTakeItems = storageOrderTakeDto.StorageOrderTakeItemDtoList;
							foreach (var storageOrderTakeItem in storageOrderTakeItems) {
								TakeMainInfoVM obtainMainInfoVm = new TakeMainInfoVM();
								
								obtainMainInfoVm.Id = storageOrderTakeDto.Id;
								obtainMainInfoVm.ItemId = storageOrderTakeItem.Id;
								
								obtainMainInfoVm.TakeTime = Convert.ToDateTime(storageOrderTakeDto.TakeTime).ToString("yyyy-MM-dd");
								obtainMainInfoVm.ProductName = storageOrderTakeDto.ProductSampleName;
								obtainMainInfoVm.ProductTypeName = storageOrderTakeDto.ProductTypeName;
								obtainMainInfoVm.CustomName = storageOrderTakeDto.StorageCustomName;
								obtainMainInfoVm.CustomPhone = storageOrderTakeDto.StorageCustomPhone;
								
								obtainMainInfoVm.Amount = storageOrderTakeItem.TakeAmount;
								obtainMainInfoVm.StorageCode = storageOrderTakeItem.StorageName;
								obtainMainInfoVm.ProductSpecName = storageOrderTakeItem.ProductSpecName;
								obtainMainInfoVm.SingleVolume = storageOrderTakeItem.TakeSingleVolume;
								obtainMainInfoVm.ProductUnit = storageOrderTakeItem.ProductUnit;
								obtainMainInfoVm.TotalVolume = storageOrderTakeItem.TakeVolume;
								obtainMainInfoVm.TotalTunnage = storageOrderTakeItem.TakeVolume / 2000;
								obtainMainInfoVm.AddTime = storageOrderTakeItem.AddTime;
								
								takeMainVm.StorageTakeInfoVmList.Add(obtainMainInfoVm);
							}
						}
						// A page of 30 or more orders means more may follow, so scrolling is
						// re-enabled. A shorter page leaves it off until the next RefreshData. For
						// example, a second page with 12 orders ends paging. The count is of
						// orders, while the grid may gain more rows than that, because each order
						// expands into its items.
						if (storageOrderTakeDtoList.Flag && storageOrderTakeDtoList.Count >= 30) {
							// 有数据，设置可以加载数据
							canRefreshPage = true;
						}
					}));
	            }
			} catch (Exception) {
				// Any exception also re-enables scrolling for the current search, so a later
				// scroll can retry.
				this.Dispatcher.BeginInvoke(new Action(() => {
					if (version == refreshVersion)
						canRefreshPage = true;
				}));
			}
			}));
			t.Start();
		}

		/// <summary>
		/// Fills the single-volume checklist when it opens, using the volumes that
		/// IStorageObtainService returns for the current date range, then syncs
		/// StorageSingleVolumeVmList with them. The list is updated in place instead of being
		/// replaced, so items that are kept remain the same objects.
		/// </summary>
		private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
		{
			TakeMainVM takeMainVm = null;
			// The DataContext is read through Dispatcher.Invoke, and the service call below runs
			// in this handler.
			this.Dispatcher.Invoke(new Action(() => {
				takeMainVm = this.DataContext as TakeMainVM;
			}));
			
			string sTime = string.Empty;
			string eTime = string.Empty;
			// The bounds are filled only when both dates are set; otherwise both stay empty
			// strings. A reversed range alerts and leaves the list as it is.
			if (string.IsNullOrWhiteSpace(takeMainVm.StartDateTime) == false && string.IsNullOrWhiteSpace(takeMainVm.EndDateTime) == false) {
				DateTime sdt = DateTime.Parse(takeMainVm.StartDateTime);
				DateTime edt = DateTime.Parse(takeMainVm.EndDateTime);
				if (DateTime.Compare(sdt, edt) > 0) {
					SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
					return;
				}
				
				sTime = sdt.ToString("yyyy-MM-dd");
				eTime = edt.ToString("yyyy-MM-dd");
			}
			
			if (! string.IsNullOrWhiteSpace(sTime))
				sTime = sTime + " 00:00:00";
			
			if (! string.IsNullOrWhiteSpace(eTime))
				eTime = eTime + " 23:59:59";
			
			IStorageObtainService storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
			// -1 is passed as the first argument as is; the values come back as doubles.
			RemoteCollection<double> singleVolumeList = storageObtainService.getSingleVolumes(-1, sTime, eTime);
			
			if (singleVolumeList.Flag) {
				this.Dispatcher.Invoke(new Action(() => {
					foreach (double singleVolume in singleVolumeList) {
						// Adds values not yet listed, labeled with the number followed by 斤. The
						// Id keeps the raw double that tags and filters use.
						if (! takeMainVm.StorageSingleVolumeVmList.Any(sv => sv.Id == singleVolume)) {
							ObtainSearchSingleVolumeInfoVM svVm = new ObtainSearchSingleVolumeInfoVM();
							svVm.Id = singleVolume;
							svVm.SingleName = Convert.ToString(singleVolume) + "斤";
							if (takeMainVm.StorageSingleVolumeVmList != null)
								takeMainVm.StorageSingleVolumeVmList.Add(svVm);
						}
					}
					// 删除原来有的，但新的带的选项里没有的
					for (int i = 0; i < takeMainVm.StorageSingleVolumeVmList.Count; i++) {
						// Removes entries the service no longer returns; i-- checks the element
						// that moved into the freed index.
						ObtainSearchSingleVolumeInfoVM singleVolumeVm = takeMainVm.StorageSingleVolumeVmList[i];
						if (! singleVolumeList.Any(v => v == singleVolumeVm.Id)) {
							takeMainVm.StorageSingleVolumeVmList.Remove(singleVolumeVm);
							i--;
						}
					}
				}));
			}
		}

		/// <summary>
		/// Keeps the single-volume tags in SearchTagList matched to the checked items in the box:
		/// it adds a tag for each newly checked value and removes tags whose value is no longer
		/// checked. RefreshData reads these tags for its single-volume filter.
		/// </summary>
		private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			TakeMainVM takeMainVm = this.DataContext as TakeMainVM;
			
			List<ObtainSearchSingleVolumeInfoVM> volumeInfoVmList = CLBoxSingleVolumeList.SelectedItems.OfType<ObtainSearchSingleVolumeInfoVM>().ToList();
			// Snapshot of the existing single-volume tags taken before any change, so the add and
			// remove passes below compare against the same state.
			List<SearchTagVM> svList = takeMainVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
			// 未选择，标签库里有此类型，则删除
			if (volumeInfoVmList == null || volumeInfoVmList.Count == 0) {
				// Nothing checked: every single-volume tag goes, including tags added through the
				// dialog.
				if (svList != null && svList.Count > 0) {
					foreach (SearchTagVM stvm in svList) {
						takeMainVm.SearchTagList.Remove(stvm);
					}
				}
			}
			
			// Tag Code is the Id converted with Convert.ToString, the same form the tag-close
			// handler and the dialog use.
			foreach (ObtainSearchSingleVolumeInfoVM volumeInfo in volumeInfoVmList) {
				string code = Convert.ToString(volumeInfo.Id);
				if (! svList.Any(sstv => sstv.Code == code)) {
					takeMainVm.SearchTagList.Add(new SearchTagVM{
                                  Code = code,
                                  TagName = Convert.ToString(volumeInfo.SingleName),
                                  TagType = SearchTagType.SignleVolume
					});
				}
			}
			// 删除不是所选的svList
			foreach (SearchTagVM stvm in svList) {
				// Codes are parsed back to double to compare with the checked Ids. Tags whose
				// value is not checked in the box are removed.
				double id = Convert.ToDouble(stvm.Code);
				if (! volumeInfoVmList.Any(sv => sv.Id == id)) {
					takeMainVm.SearchTagList.Remove(stvm);
				}
			}
		}
	}
}
