/*
 * Lists the storage specifications that match a given customer, product sample, product type,
 * warehouse, unit and single volume, and lets the user pick one of them. The constructor stores
 * these filters and the spec id to preselect. On Loaded and on each search, RefreshProductSpec
 * queries IStorageTakeService, rebuilds ProductSpecVmList on the dispatcher and re-ticks the
 * preselected spec. The click handlers untick every other spec to keep to one choice, and the
 * owner reads CheckedProductSpecList after OkClick. DataContext must already be a
 * TakeSelectProductSpecVM when the control loads.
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
    using Syteria.Biz.Dto;
    using Syteria.Biz.Service;
    using Syteria.Framework.Factory;
    using Syteria.Biz.Dto.Remote;
    using System.Linq;

    /// <summary>
    /// TakeSelectProductSpecDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TakeSelectProductSpecDialog : UserControl
    {
        /// <summary>
        /// 产品类型的规格id
        /// </summary>
        private long productSpecId;

        /// <summary>
        /// 产品样本的id
        /// </summary>
        private long productSampleId;

        /// <summary>
        /// 仓库id
        /// </summary>
        private long storageId;

        /// <summary>
        /// The customer fields, together with the ids, unit and volume, are passed unchanged to
        /// GetStorageProductSpecBy on every refresh.
        /// </summary>
        private long customId;

        private string customName;
        private string customPhone;



        /// <summary>
        /// 产品类型的id
        /// </summary>
        private long productTypeId;

        /// <summary>
        /// 单体量
        /// </summary>
        private double singleVolume;

        /// <summary>
        /// 产品单位
        /// </summary>
        private string productUnit;

        /// <summary>
        /// 点击确定按钮时触发
        /// </summary>
        public event Action<TakeSelectProductSpecDialog> OkClick;

        /// <summary>
        /// 点击取消按钮时触发
        /// </summary>
        public event Action<TakeSelectProductSpecDialog> CancelClick;

        /// <summary>
        /// Initializes a new instance of the <see cref="TakeSelectProductSpecDialog"/> class.
        /// </summary>
        public TakeSelectProductSpecDialog(long productSpecId, long customId, string customName,string customPhone, long productSampleId, long productTypeId, long storageId, string productUnit, double singleVolume)
        {
            // productSpecId is not sent to the query; it only decides which loaded spec gets
            // ticked after each refresh.
            this.productSpecId = productSpecId;
            this.productSampleId = productSampleId;
            this.productTypeId = productTypeId;
            this.storageId = storageId;
            this.singleVolume = singleVolume;
            this.productUnit = productUnit;

            this.customName = customName;
            this.customId = customId;
            this.customPhone = customPhone;
            this.InitializeComponent();
        }

        #region 界面元素事件
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed first and then OkClick is raised, so handlers read the
            // selection from the view model that is still set as DataContext.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (this.OkClick != null)
            {
                OkClick.Invoke(this);
            }
        }


        /// <summary>
        /// Returns the live ticked spec VMs, not copies, so changes to them affect the dialog's
        /// list. The handlers in this class leave at most one spec ticked, and an empty list means
        /// none was chosen.
        /// </summary>
        public List<TakeSelectProductSpecInfoVM> CheckedProductSpecList
        {
            get
            {
                TakeSelectProductSpecVM vm = DataContext as TakeSelectProductSpecVM;
                return vm.ProductSpecVmList.Where(vm0 => vm0.IsChecked == true).ToList();
            }
        }
        #endregion

        /// <summary>
        /// 加载数据
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.RefreshProductSpec();
        }


        public void RefreshProductSpec()
        {
            TakeSelectProductSpecVM takeSelectProductSpecVm = this.DataContext as TakeSelectProductSpecVM;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IStorageProductSampleService serviceStorageSample = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                IStorageTakeService service = ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<StorageProductSpecDto> storageProductSpecDtoList = service.GetStorageProductSpecBy(this.customId, this.customName, this.customPhone, this.productSampleId, this.productTypeId, this.storageId, this.productUnit, this.singleVolume);

                // On a result without Flag, the list is left unchanged; the result is still passed
                // to the reporter below.
                if (storageProductSpecDtoList.Flag == true)
                {
                    // Collection changes go through Dispatcher.Invoke so they run on the control's
                    // dispatcher thread.
                    Dispatcher.Invoke((Action)(() =>
                    {
                        // Clearing happens before the count check, so an empty result leaves an
                        // empty list and any earlier tick is lost; only the spec with
                        // productSpecId is ticked again.
                        takeSelectProductSpecVm.ProductSpecVmList.Clear();
                        if (storageProductSpecDtoList != null && storageProductSpecDtoList.Count > 0)
                        {
                            foreach (var item in storageProductSpecDtoList)
                            {
                                TakeSelectProductSpecInfoVM vm = new TakeSelectProductSpecInfoVM();
                                vm.Id = item.Id;
                                vm.ProductSpecName = item.Name;
                                takeSelectProductSpecVm.ProductSpecVmList.Add(vm);
                            }

                            // If no loaded spec has productSpecId, nothing is ticked.
                            var specVm = takeSelectProductSpecVm.ProductSpecVmList.FirstOrDefault(vm0 => vm0.Id == this.productSpecId);

                            if (specVm != null)
                            {
                                specVm.IsChecked = true;
                            }
                        }
                    }));
                }

                // The result is reported whether or not Flag was set.
                d.FromBaseDto(storageProductSpecDtoList);
            };

            staffer.Start();
        }


        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshProductSpec();
        }

        /// <summary>
        /// 实行单选
        /// </summary>
        private void CbProductSpec_Click(object sender, RoutedEventArgs e)
        {
            // A WPF checkbox has already toggled its own state when Click fires, so the loop only
            // unticks every spec with a different Id; unticking the current box therefore leaves
            // no spec ticked.
            TakeSelectProductSpecVM takeSelectProductSpecVm = this.DataContext as TakeSelectProductSpecVM;
            TakeSelectProductSpecInfoVM currentSpecVm = (sender as CheckBox).DataContext as TakeSelectProductSpecInfoVM;

            foreach (var item in takeSelectProductSpecVm.ProductSpecVmList)
            {
                // Items are matched by Id, so two specs sharing an Id would both stay ticked.
                if (currentSpecVm.Id != item.Id)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 实行单选
        /// </summary>
        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectProductSpecVM takeSelectProductSpecVm = this.DataContext as TakeSelectProductSpecVM;
            // Unlike the checkbox handler, clicking the item always leaves the clicked spec
            // ticked. For example, clicking spec 5 while spec 3 is ticked ticks 5 and unticks 3.
            TakeSelectProductSpecInfoVM currentSpecVm = (sender as Button).DataContext as TakeSelectProductSpecInfoVM;
            currentSpecVm.IsChecked = true;

            foreach (var item in takeSelectProductSpecVm.ProductSpecVmList)
            {
                if (currentSpecVm.Id != item.Id)
                {
                    item.IsChecked = false;
                }
            }
        }
    }
}
