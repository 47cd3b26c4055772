/*
 * Holds the bindable state of the raw-garlic purchase statistics screen and keeps its search-tag
 * bar in step with reference lists passed in from outside. Filter fields, totals and collections
 * are plain properties that raise change notifications only when the assigned value differs. Each
 * of the four Sync methods owns one SearchTagType slice of SearchTagList. It snapshots the tags of
 * that type, adds a tag for every incoming item whose Id has none yet, then removes snapshot tags
 * whose code matches no incoming Id. Tags of other types are never touched, so the methods can be
 * called in any order.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 综合查询 - 大蒜进货统计 - 状态管理存储器
    /// </summary>
    class PurchaseRawGarlicVM : NotifyPropertyChanged
    {
        #region 公用掩护待领域
        /// <summary>
        /// The four reference lists start empty rather than null, so bindings and LINQ over them
        /// work before any data arrives. Their setters replace the whole instance instead of
        /// editing items.
        /// </summary>
        ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();
        ObservableCollection<SpecificationVM> specificationVMList = new ObservableCollection<SpecificationVM>();
        ObservableCollection<ShipperVM> shipperVMList = new ObservableCollection<ShipperVM>();
        ObservableCollection<SingleVolumeVM> singleVolumeVMList = new ObservableCollection<SingleVolumeVM>();
        #endregion
        #region 专用域
        /// <summary>
        /// Result rows and search tags live in these collections. The Sync methods change
        /// SearchTagList in place, so bound views see item-level add and remove events rather than
        /// a property change.
        /// </summary>
        ObservableCollection<PurchaseRawGarlicInfoVM> purchaseRawGarlicInfoList = new ObservableCollection<PurchaseRawGarlicInfoVM>();
        ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();
        /// <summary>
        /// Page numbering starts at 1. The setter does no range check, so callers must keep the
        /// value within the available result pages.
        /// </summary>
        int pageIndex = 1;
        /// <summary>
        /// The totals keep their default of zero until a query assigns them.
        /// </summary>
        double resultSumVomue;
        double resultSumMomey;
        double resultSumTunnage;
        double resultAvgPrice;
        int resultSumCount;
        /// <summary>
        /// Filter inputs are kept as strings, dates included; nothing here parses or checks them.
        /// </summary>
        string farmerName;
        string startDateTime;
        string endDateTime;
        #endregion
        /// <summary>
        /// 查看详情索引
        /// </summary>
        public int PageIndex { get { return pageIndex; }
            set
            {
                // The equality guard skips OnPropertyChanged when the same value is assigned
                // again, which avoids redundant binding refreshes; every setter below uses the
                // same pattern.
                if (pageIndex != value)
                {
                    pageIndex = value;
                    OnPropertyChanged("PageIndex");
                }
            }
        }
        /// <summary>
        /// 查询菜农姓名
        /// </summary>
        public string FarmerName { get { return farmerName; }
            set
            {
                if (farmerName != value)
                {
                    farmerName = value;
                    OnPropertyChanged("FarmerName");
                }
            }
        }
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string EndDateTime { get { return endDateTime; }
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
        /// 查询开始时间
        /// </summary>
        public string StartDateTime { get { return startDateTime; }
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
        /// 查询（合计-重量）
        /// </summary>
        public double ResultSumVomue { get { return resultSumVomue; }
            set
            {
                // Doubles are compared exactly, so any difference, however small, raises a
                // notification.
                if (resultSumVomue != value)
                {
                    resultSumVomue = value;
                    OnPropertyChanged("ResultSumVomue");
                }
            }
        }
        /// <summary>
        /// 查询（合计-金额）
        /// </summary>
        public double ResultSumMomey { get { return resultSumMomey; }
            set
            {
                if (resultSumMomey != value)
                {
                    resultSumMomey = value;
                    OnPropertyChanged("ResultSumMomey");
                }
            }
        }
        /// <summary>
        /// 查询（合计-吨数）
        /// </summary>
        public double ResultSumTunnage { get { return resultSumTunnage; }
            set
            {
                if (resultSumTunnage != value)
                {
                    resultSumTunnage = value;
                    OnPropertyChanged("ResultSumTunnage");
                }
            }
        }
        /// <summary>
        /// 查询（合计-袋数）
        /// </summary>
        public int ResultSumCount { get { return resultSumCount; }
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
        /// 查询（合计-平均价格）
        /// </summary>
        public double ResultAvgPrice { get { return resultAvgPrice; }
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
        /// 显示面板 - 进货信息集合
        /// </summary>
        public ObservableCollection<PurchaseRawGarlicInfoVM> PurchaseRawGarlicInfoList
        {
            get
            { return purchaseRawGarlicInfoList; }
            set
            {
                // This is a reference comparison: assigning the same collection instance raises
                // nothing, while a new instance with identical items still notifies.
                if (purchaseRawGarlicInfoList != value)
                {
                    purchaseRawGarlicInfoList = value;
                    OnPropertyChanged("PurchaseRawGarlicInfoList");
                }
            }
        }
        /// <summary>
        /// 查询栏 - 搜素标签集合
        /// </summary>
        public ObservableCollection<SearchTagVM> SearchTagList
        {
            get { return searchTagList; }
            // Replacing SearchTagList drops every tag of every type at once; the Sync methods
            // instead edit the current instance one type at a time.
            set
            { if (searchTagList != value)
                {
                    searchTagList = value;
                    OnPropertyChanged("SearchTagList");
                }
            }
        }
        /// <summary>
        /// 查询 栏 - 类型面板 - 用户列表集合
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
        /// <summary>
        /// 查询 栏 - 规格面板 - 规格类型列表
        /// </summary>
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
        /// <summary>
        /// 查询 栏 - 运商面板 - 货主列表
        /// </summary>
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
        /// <summary>
        /// 查询 栏 - 单体面板 - 单体类型列表
        /// </summary>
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

        /// <summary>
        /// 同步 大蒜进货统计 - 搜索栏 - 菜农类型列表
        /// </summary>
        /// <param name="farmTypeVmList">来自数据库的菜农类型</param>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            //0 查出来自集合视图的搜索标签之中，标签类型为菜农类型对应的标签列表，进行遍历检查
            var tempFarmTypeTagList = SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).ToList();
            //1 如果数据库菜农类型数据集合为空 -》 集合视图内的菜农类型搜索标签全部移除。
            if (farmTypeVmList == null)
            {
                // The loop walks the ToList snapshot, not SearchTagList itself, which is what
                // allows removing from SearchTagList inside it.
                if (tempFarmTypeTagList != null && tempFarmTypeTagList.Count > 0)
                {
                    foreach (var searchTag in tempFarmTypeTagList)
                    {
                        SearchTagList.Remove(searchTag);
                    }
                }
                // A null list clears all farm-type tags and leaves other types alone. An empty
                // list ends the same way through step 3, because Any over nothing is false for
                // every tag.
                return;
            }


            // Each item is checked against the snapshot, not the live list, so tags added in this
            // loop are not seen by later checks; two items with the same Id both get a tag.
            foreach (var item in farmTypeVmList)
            {
                // Tags store the Id as text, for example Id 7 becomes code "7", and step 3 parses
                // it back to compare.
                var code = Convert.ToString(item.Id);
                //2 如果遍历菜农类型集合后发现 视图内无对应搜索标签，则添加对应搜索标签
                if (!tempFarmTypeTagList.Any(st => st.Code == code))
                {
                    // New tags go to the end of SearchTagList, after any tags of other types
                    // already there.
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = item.Name,
                        TagType = SearchTagType.FarmType
                    });
                }
            }

            //3 同上，遍历集合视图内的菜农类型标签，对每一个标签，遍历数据库中菜农类型集合，如果数据库中不存在，则移除对应标签
            foreach (var searchTag in tempFarmTypeTagList)
            {
                // Convert.ToInt64 throws FormatException for a code that is not a whole number,
                // and turns a null code into 0.
                var id = Convert.ToInt64(searchTag.Code);
                // Example: tags "1" and "2" exist and the incoming Ids are 2 and 3. Step 2 added
                // "3", and here "1" is removed while "2" stays. Tags added in step 2 are not in
                // the snapshot, so the same call never removes them.
                if (!farmTypeVmList.Any(ftv => ftv.Id == id))
                {
                    SearchTagList.Remove(searchTag);
                }

            }
        }
        /// <summary>
        /// 同步 大蒜进货统计 - 搜索栏 - 规格类型列表
        /// </summary>
        /// <param name="specificationVMList">来自数据库的规格类型</param>
        public void SyncSpecification(List<SpecificationVM> specificationVMList)
        {
            //0 查出来自集合视图的搜索标签之中，标签类型为规格类型对应的标签列表，进行遍历检查
            var tempSpecificationTagList = SearchTagList.Where(st => st.TagType == SearchTagType.Spec).ToList();
            //1 如果数据库规格类型数据集合为空 -》 集合视图内的规格类型搜索标签全部移除。
            if (specificationVMList == null)
            {
                // Removing through the snapshot leaves farm-type, shipper and single-volume tags
                // in place.
                if (tempSpecificationTagList != null && tempSpecificationTagList.Count > 0)
                {
                    foreach (var searchTag in tempSpecificationTagList)
                    {
                        SearchTagList.Remove(searchTag);
                    }
                }
                return;
            }


            foreach (var item in specificationVMList)
            {
                // Specification tags use SpecificationId as the code and SpecificationName as the
                // label, and follow the same three steps as SyncFarmType.
                var code = Convert.ToString(item.SpecificationId);
                //2 如果遍历规格类型集合后发现 视图内无对应搜索标签，则添加对应搜索标签
                if (!tempSpecificationTagList.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = item.SpecificationName,
                        TagType = SearchTagType.Spec
                    });
                }
            }
            //3 同上，遍历集合视图内的规格类型标签，对每一个标签，遍历数据库中规格类型集合，如果数据库中不存在，则移除对应标签
            foreach (var searchTag in tempSpecificationTagList)
            {
                // The code is read back with Convert.ToInt64 and matched against SpecificationId;
                // an empty list removes every specification tag.
                var id = Convert.ToInt64(searchTag.Code);
                if (!specificationVMList.Any(sv => sv.SpecificationId == id))
                {
                    SearchTagList.Remove(searchTag);
                }

            }
        }
        /// <summary>
        /// 同步 大蒜进货统计 - 搜索栏 - 货主类型列表
        /// </summary>
        /// <param name="shipperVMList">来自数据库的货主类型</param>
        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            //0 查出来自集合视图的搜索标签之中，标签类型为货主类型对应的标签列表，进行遍历检查
            var tempShipperTagList = SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).ToList();
            //1 如果数据库货主数据集合为空 -》 集合视图内的货主搜索标签全部移除。
            if (shipperVMList == null)
            {
                if (tempShipperTagList != null && tempShipperTagList.Count > 0)
                {
                    foreach (var searchTag in tempShipperTagList)
                    {
                        SearchTagList.Remove(searchTag);
                    }
                }
                // Returning here skips the add and remove steps, which would otherwise enumerate a
                // null list.
                return;
            }


            foreach (var item in shipperVMList)
            {
                // Shipper tags take their code from Id and their label from ShipperName.
                var code = Convert.ToString(item.Id);
                //2 如果遍历货主集合后发现 视图内无对应搜索标签，则添加对应搜索标签
                if (!tempShipperTagList.Any(sstv => sstv.Code == code))
                {
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = item.ShipperName,
                        TagType = SearchTagType.Shipper
                    });
                }
            }
            //3 同上，遍历集合视图内的货主标签，对每一个标签，遍历数据库中货主集合，如果数据库中不存在，则移除对应标签
            foreach (var searchTag in tempShipperTagList)
            {
                // The same Int64 round trip as the other methods: a code that is not numeric
                // throws here before any comparison.
                var id = Convert.ToInt64(searchTag.Code);
                if (!shipperVMList.Any(sv => sv.Id == id))
                {
                    SearchTagList.Remove(searchTag);
                }

            }
        }
        /// <summary>
        /// 同步 大蒜进货统计 - 搜索栏 - 单体类型列表
        /// </summary>
        /// <param name="singleVolumeVmList">来自数据库的单体类型</param>
        public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
        {
            //0 查出来自集合视图的搜索标签之中，标签类型为单体类型对应的标签列表，进行遍历检查
            var tempSingleVolumeTagList = SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();
            //1 如果数据库单体类型数据集合为空 -》 集合视图内的单体类型搜索标签全部移除。
            if (singleVolumeVmList == null)
            {
                if (tempSingleVolumeTagList != null && tempSingleVolumeTagList.Count > 0)
                {
                    foreach (var searchTag in tempSingleVolumeTagList)
                    {
                        SearchTagList.Remove(searchTag);
                    }
                }
                // The null case matches the other three methods: only SignleVolume tags are
                // removed.
                return;
            }


            foreach (var item in singleVolumeVmList)
            {
                // Convert.ToString formats the Id with the current culture.
                var code = Convert.ToString(item.Id);
                //2 如果遍历单体类型集合后发现 视图内无对应搜索标签，则添加对应搜索标签
                if (!tempSingleVolumeTagList.Any(sstv => sstv.Code == code))
                {
                    // TagName goes through Convert.ToString, so VolumeName is accepted whatever
                    // its type.
                    SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = Convert.ToString(item.VolumeName),
                        TagType = SearchTagType.SignleVolume
                    });
                }
            }
            //3 同上，遍历集合视图内的单体类型标签，对每一个标签，遍历数据库中单体类型集合，如果数据库中不存在，则移除对应标签
            foreach (var searchTag in tempSingleVolumeTagList)
            {
                // Unlike the other three methods, the code is read back as a double before
                // comparing with Id, so a code such as "2.5" matches an Id of 2.5. The parse uses
                // the current culture, the same culture Convert.ToString used when the code was
                // written in step 2.
                var id = Convert.ToDouble(searchTag.Code);
                if (!singleVolumeVmList.Any(sv => sv.Id == id))
                {
                    SearchTagList.Remove(searchTag);
                }

            }
        }
    }
}
