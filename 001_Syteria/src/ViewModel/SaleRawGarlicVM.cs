/*
 * Holds the filter inputs, summary totals, one page of result rows and the search tags for a raw
 * garlic sales screen, and raises a change notice whenever a bound value really changes. Each of
 * the four Sync methods takes the current selection for one filter kind. It edits SearchTagList in
 * place so that it holds one tag per selected item of that kind, and it leaves tags of other kinds
 * untouched. The Sync methods read only their argument, never the option collections held here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// Every property follows one pattern: the setter compares the new value with the stored one,
    /// and only when they differ does it store the value and call OnPropertyChanged with the
    /// property's own name. Assigning the same value again therefore raises nothing. The names
    /// passed must match the property names exactly, spelling included (ResultSumVomue,
    /// ResultSumMomey), or bound views will not refresh.
    /// </summary>
    class SaleRawGarlicVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Totals for the current search start at zero. Because NaN compares unequal to itself,
        /// assigning NaN to any of these raises a notice every time.
        /// </summary>
        private double resultSumVomue;
        private double resultSumMomey;
        private double resultSumTunnage;
        private double resultAvgPrice;
        /// <summary>
        /// Record count, kept as an int unlike the other totals.
        /// </summary>
        private int resultSumCount;

        /// <summary>
        /// Buyer filter text is null until set and is stored exactly as given, with no trimming.
        /// </summary>
        private string buyerName;
        /// <summary>
        /// Date bounds are plain strings; no format, and no order between start and end, is checked
        /// here.
        /// </summary>
        private string startDateTime;


        private string endDateTime;

        /// <summary>
        /// Starts at 1, so the first page is numbered 1; the setter accepts any int, including zero
        /// or negatives.
        /// </summary>
        private int pageIndex = 1;

        public int PageIndex
        {
            get { return pageIndex; }
            set
            {
                if (pageIndex != value)
                {
                    pageIndex = value;
                    OnPropertyChanged("PageIndex");
                }
            }
        }

        public string BuyerName
        {
            get { return buyerName; }
            set
            {
                if (buyerName != value)
                {
                    buyerName = value;
                    OnPropertyChanged("BuyerName");
                }
            }
        }

        public string EndDateTime
        {
            get { return endDateTime; }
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
            get { return startDateTime; }
            set
            {
                if (startDateTime != value)
                {
                    startDateTime = value;
                    OnPropertyChanged("StartDateTime");
                }
            }
        }

        public double ResultSumVomue
        {
            get { return resultSumVomue; }
            set
            {
                if (resultSumVomue != value)
                {
                    resultSumVomue = value;
                    OnPropertyChanged("ResultSumVomue");
                }
            }
        }

        public double ResultSumMomey
        {
            get { return resultSumMomey; }
            set
            {
                if (resultSumMomey != value)
                {
                    resultSumMomey = value;
                    OnPropertyChanged("ResultSumMomey");
                }
            }
        }

        public double ResultSumTunnage
        {
            get { return resultSumTunnage; }
            set
            {
                if (resultSumTunnage != value)
                {
                    resultSumTunnage = value;
                    OnPropertyChanged("ResultSumTunnage");
                }
            }
        }

        public int ResultSumCount
        {
            get { return resultSumCount; }
            set
            {
                if (resultSumCount != value)
                {
                    resultSumCount = value;
                    OnPropertyChanged("ResultSumCount");
                }
            }
        }

        /// <summary>
        /// Set only from outside; nothing in this class derives it from the money and volume
        /// totals.
        /// </summary>
        public double ResultAvgPrice
        {
            get { return resultAvgPrice; }
            set
            {
                if (resultAvgPrice != value)
                {
                    resultAvgPrice = value;
                    OnPropertyChanged("ResultAvgPrice");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so bindings and Add calls work at once.
        /// Adding or removing rows raises the collection's own events; only replacing the whole
        /// instance goes through the setter's notice.
        /// </summary>
        private ObservableCollection<SaleRawGarlicInfoVM> saleRawGarlicInfoList = new ObservableCollection<SaleRawGarlicInfoVM>();

        /// <summary>
        /// X 天内采购入库的大蒜信息
        /// </summary>
        public ObservableCollection<SaleRawGarlicInfoVM> SaleRawGarlicInfoList
        {
            get { return saleRawGarlicInfoList; }
            set
            {
                if (saleRawGarlicInfoList != value)
                {
                    saleRawGarlicInfoList = value;
                    OnPropertyChanged("SaleRawGarlicInfoList");
                }
            }
        }

        /// <summary>
        /// Shared by all four Sync methods. Each method only adds or removes tags of its own
        /// SearchTagType and never edits an existing tag.
        /// </summary>
        private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();

        /// <summary>
        /// 检索标签
        /// </summary>
        public ObservableCollection<SearchTagVM> SearchTagList
        {
            get { return searchTagList; }
            set
            {
                if (searchTagList != value)
                {
                    searchTagList = value;
                    OnPropertyChanged("SearchTagList");
                }
            }
        }

        /// <summary>
        /// Option lists for the filters. The Sync methods compare SearchTagList with the list
        /// passed in, not with these.
        /// </summary>
        private ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();

        /// <summary>
        /// 大蒜产地
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList
        {
            get { return farmTypeVMList; }
            set
            {
                if (farmTypeVMList != value)
                {
                    farmTypeVMList = value;
                    OnPropertyChanged("FarmTypeVMList");
                }
            }
        }

        private ObservableCollection<SpecificationVM> specificationVMList = new ObservableCollection<SpecificationVM>();

        public ObservableCollection<SpecificationVM> SpecificationVMList
        {
            get { return specificationVMList; }
            set
            {
                if (specificationVMList != value)
                {
                    specificationVMList = value;
                    OnPropertyChanged("SpecificationVMList");
                }
            }
        }

        private ObservableCollection<ShipperVM> shipperVMList = new ObservableCollection<ShipperVM>();

        public ObservableCollection<ShipperVM> ShipperVMList
        {
            get { return shipperVMList; }
            set
            {
                if (shipperVMList != value)
                {
                    shipperVMList = value;
                    OnPropertyChanged("ShipperVMList");
                }
            }
        }

        private ObservableCollection<SingleVolumeVM> singleVolumeVMList = new ObservableCollection<SingleVolumeVM>();

        public ObservableCollection<SingleVolumeVM> SingleVolumeVMList
        {
            get { return singleVolumeVMList; }
            set
            {
                if (singleVolumeVMList != value)
                {
                    singleVolumeVMList = value;
                    OnPropertyChanged("SingleVolumeVMList");
                }
            }
        }

        /// <summary>
        /// 大蒜产地
        /// </summary>
        /// <param name="farmTypeVmList"></param>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            // The snapshot of this kind's tags is taken before any change. Removals below then do
            // not disturb an enumeration of SearchTagList, and tags added during this call are
            // never tested for removal.
            List<SearchTagVM> searchTagVmList = SearchTagList
                .Where(st => st.TagType == SearchTagType.FarmType)
                .ToList();

            // A null selection clears every tag of this kind. An empty list ends the same way,
            // because the removal loop then finds no match for any tag.
            if (farmTypeVmList == null)
            {
                if (searchTagVmList != null && searchTagVmList.Count > 0)
                {
                    foreach (var searchTagVm in searchTagVmList)
                    {
                        // Removal is by reference, so each snapshot entry takes out that exact tag
                        // object.
                        SearchTagList.Remove(searchTagVm);
                    }
                }
                return;
            }

            foreach (var farmTypeVm in farmTypeVmList)
            {
                // Tags key on the id as text, so an Id of 42 becomes code "42". The check runs
                // against the snapshot, which Add does not update, so an id listed twice in the
                // input yields two tags.
                string code = System.Convert.ToString(farmTypeVm.Id);
                if (!searchTagVmList.Any(st => st.Code == code))
                {
                    // New tags are appended after the existing ones, in the input's order.
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = farmTypeVm.Name, TagType = SearchTagType.FarmType });
                }
            }

            foreach (var searchTagVm in searchTagVmList)
            {
                // The code is parsed back to a number and compared with the ids, so "42" matches
                // Id 42. A non-numeric code makes Convert.ToInt64 throw a FormatException, and a
                // null code becomes 0.
                long id = System.Convert.ToInt64(searchTagVm.Code);
                if (!farmTypeVmList.Any(ftv => ftv.Id == id))
                {
                    SearchTagList.Remove(searchTagVm);
                }
            }
        }

        /// <summary>
        /// 大蒜规格
        /// </summary>
        /// <param name="specificationVMList"></param>
        public void SyncSpecification(List<SpecificationVM> specificationVMList)
        {
            // Same steps as SyncFarmType, keyed on SpecificationId and named by SpecificationName.
            // The parameter hides the specificationVMList field, so only the argument is read and
            // the field is left as it was.
            List<SearchTagVM> searchTagVmList = SearchTagList
                   .Where(st => st.TagType == SearchTagType.Spec)
                   .ToList();

            if (specificationVMList == null)
            {
                if (searchTagVmList != null && searchTagVmList.Count > 0)
                {
                    foreach (var searchTagVm in searchTagVmList)
                    {
                        SearchTagList.Remove(searchTagVm);
                    }
                }
                return;
            }

            foreach (var specificationVm in specificationVMList)
            {
                string code = System.Convert.ToString(specificationVm.SpecificationId);
                if (!searchTagVmList.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = specificationVm.SpecificationName, TagType = SearchTagType.Spec });
                }
            }

            foreach (var searchTagVm in searchTagVmList)
            {
                long id = System.Convert.ToInt64(searchTagVm.Code);
                if (!specificationVMList.Any(sv => sv.SpecificationId == id))
                {
                    SearchTagList.Remove(searchTagVm);
                }
            }
        }

        /// <summary>
        /// 发货方
        /// </summary>
        /// <param name="shipperVMList"></param>
        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            // Same steps, keyed on Id and named by ShipperName. The parameter hides the
            // shipperVMList field, which is neither read nor changed.
            List<SearchTagVM> searchTagVmList = SearchTagList
                   .Where(st => st.TagType == SearchTagType.Shipper)
                   .ToList();

            if (shipperVMList == null)
            {
                if (searchTagVmList != null && searchTagVmList.Count > 0)
                {
                    foreach (var searchTagVm in searchTagVmList)
                    {
                        SearchTagList.Remove(searchTagVm);
                    }
                }
                return;
            }

            foreach (var shipperVm in shipperVMList)
            {
                string code = System.Convert.ToString(shipperVm.Id);
                if (!searchTagVmList.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = shipperVm.ShipperName, TagType = SearchTagType.Shipper });
                }
            }

            foreach (var searchTagVm in searchTagVmList)
            {
                long id = System.Convert.ToInt64(searchTagVm.Code);
                if (!shipperVMList.Any(sv => sv.Id == id))
                {
                    SearchTagList.Remove(searchTagVm);
                }
            }
        }

        /// <summary>
        /// 单蒜体积
        /// </summary>
        /// <param name="singleVolumeVmList"></param>
        public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
        {
            // Same steps for SignleVolume tags; the tag name is VolumeName converted to text.
            List<SearchTagVM> searchTagVmList = SearchTagList
                   .Where(st => st.TagType == SearchTagType.SignleVolume)
                   .ToList();

            if (singleVolumeVmList == null)
            {
                if (searchTagVmList != null && searchTagVmList.Count > 0)
                {
                    foreach (var searchTagVm in searchTagVmList)
                    {
                        SearchTagList.Remove(searchTagVm);
                    }
                }
                return;
            }

            foreach (var singleVolumeVm in singleVolumeVmList)
            {
                string code = System.Convert.ToString(singleVolumeVm.Id);
                if (!searchTagVmList.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = System.Convert.ToString(singleVolumeVm.VolumeName), TagType = SearchTagType.SignleVolume });
                }
            }

            foreach (var searchTagVm in searchTagVmList)
            {
                // Unlike the other Sync methods, the code is parsed as a double, so the match with
                // Id is a floating-point equality. Both conversions use the current culture, so a
                // code written and read under one culture round-trips.
                double id = System.Convert.ToDouble(searchTagVm.Code);
                if (!singleVolumeVmList.Any(sv => sv.Id == id))
                {
                    SearchTagList.Remove(searchTagVm);
                }
            }
        }
    }
}
