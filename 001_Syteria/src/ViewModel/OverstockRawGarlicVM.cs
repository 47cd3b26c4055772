/*
 * Holds the state of a screen for reviewing surplus raw garlic stock as change-notifying
 * properties, and keeps SearchTagList, one flat collection of removable tags, in step with the
 * chosen farm types, grades and shippers. Each setter stores a value and raises a change notice
 * only when the value differs, so bindings refresh only on real changes. The three Sync methods
 * share one pattern. Each takes a snapshot of the tags of its own type, adds a tag for each chosen
 * item not yet tagged, then drops tags whose code is no longer chosen, leaving tags of the other
 * two types untouched.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    class OverstockRawGarlicVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Paging starts at 1, not 0; no bounds are checked here, so any int, including zero or a
        /// negative value, is stored and announced.
        /// </summary>
        private int pageIndex = 1;
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                if (pageIndex != value)
                {
                    pageIndex = value;
                    OnPropertyChanged("PageIndex");
                }
            }
        }

        /// <summary>
        /// The range ends are kept as plain strings with no parsing or ordering check, so an end
        /// earlier than the start is accepted as is.
        /// </summary>
        private string endDateTime;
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

        private string startDateTime;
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
        /// The three result totals are only stored here; whatever fills them must set them after
        /// each search, since nothing in this class recalculates them.
        /// </summary>
        private double resultOverAvgPrice;
        public double ResultOverAvgPrice
        {
            get
            {
                return resultOverAvgPrice;
            }
            set
            {
                if (resultOverAvgPrice != value)
                {
                    resultOverAvgPrice = value;
                    OnPropertyChanged("ResultOverAvgPrice");
                }
            }
        }

        private double resultOverTunnage;
        public double ResultOverTunnage
        {
            get
            {
                return resultOverTunnage;
            }
            set
            {
                if (resultOverTunnage != value)
                {
                    resultOverTunnage = value;
                    OnPropertyChanged("ResultOverTunnage");
                }
            }
        }

        private double resultOverVolume;
        public double ResultOverVolume
        {
            get
            {
                return resultOverVolume;
            }
            set
            {
                if (resultOverVolume != value)
                {
                    resultOverVolume = value;
                    OnPropertyChanged("ResultOverVolume");
                }
            }
        }

        /// <summary>
        /// Replacing any list property swaps the whole instance and raises one notice for it, while
        /// changes inside the collection raise the collection's own notices instead.
        /// </summary>
        private ObservableCollection<SpecificationVM> specificationVMList = new ObservableCollection<SpecificationVM>();
        public ObservableCollection<SpecificationVM> SpecificationVMList
        {
            get
            {
                return specificationVMList;
            }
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

        private ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();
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

        private ObservableCollection<OverstockRawGarlicInfoVM> overstockRawGarlicInfoList = new ObservableCollection<OverstockRawGarlicInfoVM>();
        public ObservableCollection<OverstockRawGarlicInfoVM> OverstockRawGarlicInfoList
        {
            get
            {
                return overstockRawGarlicInfoList;
            }
            set
            {
                if (overstockRawGarlicInfoList != value)
                {
                    overstockRawGarlicInfoList = value;
                    OnPropertyChanged("OverstockRawGarlicInfoList");
                }
            }
        }

        /// <summary>
        /// Tags of all three kinds share this single collection and are told apart only by TagType;
        /// a tag's Code holds the chosen item's id as text.
        /// </summary>
        private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();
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

        /// <summary>
        /// Passing null clears every farm-type tag. An empty list has the same effect through the
        /// removal loop, since no tagged id is then found.
        /// </summary>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            // ToList takes a copy, so the loops below can remove from SearchTagList while
            // iterating this snapshot without invalidating the enumerator.
            List<SearchTagVM> list = SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).ToList();

            if (farmTypeVmList == null)
            {
                if (list != null && list.Count > 0)
                {
                    foreach (SearchTagVM l in list)
                    {
                        SearchTagList.Remove(l);
                    }
                }
                return;
            }
            // The presence check runs against the snapshot, not the live list. Two chosen items
            // with the same Id therefore each add a tag, and new tags are appended after the
            // existing ones, keeping their order.
            foreach (FarmTypeVM ftv in farmTypeVmList)
            {
                // Ids are turned into text the same way here as they are read back by ToInt64
                // below, so a code written by this method parses back to the same id.
                string code = System.Convert.ToString(ftv.Id);
                if (!list.Any(st => st.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = ftv.Name, TagType = SearchTagType.FarmType });
                }
            }
            // Worked case: farm-type tags "1" and "2" with chosen ids 2 and 3 add tag "3" above,
            // and here remove "1", leaving "2" and "3".
            foreach (SearchTagVM stv in list)
            {
                // ToInt64 throws a FormatException if a farm-type tag's Code is not numeric text.
                long id = System.Convert.ToInt64(stv.Code);
                if (!farmTypeVmList.Any(ftv => ftv.Id == id))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as SyncFarmType, but keys the tags by SpecificationId and
        /// labels them with SpecificationName, under the Spec tag type.
        /// </summary>
        public void SyncSpecification(List<SpecificationVM> specificationVMList)
        {
            List<SearchTagVM> list = SearchTagList.Where(st => st.TagType == SearchTagType.Spec).ToList();

            if (specificationVMList == null)
            {
                if (list != null && list.Count > 0)
                {
                    foreach (SearchTagVM l in list)
                    {
                        SearchTagList.Remove(l);
                    }
                }
                return;
            }
            foreach (SpecificationVM sv in specificationVMList)
            {
                string code = System.Convert.ToString(sv.SpecificationId);
                if (!list.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = sv.SpecificationName, TagType = SearchTagType.Spec });
                }
            }
            foreach (SearchTagVM stv in list)
            {
                long id = System.Convert.ToInt64(stv.Code);
                // A grade tag survives only if some chosen specification still has that id; the
                // comparison is numeric, whereas the add step above compares text codes.
                if (!specificationVMList.Any(sv => sv.SpecificationId == id))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern again for shippers, keyed by Id and labelled with ShipperName.
        /// Null or an empty list removes every shipper tag.
        /// </summary>
        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            List<SearchTagVM> list = SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).ToList();

            if (shipperVMList == null)
            {
                if (list != null && list.Count > 0)
                {
                    foreach (SearchTagVM l in list)
                    {
                        SearchTagList.Remove(l);
                    }
                }
                return;
            }
            foreach (ShipperVM sv in shipperVMList)
            {
                string code = System.Convert.ToString(sv.Id);
                if (!list.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM() { Code = code, TagName = sv.ShipperName, TagType = SearchTagType.Shipper });
                }
            }
            foreach (SearchTagVM stv in list)
            {
                long id = System.Convert.ToInt64(stv.Code);
                // Removal affects only tags in the shipper snapshot, so farm-type and grade tags
                // that happen to share the same code are never touched.
                if (!shipperVMList.Any(sv => sv.Id == id))
                {
                    SearchTagList.Remove(stv);
                }
            }
        }
    }
}
