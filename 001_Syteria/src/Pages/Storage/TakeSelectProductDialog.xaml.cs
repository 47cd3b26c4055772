/*
 * Shows a customer's stored products grouped by product sample, lets the user tick product types,
 * and hands the result back to its owner through OkClick. The constructor keeps the customer
 * fields and the sample and type ids to preselect. On Loaded and on each search, RefreshProduct
 * queries IStorageTakeService, rebuilds the view model's sample list and re-ticks the preselected
 * type. The owner reads CheckedProductSampleList after OkClick. DataContext must already be a
 * TakeSelectProductVM when the control loads.
 */
namespace Syteria.Pages.Storage
{
    using Syteria.Cores;
    using Syteria.Skin.Windows.Controls;
    using Syteria.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using Syteria.Biz.Service;
    using Syteria.Framework.Factory;
    using Syteria.Biz.Dto.Remote;
    using System.Linq;
    using Syteria.Framework.Utils;

    /// <summary>
    /// TakeSelectProductDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TakeSelectProductDialog : UserControl
    {

        /// <summary>
        /// Customer id, name and phone are sent unchanged as filters of every RefreshProduct query.
        /// </summary>
        private long customId;

        private string customName;

        private string customPhone;

        /// <summary>
        /// 点击确定按钮时触发
        /// </summary>
        public event Action<TakeSelectProductDialog> OkClick;

        /// <summary>
        /// 点击取消按钮时触发
        /// </summary>
        public event Action<TakeSelectProductDialog> CancelClick;

        /// <summary>
        /// Ids of the sample and of its type to tick after each reload; if no loaded sample has
        /// this id, or that sample has no type with the type id, nothing is ticked.
        /// </summary>
        private long selectProductSampleId;

        private long selectProductTypeId;

        /// <summary>
        /// Initializes a new instance of the <see cref="TakeSelectProductDialog"/> class.
        /// </summary>
        public TakeSelectProductDialog(long customId,string customName,string customPhone,long selectProductSampleId,long selectProductTypeId)
        {
            this.customId = customId;
            this.customName = customName;
            this.customPhone = customPhone;
            this.selectProductSampleId = selectProductSampleId;
            this.selectProductTypeId = selectProductTypeId;
            this.InitializeComponent();
        }

        #region 界面元素事件
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The hosting dialog is closed before CancelClick runs, and the null check lets the
            // dialog work with no subscriber.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (this.CancelClick != null)
            {
                CancelClick.Invoke(this);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OkClick is raised after closing, while DataContext is still set, so handlers can
            // read CheckedProductSampleList here.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (this.OkClick != null)
            {
                OkClick.Invoke(this);
            }
        }

        /// <summary>
        /// Builds detached copies of the current ticks: each sample with at least one ticked type
        /// becomes a new sample VM holding new type VMs with only Id and name, and samples with
        /// nothing ticked are left out. For example, sample 7 with types 1 and 2, where only 2 is
        /// ticked, gives one entry: sample 7 with type 2. The copies use the parameterless type
        /// constructor, so they are not tied to the dialog's TakeSelectProductVM.
        /// </summary>
        public List<TakeSelectProductSampleVM> CheckedProductSampleList
        {
            get
            {
                List<TakeSelectProductSampleVM> checkedList = new List<TakeSelectProductSampleVM>();
                TakeSelectProductVM vm = DataContext as TakeSelectProductVM;
                foreach (var item in vm.ProductSampleVmList)
                {
                    var list = item.ProductTypeVMList.Where(vm0 => vm0.IsChecked == true).ToList();

                    if (list != null && list.Count > 0)
                    {
                        TakeSelectProductSampleVM pvmSample = new TakeSelectProductSampleVM();
                        pvmSample.Id = item.Id;
                        pvmSample.ProductName = item.ProductName;

                        foreach (var itemChecked in list)
                        {
                            TakeSelectProductTypeVM pvm = new TakeSelectProductTypeVM();
                            pvm.Id = itemChecked.Id;
                            pvm.ProductTypeName = itemChecked.ProductTypeName;
                            pvmSample.ProductTypeVMList.Add(pvm);
                        }

                        checkedList.Add(pvmSample);
                    }
                }

                return checkedList;
            }
        }
        #endregion

        /// <summary>
        /// 加载数据
        /// </summary>
        private void UserControl_Loaded(object sender , RoutedEventArgs e)
        {
            this.RefreshProduct();
        }

        public void RefreshProduct()
        {
            TakeSelectProductVM obtainSelectProductVm = this.DataContext as TakeSelectProductVM;
            // The search text is read on the calling thread before the delegate runs, so the query
            // uses the text as it was when the refresh started.
            string searchProductName = obtainSelectProductVm.SearchProductName;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o , Staffer.StafferReport d)
            {
                IStorageTakeService service = ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = service.GetStorageProductSampleBy(this.customId, this.customName, this.customPhone, searchProductName);

                // Only a result with Flag set replaces the list; otherwise the current list stays
                // as it is.
                if (storageProductSampleDtoList.Flag == true)
                {
                    // Changes to the bound collections go through Dispatcher.Invoke so they happen
                    // on the control's dispatcher thread.
                    Dispatcher.Invoke((Action)(() =>
                    {
                        // Rebuilding from new VMs drops every tick made before this refresh; only
                        // the preselected type is ticked again below.
                        obtainSelectProductVm.ProductSampleVmList.Clear();
                        foreach (var item in storageProductSampleDtoList)
                        {
                            TakeSelectProductSampleVM vm = new TakeSelectProductSampleVM();
                            vm.Id = item.Id;
                            vm.ProductName = item.Name;

                            var typeList = item.StorageProductTypeList;

                            if (typeList != null && typeList.Count > 0)
                            {
                                foreach (var itemType in typeList)
                                {
                                    TakeSelectProductTypeVM pvm = new TakeSelectProductTypeVM(obtainSelectProductVm);
                                    pvm.Id = itemType.Id;
                                    pvm.ProductTypeName = itemType.Name;
                                    vm.ProductTypeVMList.Add(pvm);
                                }
                            }

                            obtainSelectProductVm.ProductSampleVmList.Add(vm);
                        }

                        var selectSampleVm = obtainSelectProductVm.ProductSampleVmList.FirstOrDefault(vm0 => vm0.Id == selectProductSampleId);

                        if (selectSampleVm != null)
                        {
                            var selectTypeVm = selectSampleVm.ProductTypeVMList.FirstOrDefault(vm0 => vm0.Id == selectProductTypeId);
                            if (selectTypeVm != null) selectTypeVm.IsChecked = true;
                        }
                    }));
                }

                // The remote result goes to the reporter whether or not Flag was set.
                d.FromBaseDto(storageProductSampleDtoList);
            };

            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshProduct();
        }

        private void BtnItem_Click(object sender , RoutedEventArgs e)
        {
            // Clicking an item only ticks it and never unticks it or any other item, so several
            // types across samples can be ticked at once.
            TakeSelectProductTypeVM pvm = (sender as Button).DataContext as TakeSelectProductTypeVM;
            pvm.IsChecked = true;
        }
    }
}
