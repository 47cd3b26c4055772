/*
 * Holds the state of a raw garlic statistics screen for WPF binding: a date range kept as text,
 * option lists, purchase and sale detail lists, and totals for each side kept as strings. Every
 * setter raises a change notification only when the new value differs, so assigning the same
 * string or the same collection instance does nothing. The four Sync methods each reconcile one
 * kind of entry in the shared SearchTagList against a newly chosen option list. Each adds tags for
 * new ids and removes tags whose ids are gone, and leaves tags of other kinds untouched.
 * SearchTagVM is the tag entry they create and match by its Code.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
   /// <summary>
   /// Bindable statistics state; the Sync methods are the only members that change SearchTagList's
   /// contents, and they use TagType to keep each kind of tag separate.
   /// </summary>
   internal class StatisticsRawGarlicVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Dates are plain text, so nothing here checks the format or that the start comes before
        /// the end.
        /// </summary>
        public string EndDateTime
        {
            get
            {
                return endDateTime;
            }
            set
            {
                if (endDateTime != value)
                {
                    endDateTime = value;
                    OnPropertyChanged("EndDateTime");
                }
            }
        }
        public string StartDateTime
        {
            get
            {
                return startDateTime;
            }
            set
            {
                if (startDateTime != value)
                {
                    startDateTime = value;
                    OnPropertyChanged("StartDateTime");
                }
            }
        }
        /// <summary>
        /// Collection properties compare by reference: only a new instance raises "FarmTypeVMList",
        /// while adding or removing items is reported by the collection's own change events.
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList
        {
            get
            {
                return farmTypeVMList;
            }
            set
            {
                if (farmTypeVMList != value)
                {
                    farmTypeVMList = value;
                    OnPropertyChanged("FarmTypeVMList");
                }
            }
        }
        public ObservableCollection<ShipperVM> ShipperVMList
        {
            get
            {
                return shipperVMList;
            }
            set
            {
                if (shipperVMList != value)
                {
                    shipperVMList = value;
                    OnPropertyChanged("ShipperVMList");
                }
            }
        }
        public ObservableCollection<SingleVolumeVM> SingleVolumeVMList
        {
            get
            {
                return singleVolumeVMList;
            }
            set
            {
                if (singleVolumeVMList != value)
                {
                    singleVolumeVMList = value;
                    OnPropertyChanged("SingleVolumeVMList");
                }
            }
        }
        public ObservableCollection<SearchTagVM> SearchTagList
        {
            get
            {
                return searchTagList;
            }
            set
            {
                if (searchTagList != value)
                {
                    searchTagList = value;
                    OnPropertyChanged("SearchTagList");
                }
            }
        }
        public ObservableCollection<RawGarlicStatisticsPurchaseInfoVM> StatisticsPurchaseInfoList
        {
            get
            {
                return statisticsPurchaseInfoList;
            }
            set
            {
                if (statisticsPurchaseInfoList != value)
                {
                    statisticsPurchaseInfoList = value;
                    OnPropertyChanged("StatisticsPurchaseInfoList");
                }
            }
        }
        public ObservableCollection<RawGarlicStatisticsSaleInfoVM> StatisticsSaleInfoList
        {
            get
            {
                return statisticsSaleInfoList;
            }
            set
            {
                if (statisticsSaleInfoList != value)
                {
                    statisticsSaleInfoList = value;
                    OnPropertyChanged("StatisticsSaleInfoList");
                }
            }
        }
        /// <summary>
        /// Totals are stored as ready-made text, so any number formatting is done by whoever
        /// assigns them; they stay null until first set.
        /// </summary>
        public string SumPurchasePieceNumber
        {
            get
            {
                return sumPurchasePieceNumber;
            }
            set
            {
                if (sumPurchasePieceNumber != value)
                {
                    sumPurchasePieceNumber = value;
                    OnPropertyChanged("SumPurchasePieceNumber");
                }
            }
        }
        public string SumPurchaseRemnant
        {
            get
            {
                return sumPurchaseRemnant;
            }
            set
            {
                if (sumPurchaseRemnant != value)
                {
                    sumPurchaseRemnant = value;
                    OnPropertyChanged("SumPurchaseRemnant");
                }
            }
        }
        public string SumPurchaseTotalBillNumber
        {
            get
            {
                return sumPurchaseTotalBillNumber;
            }
            set
            {
                if (sumPurchaseTotalBillNumber != value)
                {
                    sumPurchaseTotalBillNumber = value;
                    OnPropertyChanged("SumPurchaseTotalBillNumber");
                }
            }
        }
        public string SumPurchaseTotalVolume
        {
            get
            {
                return sumPurchaseTotalVolume;
            }
            set
            {
                if (sumPurchaseTotalVolume != value)
                {
                    sumPurchaseTotalVolume = value;
                    OnPropertyChanged("SumPurchaseTotalVolume");
                }
            }
        }
        public string SumPurchaseTotalMoney
        {
            get
            {
                return sumPurchaseTotalMoney;
            }
            set
            {
                if (sumPurchaseTotalMoney != value)
                {
                    sumPurchaseTotalMoney = value;
                    OnPropertyChanged("SumPurchaseTotalMoney");
                }
            }
        }
        public string SumPurchaseAvgPrice
        {
            get
            {
                return sumPurchaseAvgPrice;
            }
            set
            {
                if (sumPurchaseAvgPrice != value)
                {
                    sumPurchaseAvgPrice = value;
                    OnPropertyChanged("SumPurchaseAvgPrice");
                }
            }
        }
        public string SumPurchaseTotalTunnage
        {
            get
            {
                return sumPurchaseTotalTunnage;
            }
            set
            {
                if (sumPurchaseTotalTunnage != value)
                {
                    sumPurchaseTotalTunnage = value;
                    OnPropertyChanged("SumPurchaseTotalTunnage");
                }
            }
        }
        public string SumSalePieceNumber
        {
            get
            {
                return sumSalePieceNumber;
            }
            set
            {
                if (sumSalePieceNumber != value)
                {
                    sumSalePieceNumber = value;
                    OnPropertyChanged("SumSalePieceNumber");
                }
            }
        }
        public string SumSaleRemnant
        {
            get
            {
                return sumSaleRemnant;
            }
            set
            {
                if (sumSaleRemnant != value)
                {
                    sumSaleRemnant = value;
                    OnPropertyChanged("SumSaleRemnant");
                }
            }
        }
        public string SumSaleTotalBillNumber
        {
            get
            {
                return sumSaleTotalBillNumber;
            }
            set
            {
                if (sumSaleTotalBillNumber != value)
                {
                    sumSaleTotalBillNumber = value;
                    OnPropertyChanged("SumSaleTotalBillNumber");
                }
            }
        }
        public string SumSaleTotalVolume
        {
            get
            {
                return sumSaleTotalVolume;
            }
            set
            {
                if (sumSaleTotalVolume != value)
                {
                    sumSaleTotalVolume = value;
                    OnPropertyChanged("SumSaleTotalVolume");
                }
            }
        }
        public string SumSaleTotalMoney
        {
            get
            {
                return sumSaleTotalMoney;
            }
            set
            {
                if (sumSaleTotalMoney != value)
                {
                    sumSaleTotalMoney = value;
                    OnPropertyChanged("SumSaleTotalMoney");
                }
            }
        }
        public string SumSaleAvgPrice
        {
            get
            {
                return sumSaleAvgPrice;
            }
            set
            {
                if (sumSaleAvgPrice != value)
                {
                    sumSaleAvgPrice = value;
                    OnPropertyChanged("SumSaleAvgPrice");
                }
            }
        }
        public string SumSaleTotalTunnage
        {
            get
            {
                return sumSaleTotalTunnage;
            }
            set
            {
                if (sumSaleTotalTunnage != value)
                {
                    sumSaleTotalTunnage = value;
                    OnPropertyChanged("SumSaleTotalTunnage");
                }
            }
        }

        /// <summary>
        /// Example: if SearchTagList holds farm-type tags "1" and "2" and the list has Ids 2 and 3,
        /// a tag "3" is added, "1" is removed and "2" is kept in its place, while shipper, spec and
        /// volume tags are left alone.
        /// </summary>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            // The snapshot is taken before any change, so the removal loop walks this copy rather
            // than SearchTagList while it is being changed, and tags added below are not checked
            // for removal.
            var existSearchTagVmList = SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).ToList(); ;
            // Null clears every farm-type tag; an empty list ends the same way, because the add
            // loop does nothing and every existing tag then fails the Any test below.
            if (farmTypeVmList == null)
            {
                if (existSearchTagVmList != null && existSearchTagVmList.Count > 0)
                {
                    foreach (var eStv in existSearchTagVmList)
                    {
                        SearchTagList.Remove(eStv);
                    }
                }
                return;
            }
            foreach (var ft in farmTypeVmList)
            {
                // Code holds the id as text and is matched by exact string equality, so the same
                // id always maps to one tag code.
                var currentShipperId = Convert.ToString(ft.Id);
                // The check runs against the snapshot only, so an id that appears twice in the
                // input and has no tag yet adds two tags.
                if (!existSearchTagVmList.Any(st => st.Code == currentShipperId))
                {
                    SearchTagList.Add(new SearchTagVM() {
                        Code = currentShipperId,
                        TagName = ft.Name,
                        TagType = SearchTagType.FarmType
                    });
                }
            }
            // 获取当前状态(重数据库中获取数据)中不存在, 而已经添加到UI状态的数据, 把这些数据删除
            foreach (var stv in existSearchTagVmList)
            {
                // The code is parsed back to a number to compare with Id; Convert.ToInt64 throws
                // FormatException if a farm-type tag's Code is not integer text.
                var shipperId = Convert.ToInt64(stv.Code);
                if (!farmTypeVmList.Any(ftv => ftv.Id == shipperId))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }
        /// <summary>
        /// Same reconciliation as SyncFarmType, keyed on SpecificationId and labelled with
        /// SpecificationName.
        /// </summary>
        public void SyncSpecification(List<SpecificationVM> specificationVMList)
        {
            var existSearchTagVmList = SearchTagList.Where(st => st.TagType == SearchTagType.Spec).ToList();
            // Null removes all spec tags and returns early, so the loops below never see a null
            // list.
            if (specificationVMList == null)
            {
                if (existSearchTagVmList != null && existSearchTagVmList.Count > 0)
                {
                    foreach (var eStv in existSearchTagVmList)
                    {
                        SearchTagList.Remove(eStv);
                    }
                }
                return;
            }
            foreach (var spec in specificationVMList)
            {
                var currentSpecId = Convert.ToString(spec.SpecificationId);
                // A spec already tagged keeps its old TagName even if SpecificationName has
                // changed, because only the code is compared.
                if (!existSearchTagVmList.Any(sstv => sstv.Code == currentSpecId))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = currentSpecId,
                        TagName = spec.SpecificationName,
                        TagType = SearchTagType.Spec
                    });
                }
            }
            // 获取当前状态(重数据库中获取数据)中不存在, 而已经添加到UI状态的数据, 把这些数据删除
            foreach (var stv in existSearchTagVmList)
            {
                // Each spec tag's Code must parse as a whole number or Convert.ToInt64 throws,
                // stopping the removal part-way.
                var specId = Convert.ToInt64(stv.Code);
                if (!specificationVMList.Any(sv => sv.SpecificationId == specId))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }
        /// <summary>
        /// Same reconciliation as SyncFarmType, keyed on the shipper Id and labelled with
        /// ShipperName.
        /// </summary>
        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            var existSearchTagVmList = SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).ToList();
            if (shipperVMList == null)
            {
                if (existSearchTagVmList != null && existSearchTagVmList.Count > 0)
                {
                    foreach (var eStv in existSearchTagVmList)
                    {
                        SearchTagList.Remove(eStv);
                    }
                }
                return;
            }
            foreach (var shipper in shipperVMList)
            {
                var currentShipperId = Convert.ToString(shipper.Id);
                // Only shipper-type tags are searched, so a farm-type tag with the same numeric
                // code does not stop a shipper tag from being added.
                if (!existSearchTagVmList.Any(sstv => sstv.Code == currentShipperId))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = currentShipperId,
                        TagName = shipper.ShipperName,
                        TagType = SearchTagType.Shipper
                    });
                }
            }
            // 获取当前状态(重数据库中获取数据)中不存在, 而已经添加到UI状态的数据, 把这些数据删除
            foreach (var stv in existSearchTagVmList)
            {
                // The text code is converted back to a long so it can be compared with the
                // shipper's Id.
                var shipperId = Convert.ToInt64(stv.Code);
                if (!shipperVMList.Any(sv => sv.Id == shipperId))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }
        /// <summary>
        /// Same reconciliation as the other Sync methods, keyed on the volume Id; the tag label is
        /// VolumeName converted to text.
        /// </summary>
        public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
        {
            var existSearchTagVmList = SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
            if (singleVolumeVmList == null)
            {
                if (existSearchTagVmList != null && existSearchTagVmList.Count > 0)
                {
                    foreach (var eStv in existSearchTagVmList)
                    {
                        SearchTagList.Remove(eStv);
                    }
                }
                return;
            }
            foreach (var singleVolumeVm in singleVolumeVmList)
            {
                var currentShipperId = Convert.ToString(singleVolumeVm.Id);
                if (!existSearchTagVmList.Any(sstv => sstv.Code == currentShipperId))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = currentShipperId,
                        TagName = Convert.ToString(singleVolumeVm.VolumeName),
                        TagType = SearchTagType.SignleVolume
                    });
                }
            }
            // 获取当前状态(重数据库中获取数据)中不存在, 而已经添加到UI状态的数据, 把这些数据删除
            foreach (var stv in existSearchTagVmList)
            {
                // Here the code is parsed as a double before comparing with Id, e.g. code "2"
                // becomes 2.0 and matches Id 2.
                var singleVolumeId = Convert.ToDouble(stv.Code);
                if (!singleVolumeVmList.Any(sv => sv.Id == singleVolumeId))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }

        private string sumPurchaseTotalTunnage;
        private string sumPurchaseAvgPrice;
        private string sumPurchaseTotalMoney;
        private string sumPurchasePieceNumber;
        private string sumPurchaseTotalBillNumber;
        private string sumPurchaseTotalVolume;
        private string sumPurchaseRemnant;
        private string sumSaleTotalTunnage;
        private string sumSaleAvgPrice;
        private string sumSaleTotalMoney;
        private string sumSalePieceNumber;
        private string sumSaleTotalBillNumber;
        private string sumSaleTotalVolume;
        private string sumSaleRemnant;
        /// <summary>
        /// Collections start empty rather than null, so the Sync methods can query SearchTagList at
        /// once; assigning null through a setter would make them throw.
        /// </summary>
        private ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();
        private ObservableCollection<ShipperVM> shipperVMList = new ObservableCollection<ShipperVM>();
        private ObservableCollection<SingleVolumeVM> singleVolumeVMList = new ObservableCollection<SingleVolumeVM>();
        private ObservableCollection<RawGarlicStatisticsPurchaseInfoVM> statisticsPurchaseInfoList = new ObservableCollection<RawGarlicStatisticsPurchaseInfoVM>();
        private ObservableCollection<RawGarlicStatisticsSaleInfoVM> statisticsSaleInfoList = new ObservableCollection<RawGarlicStatisticsSaleInfoVM>();
        private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();
        /// <summary>
        /// Start and end both default to today as "yyyy-MM-dd" text, so the first search covers a
        /// single day.
        /// </summary>
        private string startDateTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string endDateTime = DateTime.Now.ToString("yyyy-MM-dd");
    }


    /// <summary>
    /// One removable filter chip; Code plus TagType identify it, and TagName is only the text
    /// shown.
    /// </summary>
    internal class SearchTagVM : NotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property that raises no notification; the Sync methods set it once, when
        /// they create the tag.
        /// </summary>
        public SearchTagType TagType { get; set; }
        /// <summary>
        /// The option's id as text; the Sync methods parse it back to a number when deciding what
        /// to remove.
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                if (code != value)
                {
                    code = value;
                    OnPropertyChanged("Code");
                }
            }
        }
        public string TagName
        {
            get
            {
                return tagName;
            }
            set
            {
                if (tagName != value)
                {
                    tagName = value;
                    OnPropertyChanged("TagName");
                }
            }
        }
        private string code;
        private string tagName;
    }
}
