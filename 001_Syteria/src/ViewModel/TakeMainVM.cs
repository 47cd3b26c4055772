/*
 * 领料出库：列表页、出库单、查找对话框，以及按客户实际存货选择客户、商品、规格、单位、每件重量和库号的对话框。
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    #region 列表页
    /// <summary>
    /// The four type arguments choose the take-specific item classes that the shared list page uses
    /// for its store, product type, product spec and single-volume filters. This class adds only
    /// the row collection.
    /// </summary>
    internal class TakeMainVM : StorageListVM<TakeSearchStorageStoreVM, TakeSearchProductTypeVM, TakeSearchProductSpecVM, TakeSearchSingleVolumeInfoVM>
    {
        /// <summary>
        /// Get-only, so a refresh clears and refills this same instance; a bound grid follows those
        /// edits.
        /// </summary>
        public ObservableCollection<TakeMainInfoVM> StorageTakeInfoVmList { get; } = new ObservableCollection<TakeMainInfoVM>();
    }

    public class TakeMainInfoVM : StorageOrderInfoVM
    {
        /// <summary>
        /// Kept as text for display, while the ticket keeps its take time as a DateTime.
        /// </summary>
        public string TakeTime { get; set; }
    }
    #endregion

    #region 出库单
    public class TakeMainDetailVM : StorageTicketVM<TakeMainDetailItemVM>
    {
        public TakeMainDetailVM()
        {
            // DateTime.Today has a zero time part, so a new ticket starts at midnight of the
            // current day. The assignment goes through the property, the same as any later edit.
            TakeTime = DateTime.Today;
        }

        public DateTime TakeTime { get { return Get<DateTime>(); } set { Set(value); } }
        /// <summary>
        /// A plain auto-property, so changing it raises no change event.
        /// </summary>
        public long StorageCustomId { get; set; }
        /// <summary>
        /// Returns the base ItemVmList itself, so both names refer to one list and adding through
        /// either changes it.
        /// </summary>
        public ObservableCollection<TakeMainDetailItemVM> StorageTakeDetailItemVmList { get { return ItemVmList; } }
    }

    public class TakeMainDetailItemVM : StorageTicketItemVM
    {
    }
    #endregion

    #region 查找对话框
    public class TakeSearchProductVM : StorageSearchProductVM<TakeSearchProductSampleVM, TakeSearchProductSpecVM>
    {
    }

    public class TakeSearchProductSampleVM : StorageSearchSampleVM<TakeSearchProductTypeVM, TakeSearchProductSpecVM>
    {
        /// <summary>
        /// productVm must not be null, because its ProductSpecVmList is read during construction.
        /// </summary>
        public TakeSearchProductSampleVM(TakeSearchProductVM productVm) : base(productVm.ProductSpecVmList) { }
    }

    public class TakeSearchProductTypeVM : StorageTypeItemVM
    {
        public TakeSearchProductTypeVM(TakeSearchProductSampleVM productSampleVm) { }
    }

    public class TakeSearchProductSpecVM : StorageSpecItemVM
    {
        public TakeSearchProductSpecVM(TakeSearchProductVM productVm) { }
    }

    public class TakeSearchStoreVM : StorageSearchStoreVM<TakeSearchStorageStoreVM>
    {
    }

    public class TakeSearchStorageStoreVM : StorageStoreItemVM
    {
        public TakeSearchStorageStoreVM(TakeSearchStoreVM storeVm) { }
    }

    public class TakeSearchSingleVolumeVM : StorageSearchVolumeVM<TakeSearchSingleVolumeInfoVM>
    {
    }

    public class TakeSearchSingleVolumeInfoVM : StorageVolumeItemVM
    {
        public TakeSearchSingleVolumeInfoVM(TakeSearchSingleVolumeVM singleVolumeVm) { }
    }
    #endregion

    #region 选择对话框
    public class TakeSelectStorageCustomerVM : StorageNotifyVM
    {
        /// <summary>
        /// A plain auto-property, so assigning it from code does not update the view.
        /// </summary>
        public string SearchCustomName { get; set; }
        public ObservableCollection<TakeSelectStorageCustomerInfoVM> StorageCustomerInfoVmList { get; } = new ObservableCollection<TakeSelectStorageCustomerInfoVM>();
    }

    public class TakeSelectStorageCustomerInfoVM : StorageCheckVM
    {
        /// <summary>
        /// These three are plain auto-properties; set them before the item enters
        /// StorageCustomerInfoVmList.
        /// </summary>
        public long CustomId { get; set; }
        public string CustomName { get; set; }
        public string CustomPhone { get; set; }
    }

    /// <summary>
    /// Unlike the search dialog, this one uses TakeSelectProductSpecInfoVM for spec items, the same
    /// class that TakeSelectProductSpecVM lists.
    /// </summary>
    public class TakeSelectProductVM : StorageSearchProductVM<TakeSelectProductSampleVM, TakeSelectProductSpecInfoVM>
    {
    }

    public class TakeSelectProductSampleVM : StorageSampleItemVM<TakeSelectProductTypeVM>
    {
    }

    /// <summary>
    /// 只能选一个类型
    /// </summary>
    public class TakeSelectProductTypeVM : StorageTypeItemVM
    {
        /// <summary>
        /// This constructor assigns no SingleGroup.
        /// </summary>
        public TakeSelectProductTypeVM() { }

        public TakeSelectProductTypeVM(TakeSelectProductVM productVm)
        {
            // The lambda runs again on each call of SingleGroup, so it sees samples and types
            // added later. It spans the type items of every sample in the dialog, not only the
            // sample that holds this item.
            SingleGroup = () => productVm.ProductSampleVmList.SelectMany(s => s.ProductTypeVMList);
        }
    }

    public class TakeSelectProductSpecVM : StorageNotifyVM
    {
        /// <summary>
        /// Like the unit and volume lists below, this list is get-only, so refill it in place
        /// rather than replace it.
        /// </summary>
        public ObservableCollection<TakeSelectProductSpecInfoVM> ProductSpecVmList { get; } = new ObservableCollection<TakeSelectProductSpecInfoVM>();
    }

    public class TakeSelectProductSpecInfoVM : StorageSpecItemVM
    {
    }

    public class TakeSelectProductUnitVM : StorageNotifyVM
    {
        public ObservableCollection<TakeSelectProductUnitInfoVM> ProductUnitVmList { get; } = new ObservableCollection<TakeSelectProductUnitInfoVM>();
    }

    public class TakeSelectProductUnitInfoVM : StorageUnitItemVM
    {
    }

    public class TakeSelectSingleVolumeVM : StorageNotifyVM
    {
        public ObservableCollection<TakeSelectSingleVolumeInfoVM> StorageSingleVolumeVmList { get; } = new ObservableCollection<TakeSelectSingleVolumeInfoVM>();
    }

    public class TakeSelectSingleVolumeInfoVM : StorageVolumeItemVM
    {
        public TakeSelectSingleVolumeInfoVM(TakeSelectSingleVolumeVM singleVolumeVm) { }
    }

    public class TakeSelectStoreVM : StorageSearchStoreVM<TakeSelectStoreInfoVM>
    {
    }

    public class TakeSelectStoreInfoVM : StorageStoreItemVM
    {
    }
    #endregion
}
