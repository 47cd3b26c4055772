/*
 * Manages the stock catalogue in three linked lists: products, and the types and specifications of
 * the selected product. Every read or change goes through a storage service inside a Staffer job
 * whose DoExecute work runs in the background, so the view model's collections are only rebuilt
 * inside Dispatcher.Invoke. Loading the control fills the product list, and selecting a product
 * fills its types and specs. Each add opens a create dialog and each delete asks through a
 * ConfirmBox, and both end by calling the matching Refresh method. Type and spec work reads the
 * product selected in LbStorageProduct, so it needs a selection.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Syteria.Pages.Storage
{
    public partial class ObtainProductDetailDialog : UserControl, IComponentConnector
    {
        public event Action<ObtainProductDetailDialog> OkClick;
        public event Action<ObtainProductDetailDialog> CancelClick;
        public ObtainProductDetailDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the dialog and then raises OkClick; nothing is saved here, because every change
        /// was already sent when it was made.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// The create dialog raises OkClick only after the service created the product, and the
        /// whole product list is then reloaded.
        /// </summary>
        private void BtnAddStorageProduct_Click(object sender, RoutedEventArgs e)
        {
            ObtainProductCreateDialog dialog = new ObtainProductCreateDialog();
            // The dialog argument is unused; the new product comes back through the service, not
            // from the dialog.
            dialog.OkClick += (ObtainProductCreateDialog d) =>
            {
                RefreshProduct();
            };
            Skin.Windows.Controls.SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// Fills only the product list; types and specs are filled when a product is selected.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        /// <summary>
        /// Loads the types, then the specs, of the newly selected product in one background job.
        /// </summary>
        private void LbStorageProduct_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only an added item triggers a load; a change that just clears the selection leaves
            // the type and spec lists as they were.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                ObtainProductDetailVM vm = this.DataContext as ObtainProductDetailVM;
                StorageProductVM productVM = e.AddedItems[0] as StorageProductVM;
                if (productVM != null)
                {
                    Staffer staffer = new Staffer(this);
                    staffer.DoExecute += (o, d) =>
                    {
                        IStorageProductTypeService productTypeService = ServiceFactory.GetSerivce<IStorageProductTypeService>();
                        var productTypeDtoList = productTypeService.getAll(productVM.Id, "");
                        // A failed type fetch (Flag false) hands its result to the job and
                        // returns, so the specs are not fetched either.
                        if (productTypeDtoList.Flag == false)
                        {
                            d.FromBaseDto(productTypeDtoList);
                            return;
                        }
                        else
                        {
                            // Invoke blocks until the UI thread has rebuilt the list, so the spec
                            // request starts only after the types are in place.
                            this.Dispatcher.Invoke(() =>
                            {
                                // Cleared before the refill, so the new product's entries replace
                                // the previous product's entries instead of being added to them.
                                vm.StorageProductTypeVMList.Clear();
                                foreach (StorageProductTypeDto productTypeDto in productTypeDtoList)
                                {
                                    StorageProductTypeVM productTypeVM = new StorageProductTypeVM();
                                    productTypeVM.Id = productTypeDto.Id;
                                    productTypeVM.ProductTypeName = productTypeDto.Name;
                                    vm.StorageProductTypeVMList.Add(productTypeVM);
                                }
                            });
                        }

                        IStorageProductSpecService productSpecService = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                        var productSpecDtoList = productSpecService.getAll(productVM.Id, "");
                        // The spec list is replaced only on success; on failure its old entries
                        // stay.
                        if (productSpecDtoList.Flag == true)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                vm.StorageProductSpecVMList.Clear();
                                foreach (StorageProductSpecDto productSpecDto in productSpecDtoList)
                                {
                                    StorageProductSpecVM productSpecVM = new StorageProductSpecVM();
                                    productSpecVM.Id = productSpecDto.Id;
                                    productSpecVM.ProductSpecName = productSpecDto.Name;
                                    vm.StorageProductSpecVMList.Add(productSpecVM);
                                }
                            });
                        }
                        // The spec result is reported whether it succeeded or not; the type result
                        // is reported only when it failed.
                        d.FromBaseDto(productSpecDtoList);
                    };
                    staffer.Start();
                }
            }
        }

        /// <summary>
        /// Deletes the first selected product after confirmation, then reloads the product list.
        /// </summary>
        private void BtnRemoveStorageProduct_Click(object sender, RoutedEventArgs e)
        {
            if (LbStorageProduct.SelectedItems != null && LbStorageProduct.SelectedItems.Count > 0)
            {
                // Captured here, so the product deleted is the one selected at click time, even if
                // the selection changes while the ConfirmBox is open.
                StorageProductVM productVM = LbStorageProduct.SelectedItems[0] as StorageProductVM;
                ConfirmBox box = new ConfirmBox("提示", "你确定要删除吗?");
                // The service call runs only from the box's OkClick; without that, nothing is
                // sent.
                box.OkClick += (object src, RoutedEventArgs args) =>
                {
                    Staffer staffer = new Staffer(this);
                    // The reload runs only from OnSuccess, so after a failed delete the list is
                    // not reloaded.
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshProduct();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IStorageProductSampleService service = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                        Biz.Dto.Remote.BaseDto ret = service.Remove(productVM.Id);
                        d.FromBaseDto(ret);
                    };
                    staffer.Start();
                };
                Skin.Windows.Controls.SyteriaDialogHost.Show(null, box);
            }
        }

        /// <summary>
        /// Adding a type needs a selected product; without one an alert is shown and nothing opens.
        /// </summary>
        private void BtnAddStorageProductType_Click(object sender, RoutedEventArgs e)
        {
            if (LbStorageProduct.SelectedItems == null || LbStorageProduct.SelectedItems.Count == 0)
            {
                Skin.Windows.Controls.SyteriaDialogHost.Show(new AlertBox("请选择一个商品"));
                return;
            }
            else
            {
                // Only the first selected product is used; its Id goes to the create dialog, and
                // its OkClick reloads just the type list.
                StorageProductVM productVM = LbStorageProduct.SelectedItems[0] as StorageProductVM;
                ObtainProductTypeCreateDialog dialog = new ObtainProductTypeCreateDialog(productVM.Id);
                dialog.OkClick += (ObtainProductTypeCreateDialog d) =>
                {
                    RefreshProductType();
                };
                Skin.Windows.Controls.SyteriaDialogHost.Show(null, dialog);
            }
        }

        /// <summary>
        /// Same confirm-then-delete flow as for products, applied to the selected type; on success
        /// only the type list is reloaded.
        /// </summary>
        private void BtnRemoveStorageProductType_Click(object sender, RoutedEventArgs e)
        {
            if (LbStorageProductType.SelectedItems != null && LbStorageProductType.SelectedItems.Count > 0)
            {
                StorageProductTypeVM productTypeVM = LbStorageProductType.SelectedItems[0] as StorageProductTypeVM;
                ConfirmBox box = new ConfirmBox("提示", "你确定要删除吗?");
                box.OkClick += (object src, RoutedEventArgs args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshProductType();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IStorageProductTypeService service = ServiceFactory.GetSerivce<IStorageProductTypeService>();
                        Biz.Dto.Remote.BaseDto ret = service.Remove(productTypeVM.Id);
                        d.FromBaseDto(ret);
                    };
                    staffer.Start();
                };
                Skin.Windows.Controls.SyteriaDialogHost.Show(null, box);
            }
        }

        /// <summary>
        /// Mirrors the type add, for specifications of the selected product.
        /// </summary>
        private void BtnAddStorageProductSpec_Click(object sender, RoutedEventArgs e)
        {
            if (LbStorageProduct.SelectedItems == null || LbStorageProduct.SelectedItems.Count == 0)
            {
                Skin.Windows.Controls.SyteriaDialogHost.Show(new AlertBox("请选择一个商品"));
                return;
            }
            else
            {
                StorageProductVM productVM = LbStorageProduct.SelectedItems[0] as StorageProductVM;
                ObtainProductSpecCreateDialog dialog = new ObtainProductSpecCreateDialog(productVM.Id);
                dialog.OkClick += (ObtainProductSpecCreateDialog d) =>
                {
                    RefreshProductSpec();
                };
                Skin.Windows.Controls.SyteriaDialogHost.Show(null, dialog);
            }
        }

        /// <summary>
        /// Mirrors the type delete for the selected specification, and reloads only the spec list.
        /// </summary>
        private void BtnRemoveStorageProductSpec_Click(object sender, RoutedEventArgs e)
        {
            if (LbStorageProductSpec.SelectedItems != null && LbStorageProductSpec.SelectedItems.Count > 0)
            {
                StorageProductSpecVM productSpecVM = LbStorageProductSpec.SelectedItems[0] as StorageProductSpecVM;
                ConfirmBox box = new ConfirmBox("提示", "你确定要删除吗?");
                box.OkClick += (object src, RoutedEventArgs args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshProductSpec();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IStorageProductSpecService service = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                        Biz.Dto.Remote.BaseDto ret = service.Remove(productSpecVM.Id);
                        d.FromBaseDto(ret);
                    };
                    staffer.Start();
                };
                Skin.Windows.Controls.SyteriaDialogHost.Show(null, box);
            }
        }

        /// <summary>
        /// Reloads the specs of the product selected now in LbStorageProduct; with no product
        /// selected it shows the alert and sends nothing.
        /// </summary>
        public void RefreshProductSpec()
        {
            ObtainProductDetailVM vm = this.DataContext as ObtainProductDetailVM;
            if (LbStorageProduct.SelectedItems == null || LbStorageProduct.SelectedItems.Count == 0)
            {
                Skin.Windows.Controls.SyteriaDialogHost.Show(new AlertBox("请选择一个商品"));
                return;
            }
            StorageProductVM productVM = LbStorageProduct.SelectedItems[0] as StorageProductVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageProductSpecService productSpecService = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                var productSpecDtoList = productSpecService.getAll(productVM.Id, "");
                // The list is cleared and refilled from whatever getAll returned, and each DTO's
                // Id and Name become a new StorageProductSpecVM.
                this.Dispatcher.Invoke(() =>
                {
                    vm.StorageProductSpecVMList.Clear();
                    foreach (StorageProductSpecDto productSpecDto in productSpecDtoList)
                    {
                        StorageProductSpecVM productSpecVM = new StorageProductSpecVM();
                        productSpecVM.Id = productSpecDto.Id;
                        productSpecVM.ProductSpecName = productSpecDto.Name;
                        vm.StorageProductSpecVMList.Add(productSpecVM);
                    }
                });
                // Reached only after the refill, because Invoke waits for the UI thread to finish.
                d.FromBaseDto(productSpecDtoList);
            };
            staffer.Start();
        }

        /// <summary>
        /// Same flow as RefreshProductSpec, for the type list and IStorageProductTypeService.
        /// </summary>
        public void RefreshProductType()
        {
            ObtainProductDetailVM vm = this.DataContext as ObtainProductDetailVM;
            if (LbStorageProduct.SelectedItems == null || LbStorageProduct.SelectedItems.Count == 0)
            {
                Skin.Windows.Controls.SyteriaDialogHost.Show(new AlertBox("请选择一个商品"));
                return;
            }
            StorageProductVM productVM = LbStorageProduct.SelectedItems[0] as StorageProductVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageProductTypeService productTypeService = ServiceFactory.GetSerivce<IStorageProductTypeService>();
                var productTypeDtoList = productTypeService.getAll(productVM.Id, "");
                this.Dispatcher.Invoke(() =>
                {
                    vm.StorageProductTypeVMList.Clear();
                    foreach (StorageProductTypeDto productTypeDto in productTypeDtoList)
                    {
                        StorageProductTypeVM productTypeVM = new StorageProductTypeVM();
                        productTypeVM.Id = productTypeDto.Id;
                        productTypeVM.ProductTypeName = productTypeDto.Name;
                        vm.StorageProductTypeVMList.Add(productTypeVM);
                    }
                });
                d.FromBaseDto(productTypeDtoList);
            };
            staffer.Start();
        }

        /// <summary>
        /// Reloads all products; it needs no selection, which is why loading, adding and deleting a
        /// product can all call it.
        /// </summary>
        public void RefreshProduct()
        {
            ObtainProductDetailVM vm = this.DataContext as ObtainProductDetailVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageProductSampleService service = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                var productSampleDtoList = service.getAll("");
                // On a failed fetch (Flag false) the current list is kept; the result is still
                // handed on below.
                if (productSampleDtoList.Flag == true)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        vm.StorageProductVMList.Clear();
                        foreach (StorageProductSampleDto dto in productSampleDtoList)
                        {
                            // Only Id and Name are copied into the row view model.
                            StorageProductVM productVM = new StorageProductVM();
                            productVM.Id = dto.Id;
                            productVM.ProductName = dto.Name;
                            vm.StorageProductVMList.Add(productVM);
                        }
                    });
                }
                d.FromBaseDto(productSampleDtoList);
            };
            staffer.Start();
        }
    }
}
