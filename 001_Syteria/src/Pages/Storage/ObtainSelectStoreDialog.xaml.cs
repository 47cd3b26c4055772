/*
 * Lets the user pick one storage store. Refresh asks IStorageService for the stores that match
 * SearchKeyword and rebuilds StorageStoreVmList in the ObtainSelectStoreVM held by DataContext. It
 * then re-checks the store whose Id equals selectStorageId, and it runs on load, on search and
 * after StorageStoreCreateDialog reports OK. Clicking an item's button or its check box clears
 * every other store, so the selection stays single. OK closes the dialog and raises OkClick, and
 * the handler reads the choice from CheckedStorageStoresList.
 */
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainSelectStoreDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSelectStoreDialog : UserControl
    {
        /// <summary>
        /// Store to check after each refresh; nothing is preselected unless some listed store has
        /// this Id.
        /// </summary>
        private long selectStorageId;
        public event Action<ObtainSelectStoreDialog> OkClick;
        public event Action<ObtainSelectStoreDialog> CancelClick;

        /// <summary>
        /// Builds a new list on each read from the stores whose IsChecked is true; it is empty when
        /// nothing is selected.
        /// </summary>
        public List<ObtainSelectStoreInfoVM> CheckedStorageStoresList
        {
            get
            {
                var vm = (DataContext as ObtainSelectStoreVM);
                return vm.StorageStoreVmList.Where(item => item.IsChecked).ToList();
            }
        }

        public ObtainSelectStoreDialog(long selectStorageId)
        {
            this.selectStorageId = selectStorageId;
            InitializeComponent();
        }

        public ObtainSelectStoreDialog()
        {
            // With no Id given this is 0, so a store is preselected only if one has Id 0.
            selectStorageId = 0;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing runs before OkClick is raised, so handlers read the checked state after the
            // dialog has been asked to close.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            var action = OkClick;
            action?.Invoke(this);
        }

        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new StorageStoreCreateDialog();
            // The list is reloaded only after the create dialog reports OK; cancelling it leaves
            // the list as it was.
            dialog.OkClick += (StorageStoreCreateDialog d) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        public void Refresh()
        {
            var obtainSelectStoreVm = (DataContext as ObtainSelectStoreVM);
            // The keyword is read before the work starts and captured by the closure, so later
            // edits do not affect this query.
            var searchKeyword = obtainSelectStoreVm.SearchKeyword;
            var t = new Cores.Staffer(this);
            t.DoExecute += (o, report) =>
            {
                var storageService = ServiceFactory.GetSerivce<IStorageService>();
                var storageDtoList = storageService.GetAll(searchKeyword);
                // When Flag is false the existing list is left untouched, and the report below
                // still receives the result.
                if (storageDtoList.Flag)
                {
                    // The bound collection is cleared and refilled on the dispatcher thread.
                    Dispatcher.Invoke(() =>
                    {
                        obtainSelectStoreVm.StorageStoreVmList.Clear();
                        foreach (var dto in storageDtoList)
                        {
                            var vm = new ObtainSelectStoreInfoVM();
                            vm.Id = dto.Id;
                            vm.StoreName = dto.Name;
                            vm.StoreLocation = dto.Location;
                            vm.Description = dto.Description;
                            obtainSelectStoreVm.StorageStoreVmList.Add(vm);
                        }
                        // Example: with stores whose Ids are 1, 2 and 4 and selectStorageId 2, the
                        // second store is checked; after a search that drops Id 2, no store is
                        // checked.
                        var t2 = obtainSelectStoreVm.StorageStoreVmList.FirstOrDefault(vm => vm.Id == selectStorageId);
                        if (t2 != null)
                        {
                            t2.IsChecked = true;
                        }
                    });
                }
                // Runs whether or not Flag is set, passing the full result to the Staffer's
                // report.
                report.FromBaseDto(storageDtoList);
            };
            t.Start();
        }

        private void RbStorage_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CbStorage_Click(object sender, RoutedEventArgs e)
        {
            var obtainSelectStoreVm = DataContext as ObtainSelectStoreVM;
            var storageInfoVm = (sender as CheckBox).DataContext as ObtainSelectStoreInfoVM;
            // This handler does not set the clicked store's IsChecked; it only clears every store
            // with a different Id.
            foreach (var vm in obtainSelectStoreVm.StorageStoreVmList)
            {
                if (storageInfoVm.Id != vm.Id)
                {
                    vm.IsChecked = false;
                }
            }
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            var obtainSelectStoreVm = DataContext as ObtainSelectStoreVM;
            var storageInfoVm = (sender as Button).DataContext as ObtainSelectStoreInfoVM;
            // Checks the clicked store first, then clears all stores with another Id, which gives
            // single selection from the item button.
            storageInfoVm.IsChecked = true;
            foreach (var vm in obtainSelectStoreVm.StorageStoreVmList)
            {
                if (storageInfoVm.Id != vm.Id)
                {
                    vm.IsChecked = false;
                }
            }
        }
    }
}
