/*
 * Keeps the query state for garlic purchases: the farmer name, the date range, the page number,
 * result totals, the current result rows, and the origin, grade, shipper and unit-volume lists.
 * Setters raise PropertyChanged only on a real change. Four Sync methods each reconcile the shared
 * SearchTagList with the items currently chosen in one filter list, and touch only tags of their
 * own SearchTagType. Unlike SaleNetGarlicVM there is no buyer list and no SyncBuyer.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel {
	/// <summary>
	/// 采购大蒜视图模型
	/// </summary>
	class PurchaseNetGarlicVM : NotifyPropertyChanged {
		#region 查询条件

		//农户
		private string farmerName;

		//开始时间
		private string startDateTime;

		//结束时间
		private string endDateTime;

		//总数量
		private double resultSumVomue;
		public double ResultSumVomue
		{
			get { return resultSumVomue; }
			set
			{
				// The equality check keeps repeated assignments of the same total from notifying
				// again. NaN is the exception, because it never compares equal.
				if(resultSumVomue != value)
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
				if(resultSumMomey != value)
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
				if(resultSumTunnage != value)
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
				if(resultSumCount != value)
				{
					resultSumCount = value;
					OnPropertyChanged("ResultSumCount");
				}
			}
		}

		//平均单价
		private double resultAvgPrice;
		public double ResultAvgPrice
		{
			get { return resultAvgPrice; }
			set
			{
				if(resultAvgPrice != value)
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
				if(farmTypeVMList != value)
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
				if(specificationVMList != value)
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
				if(shipperVMList != value)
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
				if(singleVolumeVMList != value)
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
		/// Paging starts at 1. No lower or upper bound is enforced, so any int is stored.
		/// </summary>
		public int PageIndex
		{
			get { return pageIndex; }
			set
			{
				if(pageIndex != value)
				{
					pageIndex = value;
					OnPropertyChanged("PageIndex");

				}
			}
		}

		/// <summary>
		/// 农户
		/// </summary>
		public string FarmerName
		{
			get { return farmerName; }
			set
			{
				// The comparison is on string content. Replacing null with an empty string still
				// notifies.
				if(farmerName != value)
				{
					farmerName = value;
					OnPropertyChanged("FarmerName");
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
				if(endDateTime != value)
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
			get { return startDateTime; }
			set
			{
				if(startDateTime != value)
				{
					startDateTime = value;
					OnPropertyChanged("StartDateTime");
				}
			}
		}

		#endregion

		//采购记录集合
		private ObservableCollection<PurchaseNetGarlicInfoVM> purchaseNetGarlicInfoList = new ObservableCollection<PurchaseNetGarlicInfoVM>();
		public ObservableCollection<PurchaseNetGarlicInfoVM> PurchaseNetGarlicInfoList
		{
			get { return purchaseNetGarlicInfoList; }
			set
			{
				if(purchaseNetGarlicInfoList != value)
				{
					purchaseNetGarlicInfoList = value;
					OnPropertyChanged("PurchaseNetGarlicInfoList");
				}
			}
		}

		//搜索条件集合
		private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();

		/// <summary>
		/// Tags of all four filter kinds live together here. Code carries the chosen item's Id as
		/// text, and TagType tells the Sync methods which tags belong to them.
		/// </summary>
		public ObservableCollection<SearchTagVM> SearchTagList
		{
			get { return searchTagList; }
			set
			{
				if(searchTagList != value)
				{
					searchTagList = value;
					OnPropertyChanged("SearchTagList");
				}
			}
		}
		public PurchaseNetGarlicVM()
		{
		}
		/// <summary>
		/// A null list removes every FarmType tag. Any other list leaves exactly one tag per chosen
		/// Id, apart from duplicates in the input. Kept tags stay in place and new ones are
		/// appended. An empty list ends with no FarmType tags, like null.
		/// </summary>
		public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
		{
			// This snapshot is taken before any change. It lets the loops below remove from
			// SearchTagList without modifying a sequence that is being enumerated.
			List<SearchTagVM> removeList = SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).ToList();
			if(farmTypeVmList == null)
			{
				if(removeList != null && removeList.Count > 0)
				{
					foreach(var item in removeList)
					{
						SearchTagList.Remove(item);
					}
				}
				// The return keeps the loops below from enumerating a null list.
				return;
			}
			foreach(var item in farmTypeVmList)
			{
				var val = Convert.ToString(item.Id);
				// A tag is added only when no tag that existed before the call has this Id's text
				// as its Code.
				if(!removeList.Any(st => st.Code == val))
				{
					SearchTagList.Add(new SearchTagVM()
					{
						Code = val,
						TagName = item.Name,
						TagType = SearchTagType.FarmType
					});
				}
			}

			// Tags added above are not in the snapshot, so this pass can only drop tags that
			// already existed.
			foreach(var item in removeList)
			{
				// Convert.ToInt64 throws if a Code is not a whole number, and turns a null Code
				// into 0.
				long val = Convert.ToInt64(item.Code);
				if(!farmTypeVmList.Any(ftv => ftv.Id == val))
				{
					SearchTagList.Remove(item);
				}
			}
		}

		/// <summary>
		/// Uses the same steps for Spec tags, keyed on SpecificationId and labelled with
		/// SpecificationName.
		/// </summary>
		public void SyncSpecification(List<SpecificationVM> specificationVMList)
		{
			var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.Spec).ToList();

			if(specificationVMList == null)
			{
				if(removeList != null && removeList.Count > 0)
				{
					foreach(var item in removeList)
					{
						SearchTagList.Remove(item);
					}
				}
				return;
			}

			foreach(var item in specificationVMList)
			{
				var val = Convert.ToString(item.SpecificationId);
				if(!removeList.Any(sstv => sstv.Code == val))
				{
					SearchTagList.Add(new SearchTagVM()
					{
						Code = val,
						TagName = item.SpecificationName,
						TagType = SearchTagType.Spec
					});
				}
			}
			foreach(var item in removeList)
			{
				long val = Convert.ToInt64(item.Code);
				if(!specificationVMList.Any(sv => sv.SpecificationId == val))
				{
					SearchTagList.Remove(item);
				}
			}
		}

		/// <summary>
		/// Uses the same steps for Shipper tags, labelled with ShipperName.
		/// </summary>
		public void SyncShipper(List<ShipperVM> shipperVMList)
		{
			var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).ToList();

			if(shipperVMList == null)
			{
				if(removeList != null && removeList.Count > 0)
				{
					foreach(var item in removeList)
					{
						SearchTagList.Remove(item);
					}
				}
				return;
			}
			
			foreach(var item in shipperVMList)
			{
				var val = Convert.ToString(item.Id);
				if(!removeList.Any(sstv => sstv.Code == val))
				{
					SearchTagList.Add(new SearchTagVM()
					{
						Code = val,
						TagName = item.ShipperName,
						TagType = SearchTagType.Shipper
					});
				}
			}
			foreach(var item in removeList)
			{
				long val = Convert.ToInt64(item.Code);
				if(!shipperVMList.Any(sv => sv.Id == val))
				{
					SearchTagList.Remove(item);
				}
			}
		}

		/// <summary>
		/// Uses the same steps for SignleVolume tags. VolumeName passes through Convert.ToString to
		/// become the label.
		/// </summary>
		public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
		{
			var removeList = SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).ToList();

			if(singleVolumeVmList == null)
			{
				if(removeList != null && removeList.Count > 0)
				{
					foreach(var item in removeList)
					{
						SearchTagList.Remove(item);
					}
				}
				return;
			}

			foreach(var item in singleVolumeVmList)
			{
				var val = Convert.ToString(item.Id);
				if(!removeList.Any(sstv => sstv.Code == val))
				{
					SearchTagList.Add(new SearchTagVM()
					{
						Code = val,
						TagName = Convert.ToString(item.VolumeName),
						TagType = SearchTagType.SignleVolume
					});
				}
			}
			foreach(var item in removeList)
			{
				// This Code is read back as a double, not an Int64, before it is compared with Id.
				// Text that does not parse as a number throws.
				var val = Convert.ToDouble(item.Code);
				if(!singleVolumeVmList.Any(sv => sv.Id == val))
				{
					SearchTagList.Remove(item);
				}
			}
		}
	}
}
