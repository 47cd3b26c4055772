/*
 * Lets the user pick one product unit for a storage take. The constructor stores the customer,
 * product, spec, storage and volume filters. When the control loads, Refresh sends them to
 * IStorageTakeService.getStorageProductUnitBy, rebuilds ProductUnitVmList from the returned units
 * and pre-checks the unit passed in. The check box and row button handlers keep a single unit name
 * checked, and OK closes the host dialog before raising OkClick so the caller can read
 * CheckedProductUnitList. Every handler casts DataContext to TakeSelectProductUnitVM, so it must
 * be set to one before Loaded fires.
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
    /// TakeSelectProductUnitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TakeSelectProductUnitDialog : UserControl
    {
        /// <summary>
        /// Raised after OK has closed the host dialog; the subscriber gets this control and can
        /// read the selection from it.
        /// </summary>
        public event Action<TakeSelectProductUnitDialog> OkClick;
        public event Action<TakeSelectProductUnitDialog> CancelClick;

        /// <summary>
        /// Filter values stored at construction and sent unchanged to the service on each Refresh;
        /// productUnit also picks the pre-checked row.
        /// </summary>
        private long productSampleId;
        private long storageId;
        private long customId;
        private String customName;
        private String customPhone;
        private long productTypeId;
        private double singleVolume;
        private long productSpecId;
        private String productUnit;

         /// <summary>
         /// Builds a new list of the rows checked at the time of the call, so later check changes
         /// don't alter it; it is empty when nothing is checked.
         /// </summary>
         public List<TakeSelectProductUnitInfoVM> CheckedProductUnitList
         {
             get
             {
                 TakeSelectProductUnitVM vm = this.DataContext as TakeSelectProductUnitVM;
                 return vm.ProductUnitVmList.Where((vm1) => vm1.IsChecked).ToList();             
             }
         }

         public TakeSelectProductUnitDialog(string productUnit, long customId, String customName, String customPhone, long productSampleId, long productTypeId, long productSpecId, long storageId, double singleVolume)
        {
            this.productUnit = productUnit;
            this.productSampleId = productSampleId;
            this.productTypeId = productTypeId;
            this.storageId = storageId;
            this.singleVolume = singleVolume;
            this.productSpecId = productSpecId;
            this.customName = customName;
            this.customId = customId;
            this.customPhone = customPhone;
            InitializeComponent();
        }

        /// <summary>
        /// Sets the ids and volume to zero and the customer text to empty, and Refresh sends
        /// exactly these values to the service.
        /// </summary>
        public TakeSelectProductUnitDialog()
        {
            this.productSampleId = 0;
            this.productTypeId = 0;
            this.storageId = 0;
            this.singleVolume = 0;
            this.productSpecId = 0;
            this.customName = "";
            this.customName = "";
            this.customId = 0;
            this.customPhone = "";
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed first, so OkClick subscribers run after the host has dismissed
            // it, reading the selection from this control's view model.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (OkClick != null)
            {
                OkClick(this);
            }
        }


        /// <summary>
        /// The view model is fetched before the Staffer callback is attached, and the callback
        /// changes its list only inside Dispatcher.Invoke.
        /// </summary>
        private void Refresh()
        {
            TakeSelectProductUnitVM  takeSelectProductUnitVm= this.DataContext as TakeSelectProductUnitVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                
                IStorageTakeService serivce = ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<ProductUnitDto> productUnitDtoList = serivce.getStorageProductUnitBy(customId, customName, customPhone, productSampleId, productTypeId, productSpecId, storageId, singleVolume);
                // When Flag is false the current list is left as it was, and the result is still
                // passed to d below.
                if (productUnitDtoList.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Clearing first means a repeated load replaces the rows instead of
                        // appending duplicates.
                        takeSelectProductUnitVm.ProductUnitVmList.Clear();

                        foreach (ProductUnitDto productUnitDto in productUnitDtoList)
                        {
                            TakeSelectProductUnitInfoVM infoVm = new TakeSelectProductUnitInfoVM();
                            infoVm.ProductUnitName = productUnitDto.Unit;
                            takeSelectProductUnitVm.ProductUnitVmList.Add(infoVm);
                        }

                        // Pre-checks the first row whose name equals productUnit; with units "box"
                        // and "bag" and productUnit "bag", only "bag" is checked, and no match
                        // leaves every row unchecked.
                        TakeSelectProductUnitInfoVM infoVm1 = takeSelectProductUnitVm.ProductUnitVmList.FirstOrDefault(vm => vm.ProductUnitName == productUnit);
                        if (infoVm1 != null)
                        {
                            infoVm1.IsChecked = true;
                        }
                    });              
                }
                d.FromBaseDto(productUnitDtoList);  
            };
            staffer.Start();           
         }

        /// <summary>
        /// Unchecks every row with a different name and leaves the clicked row as the check box set
        /// it, so clicking the checked row can leave none checked.
        /// </summary>
        private void CbProductUnit_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectProductUnitVM vm = this.DataContext as TakeSelectProductUnitVM;
            TakeSelectProductUnitInfoVM keyVm = ((CheckBox)sender).DataContext as TakeSelectProductUnitInfoVM;
            foreach (TakeSelectProductUnitInfoVM egalVm in vm.ProductUnitVmList)
            {
                if (keyVm.ProductUnitName != egalVm.ProductUnitName)
                {
                    egalVm.IsChecked = false;
                }
            }
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectProductUnitVM vm = this.DataContext as TakeSelectProductUnitVM;
            TakeSelectProductUnitInfoVM keyVm = ((Button)sender).DataContext as TakeSelectProductUnitInfoVM;
            
       
            // Unlike the check box handler, the row button forces its item on, so clicking the
            // checked row keeps it selected.
            keyVm.IsChecked = true;
     
            foreach (TakeSelectProductUnitInfoVM egalVm in vm.ProductUnitVmList)
            {
                if (keyVm.ProductUnitName != egalVm.ProductUnitName)
                {
                    egalVm.IsChecked = false;
                }
            }
        }


    }
}
