/*
 * 仓储(入库、出库、余货、统计)各画面共用的视图模型基类：可勾选的列表项、查找对话框、列表页和单据。
 * 各画面的视图模型只是这些基类的具体化，名字沿用各画面的代码。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 按属性名保存值并通知绑定
    /// </summary>
    public abstract class StorageNotifyVM : NotifyPropertyChanged
    {
        /// <summary>
        /// One entry per property name; a property that was never set has no entry.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// CallerMemberName fills name with the calling property's name, so Get&lt;long&gt;()
        /// inside ResultSumCount reads key "ResultSumCount". A missing key or stored null gives
        /// default(T): 0 for long, null for long? or string. The cast unboxes, so the stored value
        /// must be exactly T: a value stored as int and read as long throws InvalidCastException.
        /// </summary>
        protected T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            return values.TryGetValue(name, out value) && value != null ? (T)value : default(T);
        }

        /// <summary>
        /// Stores and notifies on every call, with no equality check, so assigning the same value
        /// again still calls OnPropertyChanged; renaming a property changes its key.
        /// </summary>
        protected void Set(object value, [CallerMemberName] string name = null)
        {
            values[name] = value;
            OnPropertyChanged(name);
        }
    }

    #region 列表项
    /// <summary>
    /// 可勾选的项；给了单选的一组时，勾选一项就取消组里其它项
    /// </summary>
    public class StorageCheckVM : StorageNotifyVM
    {
        /// <summary>
        /// A delegate, not a list, so each check asks for the group's current members; it is
        /// protected, so only derived classes can set it.
        /// </summary>
        protected Func<IEnumerable<StorageCheckVM>> SingleGroup { get; set; }

        public bool IsChecked
        {
            get { return Get<bool>(); }
            set
            {
                // Stores the value first, then clears the others. Example: A, B, C share a group
                // and B is checked; checking A sets A true, then B and C false. Each
                // other.IsChecked = false goes through this setter with false, so it does not
                // recurse; unchecking never touches the others, so every item can end up
                // unchecked.
                Set(value);
                if (value && SingleGroup != null)
                {
                    foreach (var other in SingleGroup().Where(s => s != this)) other.IsChecked = false;
                }
            }
        }
    }

    /// <summary>
    /// 库号(仓库)
    /// </summary>
    public class StorageStoreItemVM : StorageCheckVM
    {
        public long Id { get; set; }
        public string StoreName { get; set; }
        public string StoreLocation { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// 商品类型
    /// </summary>
    public class StorageTypeItemVM : StorageCheckVM
    {
        public long Id { get; set; }
        public string ProductTypeName { get; set; }
    }

    /// <summary>
    /// 商品规格
    /// </summary>
    public class StorageSpecItemVM : StorageCheckVM
    {
        public long Id { get; set; }
        public string ProductSpecName { get; set; }
    }

    /// <summary>
    /// 每件重量，Id即重量
    /// </summary>
    public class StorageVolumeItemVM : StorageCheckVM
    {
        public double Id { get; set; }
        public string SingleName { get; set; }
    }

    /// <summary>
    /// 单位
    /// </summary>
    public class StorageUnitItemVM : StorageCheckVM
    {
        /// <summary>
        /// Unlike the other items, a unit has no Id and carries only its name.
        /// </summary>
        public string ProductUnitName { get; set; }
    }

    /// <summary>
    /// 商品及其类型
    /// </summary>
    public class StorageSampleItemVM<TType> : StorageCheckVM
    {
        public long Id { get; set; }
        public string ProductName { get; set; }
        public ObservableCollection<TType> ProductTypeVMList { get; } = new ObservableCollection<TType>();
    }
    #endregion

    #region 查找对话框
    /// <summary>
    /// 查找商品对话框里的商品：规格都放在对话框的规格列表里
    /// </summary>
    public class StorageSearchSampleVM<TType, TSpec> : StorageSampleItemVM<TType> where TType : StorageCheckVM
    {
        public StorageSearchSampleVM(ObservableCollection<TSpec> productSpecVMList)
        {
            ProductSpecVMList = productSpecVMList;
        }

        /// <summary>
        /// Set once in the constructor and get-only, so the sample always refers to the collection
        /// it was given, which the caller may share across samples.
        /// </summary>
        public ObservableCollection<TSpec> ProductSpecVMList { get; }

        /// <summary>
        /// Checks the sample first, then each of its types; the specs in ProductSpecVMList are left
        /// as they are, and UnCheckedAll mirrors this with false.
        /// </summary>
        public void CheckedAll()
        {
            IsChecked = true;
            foreach (var typeVm in ProductTypeVMList) typeVm.IsChecked = true;
        }

        public void UnCheckedAll()
        {
            IsChecked = false;
            foreach (var typeVm in ProductTypeVMList) typeVm.IsChecked = false;
        }
    }

    public class StorageSearchProductVM<TSample, TSpec> : StorageNotifyVM
    {
        /// <summary>
        /// IsProductAll and IsProductSpecAll notify through Set; SearchProductName is a plain
        /// auto-property and raises nothing when it changes.
        /// </summary>
        public bool IsProductAll { get { return Get<bool>(); } set { Set(value); } }
        public bool IsProductSpecAll { get { return Get<bool>(); } set { Set(value); } }
        public string SearchProductName { get; set; }
        public ObservableCollection<TSample> ProductSampleVmList { get; } = new ObservableCollection<TSample>();
        public ObservableCollection<TSpec> ProductSpecVmList { get; } = new ObservableCollection<TSpec>();
    }

    public class StorageSearchStoreVM<TStore> : StorageNotifyVM
    {
        public bool IsStoreAll { get { return Get<bool>(); } set { Set(value); } }
        /// <summary>
        /// SearchKeyword, like SearchSingleVolume below, is a plain auto-property without
        /// notification.
        /// </summary>
        public string SearchKeyword { get; set; }
        public ObservableCollection<TStore> StorageStoreVmList { get; } = new ObservableCollection<TStore>();
    }

    public class StorageSearchVolumeVM<TVolume> : StorageNotifyVM
    {
        public bool IsSingleVolumeAll { get { return Get<bool>(); } set { Set(value); } }
        public string SearchSingleVolume { get; set; }
        public ObservableCollection<TVolume> StorageSingleVolumeVmList { get; } = new ObservableCollection<TVolume>();
    }
    #endregion

    #region 列表页
    /// <summary>
    /// 入库、出库、余货、统计列表页的查询条件与合计
    /// </summary>
    internal class StorageListVM<TStore, TType, TSpec, TVolume> : StorageNotifyVM
    {
        public string StartDateTime { get { return Get<string>(); } set { Set(value); } }
        public string EndDateTime { get { return Get<string>(); } set { Set(value); } }
        public string CustomName { get { return Get<string>(); } set { Set(value); } }
        public string CustomPhone { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// PageIndex is the only plain auto-property here, so changing it raises no notification;
        /// the other scalar properties go through Get/Set.
        /// </summary>
        public int PageIndex { get; set; }
        public string StorageHintText { get { return Get<string>(); } set { Set(value); } }
        public string ProductHintText { get { return Get<string>(); } set { Set(value); } }
        public string SingleVolumeHintText { get { return Get<string>(); } set { Set(value); } }
        public long ResultSumCount { get { return Get<long>(); } set { Set(value); } }
        public long ResultSumAmount { get { return Get<long>(); } set { Set(value); } }
        public double ResultSumVolume { get { return Get<double>(); } set { Set(value); } }
        public double ResultSumTunnage { get { return Get<double>(); } set { Set(value); } }
        public ObservableCollection<SearchTagVM> SearchTagList { get; } = new ObservableCollection<SearchTagVM>();
        public ObservableCollection<TStore> SearchStorageStoreVmList { get; } = new ObservableCollection<TStore>();
        public ObservableCollection<TType> SearchProductTypeVmList { get; } = new ObservableCollection<TType>();
        public ObservableCollection<TSpec> SearchProductSpecVmList { get; } = new ObservableCollection<TSpec>();
        /// <summary>
        /// This list uses TVolume, while the drop-down list declared next always holds
        /// ObtainSearchSingleVolumeInfoVM, whatever TVolume is.
        /// </summary>
        public ObservableCollection<TVolume> SearchStorageSingleVolumeVmList { get; } = new ObservableCollection<TVolume>();
        /// <summary>
        /// 每件重量下拉框的选项
        /// </summary>
        public ObservableCollection<ObtainSearchSingleVolumeInfoVM> StorageSingleVolumeVmList { get; } = new ObservableCollection<ObtainSearchSingleVolumeInfoVM>();
    }
    #endregion

    #region 单据
    /// <summary>
    /// 入库单、出库单的一行；总重量 = 数量 × 每件重量，总吨数 = 总重量 / 2000(斤)
    /// </summary>
    public class StorageTicketItemVM : StorageNotifyVM
    {
        public long Id { get; set; }
        public long StorageId { get { return Get<long>(); } set { Set(value); } }
        public string StorageCode { get { return Get<string>(); } set { Set(value); } }
        public long ProductSpecId { get { return Get<long>(); } set { Set(value); } }
        public string ProductSpecName { get { return Get<string>(); } set { Set(value); } }
        public string ProductUnit { get { return Get<string>(); } set { Set(value); } }
        /// <summary>
        /// Setting Amount or UnitVolume stores it and then recomputes TotalVolume. Example: Amount
        /// 10 and UnitVolume 50 give TotalVolume 500 and TotalTunnage 0.25; if either is null, the
        /// lifted multiplication gives null, and so does TotalTunnage.
        /// </summary>
        public long? Amount { get { return Get<long?>(); } set { Set(value); Compute(); } }
        public double? UnitVolume { get { return Get<double?>(); } set { Set(value); Compute(); } }
        /// <summary>
        /// TotalTunnage has no setter of its own, so this setter raises its change too. A
        /// TotalVolume set directly is overwritten the next time Amount or UnitVolume changes.
        /// </summary>
        public double? TotalVolume { get { return Get<double?>(); } set { Set(value); OnPropertyChanged("TotalTunnage"); } }
        public double? TotalTunnage { get { return TotalVolume / 2000d; } }

        private void Compute()
        {
            TotalVolume = Amount * UnitVolume;
        }
    }

    /// <summary>
    /// 入库单、出库单：固定行数的明细和一行合计
    /// </summary>
    public class StorageTicketVM<TItem> : StorageNotifyVM where TItem : StorageTicketItemVM, new()
    {
        /// <summary>
        /// Every ticket has exactly this many detail rows, created in the constructor, each with
        /// ProductUnit 件.
        /// </summary>
        private const int ITEM_COUNT = 8;

        public StorageTicketVM()
        {
            for (int i = 0; i < ITEM_COUNT; i++) ItemVmList.Add(new TItem { ProductUnit = "件" });
        }

        protected ObservableCollection<TItem> ItemVmList { get; } = new ObservableCollection<TItem>();
        public long Id { get; set; }
        public string OrderNumber { get; set; }
        public string CompanyName { get { return Get<string>(); } set { Set(value); } }
        public string StorageCustomName { get { return Get<string>(); } set { Set(value); } }
        public string StorageCustomPhone { get { return Get<string>(); } set { Set(value); } }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public long ProductTypeId { get; set; }
        public string ProductTypeName { get; set; }
        public string CheckProductName { get { return Get<string>(); } set { Set(value); } }
        public string Description { get { return Get<string>(); } set { Set(value); } }

        /// <summary>
        /// Builds a new list with a new total row on every read; nothing caches it or raises a
        /// change for it, so the view sees new totals only when it reads the property again.
        /// </summary>
        public List<TItem> SumItemVmList
        {
            get
            {
                // Sum over long? skips nulls and gives 0 when every Amount is null: amounts 3,
                // null, 5 give 8. Setting Amount runs Compute with UnitVolume still null, which
                // sets TotalVolume to null.
                var sum = new TItem { StorageCode = "合计", Amount = ItemVmList.Sum(s => s.Amount) };
                // TotalVolume must be set after Amount: set first, it would be wiped by the
                // Compute that Amount triggers.
                sum.TotalVolume = ItemVmList.Sum(s => s.TotalVolume);
                return new List<TItem> { sum };
            }
        }
    }
    #endregion
}
