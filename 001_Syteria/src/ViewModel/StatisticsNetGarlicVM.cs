/*
 * 净蒜统计页：日期、筛选下拉与标签沿用原皮统计页的做法（交给一个 StatisticsRawGarlicVM），
 * 结果为带件数与零头的净蒜统计行。
 */
using Syteria.Skin.Presentation;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 净蒜统计
    /// </summary>
    internal class StatisticsNetGarlicVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Created with this view model and never replaced, so the list properties below always
        /// return the same collection instances and binding to them once is enough.
        /// </summary>
        private readonly StatisticsRawGarlicVM search = new StatisticsRawGarlicVM();

        public string StartDateTime
        {
            get { return search.StartDateTime; }
            set
            {
                // Compares before writing so the change is raised only when the value differs, and
                // raises it under this view model's property name, which is what views bound here
                // listen for.
                if (search.StartDateTime != value)
                {
                    search.StartDateTime = value;
                    OnPropertyChanged("StartDateTime");
                }
            }
        }

        public string EndDateTime
        {
            get { return search.EndDateTime; }
            set
            {
                if (search.EndDateTime != value)
                {
                    search.EndDateTime = value;
                    OnPropertyChanged("EndDateTime");
                }
            }
        }

        /// <summary>
        /// Read-only pass-throughs to the inner view model's collections; adding or removing items
        /// notifies through the collections themselves.
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get { return search.FarmTypeVMList; } }

        public ObservableCollection<ShipperVM> ShipperVMList { get { return search.ShipperVMList; } }

        public ObservableCollection<SingleVolumeVM> SingleVolumeVMList { get { return search.SingleVolumeVMList; } }

        public ObservableCollection<SearchTagVM> SearchTagList { get { return search.SearchTagList; } }

        /// <summary>
        /// The result lists belong to this view model, not to the inner one, and start empty.
        /// </summary>
        public ObservableCollection<NetGarlicStatisticsPurchaseInfoVM> StatisticsPurchaseInfoList { get; } = new ObservableCollection<NetGarlicStatisticsPurchaseInfoVM>();

        public ObservableCollection<NetGarlicStatisticsSaleInfoVM> StatisticsSaleInfoList { get; } = new ObservableCollection<NetGarlicStatisticsSaleInfoVM>();

        /// <summary>
        /// Each Sync method hands its list straight to the inner view model; any merging happens
        /// there.
        /// </summary>
        public void SyncFarmType(List<FarmTypeVM> farmTypeVmList)
        {
            search.SyncFarmType(farmTypeVmList);
        }

        public void SyncShipper(List<ShipperVM> shipperVMList)
        {
            search.SyncShipper(shipperVMList);
        }

        public void SyncSingleVolume(List<SingleVolumeVM> singleVolumeVmList)
        {
            search.SyncSingleVolume(singleVolumeVmList);
        }
    }
}
