/*
 * Lets the user tick product specs and product types for a search, pre-ticking the ones the caller
 * chose before. RefreshProduct is the only load path and runs on load, on search and after a
 * product is added. It queries IStorageProductSampleService with the view model's
 * SearchProductName, rebuilds the view models through the Dispatcher, and re-ticks items whose Id
 * is in the caller's lists. The "all" check boxes push one flag down to every child, and after
 * OkClick the caller reads the ticks back through the two Checked… properties.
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

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainSearchProductDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSearchProductDialog : UserControl
    {
        /// <summary>
        /// Raised only after the OK button has closed the dialog; handlers get this control so they
        /// can read CheckedSearchProductSpecList and CheckedSearchProductTypeList.
        /// </summary>
        public event Action<ObtainSearchProductDialog> OkClick;
        public event Action<ObtainSearchProductDialog> CancelClick;

        /// <summary>
        /// Recomputed on every read from the bound view model. DataContext must be an
        /// ObtainSearchProductVM, or the cast gives null and the read throws.
        /// </summary>
        public List<ObtainSearchProductSpecVM> CheckedSearchProductSpecList
        {
            get
            {
                ObtainSearchProductVM productVm = this.DataContext as ObtainSearchProductVM;

                return productVm.ProductSpecVmList.Where(vm => vm.IsChecked).ToList();
            }
        }


        /// <summary>
        /// Flattens the ticked types of all samples into one list, in sample order and then type
        /// order. For example, sample A with types 1 (ticked) and 2, and sample B with type 3
        /// (ticked), give [1, 3].
        /// </summary>
        public List<ObtainSearchProductTypeVM> CheckedSearchProductTypeList
        {
            get
            {
                List<ObtainSearchProductTypeVM> productTypeVmList = new List<ObtainSearchProductTypeVM>();
                ObtainSearchProductVM productVm = this.DataContext as ObtainSearchProductVM;

                foreach (ObtainSearchProductSampleVM productSampleVm in productVm.ProductSampleVmList)
                {
                    productTypeVmList.AddRange( productSampleVm.ProductTypeVMList.Where(vm => vm.IsChecked).ToList());
                }

                return productTypeVmList;
            }
        }

        /// <summary>
        /// Types and specs chosen earlier. RefreshProduct matches newly loaded view models to these
        /// by Id alone, so they can come from an earlier load.
        /// </summary>
        private List<ObtainSearchProductTypeVM> checkedSearchProductTypes;
        private List<ObtainSearchProductSpecVM> checkedProductSpecVms;

        public ObtainSearchProductDialog()
        {
            checkedSearchProductTypes=new List<ObtainSearchProductTypeVM>();
            checkedProductSpecVms=new List<ObtainSearchProductSpecVM>();
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the caller's list references rather than copies, so every refresh matches against
        /// the caller's own lists.
        /// </summary>
        public ObtainSearchProductDialog(List<ObtainSearchProductTypeVM> checkedSearchProductTypes, List<ObtainSearchProductSpecVM> checkedProductSpecVms)
        {
            this.checkedSearchProductTypes = checkedSearchProductTypes;
            this.checkedProductSpecVms = checkedProductSpecVms;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (this.OkClick != null)
            {
                this.OkClick(this);
            }
        }

        /// <summary>
        /// Copies IsProductSpecAll, as it stands when the click is handled, onto every spec in
        /// ProductSpecVmList, so all of them are ticked or cleared together.
        /// </summary>
        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            ObtainSearchProductVM vm = this.DataContext as ObtainSearchProductVM;

            bool isAll = vm.IsProductSpecAll;

            foreach (ObtainSearchProductSpecVM specVm in vm.ProductSpecVmList)
            {
                specVm.IsChecked = isAll;
            }
        }

        /// <summary>
        /// Applies IsProductAll to every sample by calling CheckedAll when it is true and
        /// UnCheckedAll when it is false.
        /// </summary>
        private void CbProductAll_Click(object sender, RoutedEventArgs e)
        {
            ObtainSearchProductVM vm = this.DataContext as ObtainSearchProductVM;

            bool isAll = vm.IsProductAll;

            foreach (ObtainSearchProductSampleVM productSampleVM in vm.ProductSampleVmList)
            {
                if (isAll)
                {
                    productSampleVM.CheckedAll();
                }
                else
                {
                    productSampleVM.UnCheckedAll();
                }
            }
        }

        private void CbProductTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // The per-sample check box carries its sample as DataContext. If that is not a sample
            // view model, the click does nothing.
            ObtainSearchProductSampleVM productSampleVm = (sender as CheckBox).DataContext as ObtainSearchProductSampleVM;

            if (productSampleVm != null)
            {
                if (productSampleVm.IsChecked)
                {
                    productSampleVm.CheckedAll();
                }
                else
                {
                    productSampleVm.UnCheckedAll();
                }
            }
        }

        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            // A product added in the detail dialog shows up here only after RefreshProduct reloads
            // the list.
            ObtainProductDetailDialog dialog = new ObtainProductDetailDialog();

            dialog.OkClick += (dlg) =>
            {
                RefreshProduct();
            };

            SyteriaDialogHost.Show(null, dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        public void RefreshProduct()
        {
            // The search text is copied into a local before the work is handed to the Staffer, so
            // the query uses the name as it was when the refresh started.
            ObtainSearchProductVM obtainSearchProductVm = this.DataContext as ObtainSearchProductVM;
            string searchProductName = obtainSearchProductVm.SearchProductName;
            Staffer staffer = new Staffer(this);

            staffer.DoExecute += (o, s) =>
            {
                IStorageProductSampleService serivce = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = serivce.GetDetailAll(searchProductName);

                // When Flag is false the lists are not cleared, so the previous results stay
                // shown.
                if (storageProductSampleDtoList.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Both lists are emptied before refilling, so a repeated refresh replaces
                        // the results instead of appending to them.
                        obtainSearchProductVm.ProductSampleVmList.Clear();
                        obtainSearchProductVm.ProductSpecVmList.Clear();

                        foreach (StorageProductSampleDto sampleDto in storageProductSampleDtoList)
                        {
                            ObtainSearchProductSampleVM obtainSearchProductSampleVm = new ObtainSearchProductSampleVM(obtainSearchProductVm);
                            obtainSearchProductSampleVm.Id = sampleDto.Id;
                            obtainSearchProductSampleVm.ProductName = sampleDto.Name;


                            //规格
                            if (sampleDto.StorageProductSpecList != null && sampleDto.StorageProductSpecList.Count >0)
                            {
                                // Each spec is added under its sample and ticked only when its Id
                                // is in checkedProductSpecVms. For example, with earlier spec Ids
                                // {7, 9}, a loaded spec with Id 9 is ticked and one with Id 8 is
                                // explicitly unticked.
                                foreach (StorageProductSpecDto specDto in sampleDto.StorageProductSpecList)
                                {
                                    ObtainSearchProductSpecVM obtainSearchProductSpecVm =
                                        new ObtainSearchProductSpecVM(obtainSearchProductVm);
                                    obtainSearchProductSpecVm.Id = specDto.Id;
                                    obtainSearchProductSpecVm.ProductSpecName = specDto.Name;

                                    obtainSearchProductSampleVm.ProductSpecVMList.Add(obtainSearchProductSpecVm);

                                    if (checkedProductSpecVms.Any(vm => vm.Id == obtainSearchProductSpecVm.Id))
                                    {
                                        obtainSearchProductSpecVm.IsChecked =true;
                                    }
                                    else
                                    {
                                        obtainSearchProductSpecVm.IsChecked = false;
                                    }
                                }
                            }

                            // The sample goes into the bound list before its types are built, and
                            // each type view model is given this sample as its parent.
                            obtainSearchProductVm.ProductSampleVmList.Add(obtainSearchProductSampleVm);

                            //类型
                            if (sampleDto.StorageProductTypeList != null && sampleDto.StorageProductTypeList.Count > 0)
                            {
                                // Unlike specs, types are only ever set to ticked here. A type
                                // whose Id is not in checkedSearchProductTypes keeps whatever
                                // value the new view model starts with.
                                foreach (StorageProductTypeDto typeDto in sampleDto.StorageProductTypeList)
                                {
                                    ObtainSearchProductTypeVM
                                        obtainSearchProductTypeVm =
                                            new ObtainSearchProductTypeVM(obtainSearchProductSampleVm);
                                    obtainSearchProductTypeVm.Id = typeDto.Id;
                                    obtainSearchProductTypeVm.ProductTypeName = typeDto.Name;

                                    obtainSearchProductSampleVm.ProductTypeVMList.Add(obtainSearchProductTypeVm);

                                    if (checkedSearchProductTypes.Any(vm => vm.Id == obtainSearchProductTypeVm.Id))
                                    {
                                        obtainSearchProductTypeVm.IsChecked = true;
                                    }
                                }
                            }
                        }
                    });

                }

                // Runs whether or not Flag was set, and hands the whole remote result to the
                // Staffer's second handler argument.
                s.FromBaseDto(storageProductSampleDtoList);
            };

            staffer.Start();

        }

        /// <summary>
        /// Reruns the full load with the current SearchProductName. Ticks are restored only for Ids
        /// in the constructor's lists, so ticks made during this session are lost.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }
    }
}
