/*
 * 收料入库：列表页、入库单、查找与选择对话框，以及商品目录(商品、类型、规格)和库号的新建对话框。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Syteria.ViewModel
{
    #region 列表页
    /// <summary>
    /// Supplies four search item types to StorageListVM and adds the list of received rows. This
    /// class is internal, unlike the public types around it.
    /// </summary>
    internal class ObtainMainVM : StorageListVM<ObtainSearchStorageStoreVM, ObtainSearchProductTypeVM, ObtainSearchProductSpecVM, ObtainSearchSingleVolumeInfoVM>
    {
        /// <summary>
        /// The list is get-only and created once, so results are reloaded into this same
        /// collection.
        /// </summary>
        public ObservableCollection<ObtainMainInfoVM> StorageObtainInfoVmList { get; } = new ObservableCollection<ObtainMainInfoVM>();
    }

    /// <summary>
    /// 入库、出库列表的一行(单据的一条明细)
    /// </summary>
    public class StorageOrderInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Id and ItemId are separate longs. No property notifies, so edits to a row already shown
        /// do not refresh it.
        /// </summary>
        public long Id { get; set; }
        public long ItemId { get; set; }
        public string StorageCode { get; set; }
        public string CustomName { get; set; }
        public string CustomPhone { get; set; }
        public string ProductName { get; set; }
        public string ProductTypeName { get; set; }
        public string ProductSpecName { get; set; }
        public string ProductUnit { get; set; }
        /// <summary>
        /// Amount is a long count, while the volume and tunnage figures are double. No relation
        /// between them is computed here.
        /// </summary>
        public long Amount { get; set; }
        public double SingleVolume { get; set; }
        public double TotalVolume { get; set; }
        public double TotalTunnage { get; set; }
        public string AddTime { get; set; }
    }

    public class ObtainMainInfoVM : StorageOrderInfoVM
    {
        /// <summary>
        /// Adds the receipt time, as text, to the shared row fields.
        /// </summary>
        public string ObtainTime { get; set; }
    }

    public class ObtainResultVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Amount is a long, and Volume and Tunnage are double; none of these properties raises a
        /// notification.
        /// </summary>
        public long Amount { get; set; }
        public double Volume { get; set; }
        public double Tunnage { get; set; }
        public string AddTime { get; set; }
    }
    #endregion

    #region 入库单
    public class ObtainMainDetailVM : StorageTicketVM<ObtainMainDetailItemVM>
    {
        public ObtainMainDetailVM()
        {
            // DateTime.Today is the local date at midnight, so a new ticket defaults to today with
            // no time part.
            ObtainTime = DateTime.Today;
        }

        /// <summary>
        /// The value is kept through the base class's Get&lt;DateTime&gt; and Set, not in a field
        /// here.
        /// </summary>
        public DateTime ObtainTime { get { return Get<DateTime>(); } set { Set(value); } }
        /// <summary>
        /// Exposes the base's ItemVmList under this name. There is no separate list, so both names
        /// show the same items.
        /// </summary>
        public ObservableCollection<ObtainMainDetailItemVM> StorageObtainDetailItemVmList { get { return ItemVmList; } }
        /// <summary>
        /// The store and spec option lists for the ticket are each created once and get-only.
        /// </summary>
        public ObservableCollection<ObtainSelectStoreInfoVM> StorageStoreVmList { get; } = new ObservableCollection<ObtainSelectStoreInfoVM>();
        public ObservableCollection<ObtainSelectProductSpecInfoVM> ProductSpecVmList { get; } = new ObservableCollection<ObtainSelectProductSpecInfoVM>();
    }

    public class ObtainMainDetailItemVM : StorageTicketItemVM
    {
    }
    #endregion

    #region 查找对话框
    public class ObtainSearchProductVM : StorageSearchProductVM<ObtainSearchProductSampleVM, ObtainSearchProductSpecVM>
    {
    }

    public class ObtainSearchProductSampleVM : StorageSearchSampleVM<ObtainSearchProductTypeVM, ObtainSearchProductSpecVM>
    {
        /// <summary>
        /// Hands the parent's spec list to the base. productVm must not be null, because its
        /// ProductSpecVmList is read before the base constructor runs.
        /// </summary>
        public ObtainSearchProductSampleVM(ObtainSearchProductVM productVm) : base(productVm.ProductSpecVmList) { }
    }

    public class ObtainSearchProductTypeVM : StorageTypeItemVM
    {
        public ObtainSearchProductTypeVM(ObtainSearchProductSampleVM productSampleVm) { }
    }

    public class ObtainSearchProductSpecVM : StorageSpecItemVM
    {
        public ObtainSearchProductSpecVM(ObtainSearchProductVM productVm) { }
    }

    public class ObtainSearchStoreVM : StorageSearchStoreVM<ObtainSearchStorageStoreVM>
    {
    }

    public class ObtainSearchStorageStoreVM : StorageStoreItemVM
    {
        public ObtainSearchStorageStoreVM(ObtainSearchStoreVM storeVm) { }
    }

    public class ObtainSearchSingleVolumeVM : StorageSearchVolumeVM<ObtainSearchSingleVolumeInfoVM>
    {
    }

    public class ObtainSearchSingleVolumeInfoVM : StorageVolumeItemVM
    {
        public ObtainSearchSingleVolumeInfoVM() { }
        public ObtainSearchSingleVolumeInfoVM(ObtainSearchSingleVolumeVM singleVolumeVm) { }
    }
    #endregion

    #region 选择对话框
    public class ObtainSelectProductVM : StorageSearchProductVM<ObtainSelectProductSampleVM, ObtainSelectProductSpecInfoVM>
    {
    }

    public class ObtainSelectProductSampleVM : StorageSampleItemVM<ObtainSelectProductTypeVM>
    {
    }

    /// <summary>
    /// 只能选一个类型
    /// </summary>
    public class ObtainSelectProductTypeVM : StorageTypeItemVM
    {
        /// <summary>
        /// Leaves SingleGroup unassigned, unlike the constructor below.
        /// </summary>
        public ObtainSelectProductTypeVM() { }

        public ObtainSelectProductTypeVM(ObtainSelectProductVM productVm)
        {
            // The lambda reads ProductSampleVmList each time it is called, so types of samples
            // added later are included. It keeps a reference to productVm.
            SingleGroup = () => productVm.ProductSampleVmList.SelectMany(s => s.ProductTypeVMList);
        }
    }

    public class ObtainSelectProductSpecVM : StorageNotifyVM
    {
        /// <summary>
        /// This is a plain auto-property, so changing the search text raises no notification.
        /// </summary>
        public string SearchProductSpecName { get; set; }
        public ObservableCollection<ObtainSelectProductSpecInfoVM> ProductSpecVmList { get; } = new ObservableCollection<ObtainSelectProductSpecInfoVM>();
    }

    public class ObtainSelectProductSpecInfoVM : StorageSpecItemVM
    {
    }

    public class ObtainSelectProductUnitVM : StorageNotifyVM
    {
        public ObservableCollection<ObtainSelectProductUnitInfoVM> ProductUnitVmList { get; } = new ObservableCollection<ObtainSelectProductUnitInfoVM>();
    }

    public class ObtainSelectProductUnitInfoVM : StorageUnitItemVM
    {
    }

    public class ObtainSelectStoreVM : StorageSearchStoreVM<ObtainSelectStoreInfoVM>
    {
    }

    public class ObtainSelectStoreInfoVM : StorageStoreItemVM
    {
    }
    #endregion

    #region 商品目录与库号
    public class ObtainProductDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// There are three catalog lists, for products, types and specs, each created once and
        /// get-only.
        /// </summary>
        public ObservableCollection<StorageProductVM> StorageProductVMList { get; } = new ObservableCollection<StorageProductVM>();
        public ObservableCollection<StorageProductTypeVM> StorageProductTypeVMList { get; } = new ObservableCollection<StorageProductTypeVM>();
        public ObservableCollection<StorageProductSpecVM> StorageProductSpecVMList { get; } = new ObservableCollection<StorageProductSpecVM>();
    }

    public class StorageProductVM : NotifyPropertyChanged
    {
        /// <summary>
        /// A plain id and name, with no notification.
        /// </summary>
        public long Id { get; set; }
        public string ProductName { get; set; }
    }

    public class StorageProductTypeVM : StorageTypeItemVM
    {
    }

    public class StorageProductSpecVM : StorageSpecItemVM
    {
    }

    /// <summary>
    /// 新建对话框的表单：名称必填
    /// </summary>
    public abstract class StorageCreateVM : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Holds the name of the one property to check and the label placed before 不能为空！ in the
        /// message.
        /// </summary>
        private readonly string requiredName, hintText;

        protected StorageCreateVM(string requiredName, string hintText)
        {
            this.requiredName = requiredName;
            this.hintText = hintText;
        }

        public string Description { get; set; }

        /// <summary>
        /// No object-level error is ever reported; only per-column errors are.
        /// </summary>
        public string Error { get { return null; } }

        public string this[string columnName]
        {
            // The check runs only for requiredName, because && stops before the reflection step
            // for other columns. requiredName must name a public string property of the runtime
            // type, or GetProperty yields null or the cast fails. Example: ProductName = "  "
            // gives "商品名称不能为空！"; null and whitespace fail alike.
            get { return columnName == requiredName && string.IsNullOrWhiteSpace((string)GetType().GetProperty(columnName).GetValue(this)) ? hintText + "不能为空！" : null; }
        }
    }

    public class ObtainProductCreateVM : StorageCreateVM
    {
        /// <summary>
        /// Passes "ProductName", the property below, with its label. The string must stay equal to
        /// the property name.
        /// </summary>
        public ObtainProductCreateVM() : base("ProductName", "商品名称") { }
        public string ProductName { get; set; }
    }

    public class StorageProductTypeCreateVM : StorageCreateVM
    {
        public StorageProductTypeCreateVM() : base("ProductTypeName", "类型名称") { }
        public string ProductTypeName { get; set; }
    }

    public class ObtainProductSpecCreateVM : StorageCreateVM
    {
        public ObtainProductSpecCreateVM() : base("ProductSpecName", "规格名称") { }
        public string ProductSpecName { get; set; }
    }

    public class ObtainStoreCreateVM : StorageCreateVM
    {
        /// <summary>
        /// Only StoreCode is checked; StoreLocation and Description may be empty.
        /// </summary>
        public ObtainStoreCreateVM() : base("StoreCode", "库号") { }
        public string StoreCode { get; set; }
        public string StoreLocation { get; set; }
    }
    #endregion
}
