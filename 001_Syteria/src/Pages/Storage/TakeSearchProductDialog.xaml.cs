/*
 * Lets the user pick product types and product specs from product samples fetched from the storage
 * product sample service, while keeping earlier choices checked. The constructor stores the
 * previously checked types and specs. Loading, the search button and a completed add-product
 * dialog all call RefreshProduct. It fetches samples by the name in the view model and rebuilds
 * ProductSampleVmList on the dispatcher, re-checking items whose Id appears in the stored lists.
 * The select-all check boxes push their state down to the items, and the caller reads the checked
 * lists through the two properties once OkClick fires. DataContext must be a TakeSearchProductVM
 * before any of this runs.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Storage
{
    public partial class TakeSearchProductDialog : UserControl
    {
        /// <summary>
        /// Types checked before the dialog opened. RefreshProduct checks any loaded type whose Id
        /// matches one here, and this class only reads the list.
        /// </summary>
        List<TakeSearchProductTypeVM> checkedSearchProductTypes;
        /// <summary>
        /// Specs checked before the dialog opened. A loaded spec is checked when its Id appears
        /// here and is explicitly unchecked otherwise.
        /// </summary>
        List<TakeSearchProductSpecVM> checkedProductSpecVms;

        /// <summary>
        /// Both events pass this dialog so handlers can read its checked lists. OkClick is raised
        /// only after the close command has been executed.
        /// </summary>
        public event Action<TakeSearchProductDialog> OkClick, CancelClick;

        public List<TakeSearchProductSpecVM> CheckedSearchProductSpecList
        {
            get
            {
                TakeSearchProductVM dataContext = DataContext as TakeSearchProductVM;

                // Builds a new list on every read from the view model's ProductSpecVmList, so the
                // result reflects the check state at the moment of the call.
                return dataContext.ProductSpecVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        public List<TakeSearchProductTypeVM> CheckedSearchProductTypeList
        {
            get
            {
                // Flattens the checked types of every sample, in sample order. For example,
                // samples holding types A (checked), B and C (checked) give the list [A, C].
                List<TakeSearchProductTypeVM> typeList = new List<TakeSearchProductTypeVM>();

                TakeSearchProductVM dataContext = DataContext as TakeSearchProductVM;

                foreach (TakeSearchProductSampleVM sampleVm in dataContext.ProductSampleVmList)
                {
                    typeList.AddRange(sampleVm.ProductTypeVMList.Where(vm => vm.IsChecked).ToList());
                }

                return typeList;
            }
        }

        public TakeSearchProductDialog()
        {
            // Empty lists keep the Any lookups in RefreshProduct working, so no item starts
            // checked.
            checkedSearchProductTypes = new List<TakeSearchProductTypeVM>();
            checkedProductSpecVms = new List<TakeSearchProductSpecVM>();

            InitializeComponent();
        }

        /// <summary>
        /// Used when reopening with earlier selections. The lists are kept by reference, not
        /// copied, and are only read during a refresh.
        /// </summary>
        public TakeSearchProductDialog(List<TakeSearchProductTypeVM> checkedSearchProductTypes, List<TakeSearchProductSpecVM> checkedProductSpecVms)
        {
            this.checkedSearchProductTypes = checkedSearchProductTypes;
            this.checkedProductSpecVms = checkedProductSpecVms;

            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the host dialog through the command routed from the clicked button, then
            // notifies any listeners.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            TakeSearchProductVM dataContext = DataContext as TakeSearchProductVM;

            // Reads the select-all value from the view model rather than from the sender and
            // copies it onto every spec in ProductSpecVmList.
            bool flag = dataContext.IsProductSpecAll;
            foreach (TakeSearchProductSpecVM psvm in dataContext.ProductSpecVmList)
            {
                psvm.IsChecked = flag;
            }
        }

        private void CbProductAll_Click(object sender, RoutedEventArgs e)
        {
            TakeSearchProductVM dataContext = DataContext as TakeSearchProductVM;

            bool flag = dataContext.IsProductAll;
            // Each sample applies the flag to its own types through CheckedAll or UnCheckedAll.
            foreach (TakeSearchProductSampleVM psvm in dataContext.ProductSampleVmList)
            {
                if (flag)
                {
                    psvm.CheckedAll();
                }
                else
                {
                    psvm.UnCheckedAll();
                }
            }
        }

        private void CbProductTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // The per-sample check box must carry its sample as DataContext. If it carries
            // anything else, the click is ignored.
            TakeSearchProductSampleVM vm = (sender as CheckBox).DataContext as TakeSearchProductSampleVM;
            if (vm != null)
            {
                if (vm.IsChecked)
                {
                    vm.CheckedAll();
                }
                else
                {
                    vm.UnCheckedAll();
                }
            }
        }

        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            ObtainProductDetailDialog dialog = new ObtainProductDetailDialog();
            // A successful add reloads the list so the new product appears. Check state is rebuilt
            // from the constructor lists, so ticks made since opening that are not in those lists
            // are lost.
            dialog.OkClick += dlg => { RefreshProduct(); };

            SyteriaDialogHost.Show(dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        public void RefreshProduct()
        {
            TakeSearchProductVM obtainSearchProductVm = DataContext as TakeSearchProductVM;

            // The search text is read here, before the Staffer work is set up, so the service call
            // uses the value as it stood when the refresh began.
            string processName = obtainSearchProductVm.SearchProductName;

            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageProductSampleService productSampleService = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = productSampleService.GetDetailAll(processName);

                // Only a result with Flag set replaces the list. Otherwise the previous items stay
                // shown.
                if (storageProductSampleDtoList.Flag)
                {
                    // The bound collections are cleared and refilled inside Dispatcher.Invoke, so
                    // every change to them runs on the UI thread.
                    Dispatcher.Invoke(() =>
                    {
                        obtainSearchProductVm.ProductSampleVmList.Clear();

                        foreach (StorageProductSampleDto storageProductSampleDto in storageProductSampleDtoList)
                        {
                            TakeSearchProductSampleVM productSampleVm = new TakeSearchProductSampleVM(obtainSearchProductVm);
                            productSampleVm.Id = storageProductSampleDto.Id;
                            productSampleVm.ProductName = storageProductSampleDto.Name;

                            List<StorageProductSpecDto> storageProductSpecDtoList = storageProductSampleDto.StorageProductSpecList;
                            // A null or empty spec list leaves the sample without specs.
                            if (storageProductSpecDtoList != null && storageProductSpecDtoList.Count > 0)
                            {
                                foreach (StorageProductSpecDto storageProductSpecDto in storageProductSpecDtoList)
                                {
                                    // Spec view models take the dialog's top-level view model as
                                    // their parent, while the type view models below take their
                                    // sample.
                                    TakeSearchProductSpecVM productSpecVm = new TakeSearchProductSpecVM(obtainSearchProductVm);
                                    productSpecVm.Id = storageProductSpecDto.Id;
                                    productSpecVm.ProductSpecName = storageProductSpecDto.Name;

                                    productSampleVm.ProductSpecVMList.Add(productSpecVm);

                                    if (checkedProductSpecVms.Any(vm => vm.Id == productSpecVm.Id))
                                    {
                                        productSpecVm.IsChecked = true;
                                    }
                                    else
                                    {
                                        productSpecVm.IsChecked = false;
                                    }
                                }
                            }

                            obtainSearchProductVm.ProductSampleVmList.Add(productSampleVm);

                            List<StorageProductTypeDto> storageProductTypeDtoList = storageProductSampleDto.StorageProductTypeList;
                            if (storageProductTypeDtoList != null && storageProductTypeDtoList.Count > 0)
                            {
                                foreach (StorageProductTypeDto storageProductTypeDto in storageProductTypeDtoList)
                                {
                                    TakeSearchProductTypeVM productTypeVm = new TakeSearchProductTypeVM(productSampleVm);
                                    productTypeVm.Id = storageProductTypeDto.Id;
                                    productTypeVm.ProductTypeName = storageProductTypeDto.Name;

                                    productSampleVm.ProductTypeVMList.Add(productTypeVm);

                                    // Types are only ever set to checked here. An unmatched type
                                    // keeps whatever state its constructor gives it.
                                    if (checkedSearchProductTypes.Any(vm => vm.Id == productTypeVm.Id))
                                    {
                                        productTypeVm.IsChecked = true;
                                    }
                                }
                            }
                        }
                    });
                }

                // d receives the service result whether or not Flag was set. Only the list rebuild
                // depends on Flag.
                d.FromBaseDto(storageProductSampleDtoList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }
    }
}
