/*
 * Lets the user pick product types grouped by product sample, with one sample and type preselected
 * by Id. RefreshProduct runs on load, on search and after a product is added in
 * ObtainProductDetailDialog. It loads samples and their types from IStorageProductSampleService by
 * the view model's SearchProductName, rebuilds the list through the Dispatcher and ticks the
 * preselected type. Clicking a type's button ticks it, and after OK the caller reads
 * CheckedProductSampleList.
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
using System.Windows.Input;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainSelectProductDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSelectProductDialog : UserControl
    {
        public event Action<ObtainSelectProductDialog> OkClick;
        public event Action<ObtainSelectProductDialog> CancelClick;

        /// <summary>
        /// Returns new view models rather than the bound ones. For each sample with at least one
        /// ticked type, it copies the sample's Id and ProductName plus the Id and ProductTypeName
        /// of each ticked type. Samples with nothing ticked are left out, so A with types 1 and 2
        /// (2 ticked) and B with none give [A: 2].
        /// </summary>
        public List<ObtainSelectProductSampleVM> CheckedProductSampleList
        {
            get
            {
                List<ObtainSelectProductSampleVM> productSampleVmList = new List<ObtainSelectProductSampleVM>();
                ObtainSelectProductVM productVm = this.DataContext as ObtainSelectProductVM;

                foreach (ObtainSelectProductSampleVM productSampleVm in productVm.ProductSampleVmList)
                {
                    List<ObtainSelectProductTypeVM> productTypeVmList = productSampleVm.ProductTypeVMList.Where(vm => vm.IsChecked).ToList();

                    if (productTypeVmList != null && productTypeVmList.Count > 0)
                    {
                        ObtainSelectProductSampleVM newProductSampleVm = new ObtainSelectProductSampleVM();
                        newProductSampleVm.Id = productSampleVm.Id;
                        newProductSampleVm.ProductName = productSampleVm.ProductName;

                        foreach (ObtainSelectProductTypeVM productTypeVm in productTypeVmList)
                        {
                            ObtainSelectProductTypeVM newProductTypeVm = new ObtainSelectProductTypeVM();
                            newProductTypeVm.Id = productTypeVm.Id;
                            newProductTypeVm.ProductTypeName = productTypeVm.ProductTypeName;
                            newProductSampleVm.ProductTypeVMList.Add(newProductTypeVm);
                        }

                        productSampleVmList.Add(newProductSampleVm);
                    }
                }

                return productSampleVmList;
            }
        }

        /// <summary>
        /// Ids of the sample and the type to tick after each load. The type is looked up only
        /// inside the sample whose Id matches.
        /// </summary>
        private long selectProductSampleId;
        private long selectProductTypeId;

        public ObtainSelectProductDialog(long selectProductSampleId, long selectProductTypeId)
        {
            this.selectProductSampleId = selectProductSampleId;
            this.selectProductTypeId = selectProductTypeId;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// Closes the dialog first, then raises OkClick with this control so handlers can read
        /// CheckedProductSampleList.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (this.OkClick != null)
            {
                this.OkClick(this);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        public void RefreshProduct()
        {
            ObtainSelectProductVM obtainSelectProductVm = this.DataContext as ObtainSelectProductVM;
            // Captured before the Staffer runs, so the query uses the search text as it stood when
            // the refresh began.
            string searchProductName = obtainSelectProductVm.SearchProductName;
            Staffer staffer = new Staffer(this);

            staffer.DoExecute += (o, s) =>
            {
                IStorageProductSampleService serivce = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = serivce.GetDetailAll(searchProductName);

                // When Flag is false the list is left as it was.
                if (storageProductSampleDtoList.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Emptied before refilling, so a repeated refresh replaces the list rather
                        // than appending to it. Ticks made by the user are not carried over.
                        obtainSelectProductVm.ProductSampleVmList.Clear();

                        foreach (StorageProductSampleDto sampleDto in storageProductSampleDtoList)
                        {
                            ObtainSelectProductSampleVM obtainSelectProductSampleVm = new ObtainSelectProductSampleVM();
                            obtainSelectProductSampleVm.Id = sampleDto.Id;
                            obtainSelectProductSampleVm.ProductName = sampleDto.Name;


                            if (sampleDto.StorageProductTypeList != null && sampleDto.StorageProductTypeList.Count > 0)
                            {
                                foreach (StorageProductTypeDto typeDto in sampleDto.StorageProductTypeList)
                                {
                                    // Type view models take the top-level view model as their
                                    // parent, while sample view models are built without one.
                                    ObtainSelectProductTypeVM obtainSelectProductTypeVm = new ObtainSelectProductTypeVM(obtainSelectProductVm);
                                    obtainSelectProductTypeVm.Id = typeDto.Id;
                                    obtainSelectProductTypeVm.ProductTypeName = typeDto.Name;

                                    obtainSelectProductSampleVm.ProductTypeVMList.Add(obtainSelectProductTypeVm);
                                }
                            }

                            obtainSelectProductVm.ProductSampleVmList.Add(obtainSelectProductSampleVm);
                        }

                        // After the list is rebuilt, the sample is found by selectProductSampleId
                        // and then the type by selectProductTypeId inside it. If either lookup
                        // misses, nothing is ticked.
                        ObtainSelectProductSampleVM vm= obtainSelectProductVm.ProductSampleVmList.FirstOrDefault(vm1 => vm1.Id == this.selectProductSampleId);

                        if(vm!=null)
                        {
                          ObtainSelectProductTypeVM vmy=  vm.ProductTypeVMList.FirstOrDefault(vm1 => vm1.Id == this.selectProductTypeId);

                            if(vmy!=null)
                            vmy.IsChecked = true;
                        }
                    });

                }

                // Runs whether or not Flag was set, and hands the whole remote result to the
                // Staffer's second handler argument.
                s.FromBaseDto(storageProductSampleDtoList);
            };

            staffer.Start();

        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        /// <summary>
        /// The list is reloaded only when the detail dialog reports OK, and the new product appears
        /// after that reload.
        /// </summary>
        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            ObtainProductDetailDialog dialog = new ObtainProductDetailDialog();

            dialog.OkClick += (dlg) =>
            {
                RefreshProduct();
            };

            SyteriaDialogHost.Show(null, dialog);
        }

        private void TxtbProductTypeName_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the type view model of its row. This handler only ever
            // sets IsChecked to true and never clears it.
            ObtainSelectProductTypeVM productTypeVm = (sender as Button).DataContext as ObtainSelectProductTypeVM;

            productTypeVm.IsChecked = true;
        }
    }
}
