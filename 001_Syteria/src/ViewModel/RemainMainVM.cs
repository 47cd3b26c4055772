/*
 * 库存余货：列表页和它的查找对话框。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// The four type arguments tie the base StorageListVM to this file's remain-search item
    /// classes. This class adds only the result list.
    /// </summary>
    internal class RemainMainVM : StorageListVM<RemainSearchStorageStoreVM, RemainSearchProductTypeVM, RemainSearchProductSpecVM, RemainSearchSingleVolumeInfoVM>
    {
        /// <summary>
        /// The list is get-only and created once. Refill it in place so the binding keeps the same
        /// collection.
        /// </summary>
        public ObservableCollection<RemainMainInfoVM> StorageRemainInfoVmList { get; } = new ObservableCollection<RemainMainInfoVM>();
    }

    /// <summary>
    /// 余货的一行：某客户某库号某规格的存货
    /// </summary>
    public class RemainMainInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Each row is made of plain auto-properties. The amount and volume values are nullable, so
        /// a row can leave a value empty instead of showing 0.
        /// </summary>
        public long StorageId { get; set; }
        public string StorageCode { get; set; }
        public string CustomName { get; set; }
        public string CustomPhone { get; set; }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductTypeName { get; set; }
        public long ProductSpecId { get; set; }
        public string ProductSpecName { get; set; }
        public string ProductUnit { get; set; }
        public long? Amount { get; set; }
        public double? SingleVolume { get; set; }
        public double? TotalVolume { get; set; }
        public double? TotalTunnage { get; set; }
    }

    /// <summary>
    /// The search classes below only fix the generic arguments of their Storage* bases for the
    /// remain page.
    /// </summary>
    public class RemainSearchProductVM : StorageSearchProductVM<RemainSearchProductSampleVM, RemainSearchProductSpecVM>
    {
    }

    public class RemainSearchProductSampleVM : StorageSearchSampleVM<RemainSearchProductTypeVM, RemainSearchProductSpecVM>
    {
        /// <summary>
        /// This passes the product search's ProductSpecVmList to the base, so the sample works with
        /// the same spec collection as that product search.
        /// </summary>
        public RemainSearchProductSampleVM(RemainSearchProductVM productVm) : base(productVm.ProductSpecVmList) { }
    }

    public class RemainSearchProductTypeVM : StorageTypeItemVM
    {
        public RemainSearchProductTypeVM(RemainSearchProductSampleVM productSampleVm) { }
    }

    public class RemainSearchProductSpecVM : StorageSpecItemVM
    {
        public RemainSearchProductSpecVM(RemainSearchProductVM productVm) { }
    }

    public class RemainSearchStoreVM : StorageSearchStoreVM<RemainSearchStorageStoreVM>
    {
    }

    public class RemainSearchStorageStoreVM : StorageStoreItemVM
    {
        public RemainSearchStorageStoreVM(RemainSearchStoreVM storeVm) { }
    }

    public class RemainSearchSingleVolumeVM : StorageSearchVolumeVM<RemainSearchSingleVolumeInfoVM>
    {
    }

    public class RemainSearchSingleVolumeInfoVM : StorageVolumeItemVM
    {
        public RemainSearchSingleVolumeInfoVM(RemainSearchSingleVolumeVM singleVolumeVm) { }
    }
}
