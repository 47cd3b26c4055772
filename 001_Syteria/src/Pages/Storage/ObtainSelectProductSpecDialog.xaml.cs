/*
 * Lets the user pick a product spec that belongs to one product sample. RefreshProductSpec runs on
 * load, on search and after ObtainProductDetailDialog reports OK. It fetches the specs that match
 * the search text, rebuilds ProductSpecVmList in the ObtainSelectProductSpecVM held by
 * DataContext, and re-checks the spec whose Id was passed in. Clicking an item leaves it as the
 * only checked entry. OK closes the dialog, then raises OkClick, and the handler reads the choice
 * through CheckedProductSpecList; DataContext must already hold the view model.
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
    /// ObtainSelectProductSpecDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSelectProductSpecDialog : UserControl
    {
        /// <summary>
        /// Sample whose specs are listed; every refresh passes it to getAll.
        /// </summary>
        private long productSampleId;
        /// <summary>
        /// Spec to check after each refresh; if no listed spec has this Id, nothing is preselected.
        /// </summary>
        private long productSpecId;
        public event Action<ObtainSelectProductSpecDialog> OkClick;
        public event Action<ObtainSelectProductSpecDialog> CancelClick;

        /// <summary>
        /// Builds a new list on each read from the items whose IsChecked is true, so it reflects
        /// the state at the moment it is read; it is empty if nothing is checked.
        /// </summary>
        public List<ObtainSelectProductSpecInfoVM> CheckedProductSpecList
        {
            get
            {
                var vm = (DataContext as ObtainSelectProductSpecVM);
                return vm.ProductSpecVmList.Where(item => item.IsChecked).ToList();
            }
        }

        public ObtainSelectProductSpecDialog(long productSampleId, long productSpecId)
        {
            this.productSampleId = productSampleId;
            this.productSpecId = productSpecId;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The close command runs before OkClick is raised, so handlers run after the dialog
            // has been asked to close.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            // Copied to a local so that the null check and the call use the same delegate.
            var action = OkClick;
            action?.Invoke(this);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProductSpec();
        }

        public void RefreshProductSpec()
        {
            var obtainSelectProductVm = DataContext as ObtainSelectProductSpecVM;
            // The search text is read here and captured by the closure, so the query uses the
            // value present when the refresh started.
            var searchProductSpecName = obtainSelectProductVm.SearchProductSpecName;
            var t = new Cores.Staffer(this);
            t.DoExecute += (o, report) =>
            {
                var productSampleService = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                var service = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                var storageProductSpecDtoList = service.getAll(productSampleId, searchProductSpecName);
                // When Flag is false the list keeps its previous contents and only the report
                // receives the result.
                if (storageProductSpecDtoList.Flag)
                {
                    // The bound collection is cleared and refilled inside Dispatcher.Invoke so
                    // that the change happens on the control's thread.
                    Dispatcher.Invoke(() =>
                    {
                        obtainSelectProductVm.ProductSpecVmList.Clear();
                        if (storageProductSpecDtoList != null && storageProductSpecDtoList.Count > 0)
                        {
                            foreach (var dto in storageProductSpecDtoList)
                            {
                                var vm = new ObtainSelectProductSpecInfoVM();
                                vm.Id = dto.Id;
                                vm.ProductSpecName = dto.Name;
                                obtainSelectProductVm.ProductSpecVmList.Add(vm);
                            }
                        }
                        // Example: with specs whose Ids are 3, 5 and 7 and productSpecId 5, the
                        // second item is checked; a search that filters out Id 5 leaves nothing
                        // checked.
                        var t2 = obtainSelectProductVm.ProductSpecVmList.FirstOrDefault(spec => spec.Id == productSpecId);
                        if (t2 != null)
                        {
                            t2.IsChecked = true;
                        }
                    });
                }
                // Runs whether or not Flag is set, handing the whole result to the Staffer's
                // report.
                report.FromBaseDto(storageProductSpecDtoList);
            };
            t.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProductSpec();
        }

        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ObtainProductDetailDialog();
            // The list is reloaded only when the detail dialog reports OK, so anything added there
            // can appear.
            dialog.OkClick += (ObtainProductDetailDialog d) =>
            {
                RefreshProductSpec();
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            var obtainSelectProductVm = DataContext as ObtainSelectProductSpecVM;
            var productInfoVm = (sender as Button).DataContext as ObtainSelectProductSpecInfoVM;
            // Checks the clicked item, then unchecks every item with another Id, which keeps the
            // selection to a single spec.
            productInfoVm.IsChecked = true;
            foreach (var vm in obtainSelectProductVm.ProductSpecVmList)
            {
                if (vm.Id != productInfoVm.Id)
                {
                    vm.IsChecked = false;
                }
            }
        }
    }
}
