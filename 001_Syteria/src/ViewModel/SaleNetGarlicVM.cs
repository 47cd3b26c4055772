/*
 * Keeps the query state for garlic sales: the date range, buyer name, page number, result totals,
 * the rows of the current result, and the lookup lists for origin, grade, shipper and unit volume.
 * Every property setter raises PropertyChanged only when the value really changes, so bindings
 * hear only about real changes. The five Sync methods each take the items currently chosen in one
 * filter list and reconcile the shared SearchTagList with that choice. Each adds a tag for every
 * newly chosen Id and drops tags whose Id is no longer chosen. Each touches only tags of its own
 * SearchTagType and leaves the others as they are.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 销售大蒜视图模型
    /// </summary>
    class SaleNetGarlicVM : NotifyPropertyChanged
    {
        #region 查询条件

        //开始时间
        private string startDateTime;

        //结束时间
        private string endDateTime;

        //买家昵称
        private string buyerName;

        //总数量
        private double resultSumVomue;
        public double ResultSumVomue
        {
            get { return resultSumVomue; }
            set
            {
                // The comparison stops PropertyChanged from firing when a result sets the same
                // total again. A double NaN never equals itself, so assigning NaN raises the event
                // every time.
                if (resultSumVomue != value)
                {
                    resultSumVomue = value;
                    OnPropertyChanged("ResultSumVomue");
                }
            }
        }

        //总金额
        private double resultSumMomey;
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

        //总重量
        private double resultSumTunnage;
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

        //总条数
        private int resultSumCount;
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

        //平均单价
        private double resultAvgPrice;
        /// <summary>
        /// The average is stored as it is given. Nothing in this class derives it from
        /// ResultSumMomey, ResultSumTunnage or ResultSumCount.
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

        //地头列表
        private ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();

        //规格列表
        private ObservableCollection<SpecificationVM> specificationVMList = new ObservableCollection<SpecificationVM>();

        //车行列表
        private ObservableCollection<ShipperVM> shipperVMList = new ObservableCollection<ShipperVM>();

        //买家昵称列表
        private ObservableCollection<BuyerVM> buyerVMList = new ObservableCollection<BuyerVM>();
        public ObservableCollection<BuyerVM> BuyerVMList
        {
            get { return buyerVMList; }
            set
            {
                // Collection setters compare references, so only swapping in a different
                // collection notifies here. Adding or removing items in the current collection is
                // reported by the ObservableCollection itself through CollectionChanged.
                if (buyerVMList != value)
                {
                    buyerVMList = value;
                    OnPropertyChanged("BuyerVMList");
                }
            }
        }
        //单件体积列表

        private ObservableCollection<SingleVolumeVM> singleVolumeVMList = new ObservableCollection<SingleVolumeVM>();

        /// <summary>
        /// 地头列表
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

        /// <summary>
        /// 规格列表
        /// </summary>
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

        /// <summary>
        /// 车行列表
        /// </summary>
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

        /// <summary>
        /// 单件体积列表
        /// </summary>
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

        // <summary>
        // 页码
        // </summary>
        private int pageIndex = 1;
        /// <summary>
        /// The page number starts at 1. The setter does no range check, so zero or negative values
        /// are stored as given.
        /// </summary>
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

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string BuyerName
        {
            get { return buyerName; }
            set
            {
                // String != compares content, so assigning an equal string held in another
                // instance raises nothing. Null and the empty string count as different values
                // here.
                if (buyerName != value)
                {
                    buyerName = value;
                    OnPropertyChanged("BuyerName");
                }
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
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

        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartDateTime
        {
            // Both dates are kept as plain text. Nothing here parses them or checks that the start
            // comes before EndDateTime.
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

        #endregion

        //销售记录集合
        private ObservableCollection<SaleNetGarlicInfoVM> saleNetGarlicInfoList = new ObservableCollection<SaleNetGarlicInfoVM>();
        public ObservableCollection<SaleNetGarlicInfoVM> SaleNetGarlicInfoList
        {
            get { return saleNetGarlicInfoList; }
            set
            {
                if (saleNetGarlicInfoList != value)
                {
                    saleNetGarlicInfoList = value;
                    OnPropertyChanged("SaleNetGarlicInfoList");
                }
            }
        }

        //搜索条件集合
        private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();

        /// <summary>
        /// One collection holds the tags of every filter kind. Each Sync method picks out only
        /// entries whose TagType matches its own, and matches them by Code, which is the chosen
        /// item's Id written as text.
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
        public SaleNetGarlicVM()
        {
        }
        /// <summary>
        /// Brings FarmType tags in line with the chosen items. A null list clears them all.
        /// Otherwise a tag is added for each chosen Id that has none, and tags for Ids no longer
        /// chosen are removed. Example: tags with Code "3" and "7" and a list with Ids 7 and 9
        /// leave "7" in place, append "9" and remove "3". An empty list removes every FarmType tag,
        /// the same as null.
        /// </summary>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            // The matching tags are copied into their own list first. That way tags can be removed
            // from SearchTagList in the loops below without altering the sequence being walked,
            // which would throw. The copy holds only tags that existed before this call.
            List<SearchTagVM> removeList = SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).ToList();
            if (farmTypeVmList == null)
            {
                if (removeList != null && removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        SearchTagList.Remove(item);
                    }
                }
            }
            else
            {
                // Matching is done on text: each Id is turned into a string and compared with the
                // existing Codes. If the input has two items with the same Id and no tag yet, both
                // get a tag, because the check looks only at the copy and not at tags added in
                // this loop.
                foreach (var item in farmTypeVmList)
                {
                    var val = Convert.ToString(item.Id);
                    if (!removeList.Any(st => st.Code == val))
                    {
                        SearchTagList.Add(new SearchTagVM()
                        {
                            Code = val,
                            TagName = item.Name,
                            TagType = SearchTagType.FarmType
                        });
                    }
                }

                // Only tags that existed before the call are checked here, so a tag added just
                // above is never removed in the same call.
                foreach (var item in removeList)
                {
                    // The Code is turned back into a number to compare with Id. A null Code
                    // becomes 0. A Code that is not a whole number in Int64 range makes
                    // Convert.ToInt64 throw.
                    long val = Convert.ToInt64(item.Code);
                    if (!farmTypeVmList.Any(ftv => ftv.Id == val))
                    {
                        SearchTagList.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same reconciliation for buyer tags, keyed on BuyerVM.Id and labelled with its
        /// Name.
        /// </summary>
        public void SyncBuyer(List<BuyerVM> buyerVMList)
        {
            var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.Buyer).ToList();

            if (buyerVMList == null)
            {
                if (removeList != null && removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        SearchTagList.Remove(item);
                    }
                }
            }
            else
            {
                foreach (var item in buyerVMList)
                {
                    var val = Convert.ToString(item.Id);
                    if (!removeList.Any(sstv => sstv.Code == val))
                    {
                        SearchTagList.Add(new SearchTagVM()
                        {
                            Code = val,
                            TagName = item.Name,
                            TagType = SearchTagType.Buyer
                        });
                    }
                }
                // This loop runs after the add loop. A buyer chosen before and still chosen keeps
                // its original tag and position, while a buyer left out of the list loses its tag.
                foreach (var item in removeList)
                {
                    long val = Convert.ToInt64(item.Code);
                    if (!buyerVMList.Any(buyerVM => buyerVM.Id == val))
                    {
                        SearchTagList.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles Spec tags, keyed on SpecificationId rather than Id. Unlike SyncFarmType it
        /// returns early after the null case instead of using an else branch, with the same effect.
        /// </summary>
        public void SyncSpecification(List<SpecificationVM> specificationVMList)
        {
            var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.Spec).ToList();

            if (specificationVMList == null)
            {
                if (removeList != null && removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        SearchTagList.Remove(item);
                    }
                }
                // Without this return, the foreach loops below would throw on the null list.
                return;
            }

            foreach (var item in specificationVMList)
            {
                var val = Convert.ToString(item.SpecificationId);
                if (!removeList.Any(sstv => sstv.Code == val))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = val,
                        TagName = item.SpecificationName,
                        TagType = SearchTagType.Spec
                    });
                }
            }
            foreach (var item in removeList)
            {
                long val = Convert.ToInt64(item.Code);
                if (!specificationVMList.Any(sv => sv.SpecificationId == val))
                {
                    SearchTagList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Reconciles Shipper tags, labelled with ShipperName.
        /// </summary>
        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).ToList();

            if (shipperVMList == null)
            {
                if (removeList != null && removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        SearchTagList.Remove(item);
                    }
                }
                return;
            }

            foreach (var item in shipperVMList)
            {
                var val = Convert.ToString(item.Id);
                if (!removeList.Any(sstv => sstv.Code == val))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = val,
                        TagName = item.ShipperName,
                        TagType = SearchTagType.Shipper
                    });
                }
            }
            foreach (var item in removeList)
            {
                long val = Convert.ToInt64(item.Code);
                if (!shipperVMList.Any(sv => sv.Id == val))
                {
                    SearchTagList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Reconciles SignleVolume tags. The label goes through Convert.ToString, so VolumeName
        /// does not have to be a string.
        /// </summary>
        public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
        {
            var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();

            if (singleVolumeVmList == null)
            {
                if (removeList != null && removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        SearchTagList.Remove(item);
                    }
                }
                return;
            }

            foreach (var item in singleVolumeVmList)
            {
                var val = Convert.ToString(item.Id);
                if (!removeList.Any(sstv => sstv.Code == val))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = val,
                        TagName = Convert.ToString(item.VolumeName),
                        TagType = SearchTagType.SignleVolume
                    });
                }
            }
            foreach (var item in removeList)
            {
                var val = Convert.ToDouble(item.Code);
                if (!singleVolumeVmList.Any(sv => sv.Id == val))
                {
                    SearchTagList.Remove(item);
                }
            }
        }
    }
}
