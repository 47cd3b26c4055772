/*
 * 出入库统计：列表页和它的查找对话框。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// Fills the four type parameters of StorageListVM with the statistics item types, inheriting
    /// dates, hints, search lists and combined totals, and adds separate Obtain and Take totals.
    /// </summary>
    internal class StatisticsMainVM : StorageListVM<StatisticsSearchStorageStoreVM, StatisticsSearchProductTypeVM, StatisticsSearchProductSpecVM, StatisticsSearchSingleVolumeInfoVM>
    {
        /// <summary>
        /// Each total goes through Get/Set keyed by its property name, so every assignment
        /// notifies, and before the first assignment Get returns 0.
        /// </summary>
        public long ResultSumObtainAmount { get { return Get<long>(); } set { Set(value); } }
        public double ResultSumObtainVolume { get { return Get<double>(); } set { Set(value); } }
        public double ResultSumObtainTunnage { get { return Get<double>(); } set { Set(value); } }
        public long ResultSumTakeAmount { get { return Get<long>(); } set { Set(value); } }
        public double ResultSumTakeVolume { get { return Get<double>(); } set { Set(value); } }
        public double ResultSumTakeTunnage { get { return Get<double>(); } set { Set(value); } }
        public ObservableCollection<StatisticsMainInfoVM> StorageStatisticsInfoVmList { get; } = new ObservableCollection<StatisticsMainInfoVM>();
    }

    /// <summary>
    /// 统计的一行：某库号某规格的入库与出库合计
    /// </summary>
    public class StatisticsMainInfoVM : NotifyPropertyChanged
    {
        public string ObtainTime { get; set; }
        public long StorageId { get; set; }
        public string StorageCode { get; set; }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public long ProductTypeId { get; set; }
        public string ProductTypeName { get; set; }
        public long ProductSpecId { get; set; }
        public string ProductSpecName { get; set; }
        public string ProductUnit { get; set; }
        /// <summary>
        /// These per-row totals are not summed into the ResultSum properties here; those are set
        /// separately.
        /// </summary>
        public long ObtainTotalAmount { get; set; }
        public double ObtainTotalVolume { get; set; }
        public double ObtainTotalTunnage { get; set; }
        public long TakeTotalAmount { get; set; }
        public double TakeTotalVolume { get; set; }
        public double TakeTotalTunnage { get; set; }
    }

    public class StatisticsSearchProductVM : StorageSearchProductVM<StatisticsSearchProductSampleVM, StatisticsSearchProductSpecVM>
    {
    }

    public class StatisticsSearchProductSampleVM : StorageSearchSampleVM<StatisticsSearchProductTypeVM, StatisticsSearchProductSpecVM>
    {
        /// <summary>
        /// Passes the product view model's ProductSpecVmList reference, so every sample built this
        /// way shares that one spec collection.
        /// </summary>
        public StatisticsSearchProductSampleVM(StatisticsSearchProductVM productVm) : base(productVm.ProductSpecVmList) { }
    }

    public class StatisticsSearchProductTypeVM : StorageTypeItemVM
    {
        /// <summary>
        /// The argument is not stored, so the type item holds no reference to its sample; the same
        /// holds for the spec and store items below.
        /// </summary>
        public StatisticsSearchProductTypeVM(StatisticsSearchProductSampleVM productSampleVm) { }
    }

    public class StatisticsSearchProductSpecVM : StorageSpecItemVM
    {
        public StatisticsSearchProductSpecVM(StatisticsSearchProductVM productVm) { }
    }

    public class StatisticsSearchStoreVM : StorageSearchStoreVM<StatisticsSearchStorageStoreVM>
    {
    }

    public class StatisticsSearchStorageStoreVM : StorageStoreItemVM
    {
        public StatisticsSearchStorageStoreVM(StatisticsSearchStoreVM storeVm) { }
    }

    /// <summary>
    /// Has no constructor of its own, so it can be created with new(), unlike the three items
    /// above.
    /// </summary>
    public class StatisticsSearchSingleVolumeInfoVM : StorageVolumeItemVM
    {
    }
}
