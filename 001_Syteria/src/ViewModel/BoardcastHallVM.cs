/*
 * Holds the filter inputs and result lists for the broadcast hall screen. Each value is a property
 * that raises a change notification only when the new value differs from the stored one. Nothing
 * here runs the search or fills the lists.
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    class BoardcastHallVM:NotifyPropertyChanged
    {
        /// <summary>
        /// Both lists start as empty collections, so bindings see no null until a setter assigns
        /// one. Items added to the existing collection are reported by its own change events, not
        /// by these setters.
        /// </summary>
        ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();
        ObservableCollection<BoardcastVM> boardcastVmList = new ObservableCollection<BoardcastVM>();
        private long searchFarmTypeId = -1;
        private string searchContent;

        /// <summary>
        /// Dates are kept as strings, so the setters compare text: "05" and "5" count as different
        /// values and each raises a notification.
        /// </summary>
        private string startDateTime;
        private string endDateTime;

        public string EndDateTime
        {
            get { return endDateTime; }
            set
            {
                // Skipping an unchanged value avoids a redundant notification when a binding
                // writes back what it just read.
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

        public string SearchContent
        {
            get { return searchContent; }
            set
            {
                if (searchContent != value)
                {
                    searchContent = value;
                    OnPropertyChanged("SearchContent");
                }
            }
        }
        public long SearchFarmTypeId
        {
            get { return searchFarmTypeId; }
            set
            {
                if (searchFarmTypeId != value)
                {
                    searchFarmTypeId = value;
                    OnPropertyChanged("SearchFarmTypeId");
                }
            }
        }
        public ObservableCollection<FarmTypeVM> FarmTypeVMList
        {
            get { return farmTypeVMList; }
            set
            {
                // This compares references, so assigning a new collection with the same items
                // still raises a notification and rebinds the list.
                if (farmTypeVMList != value)
                {
                    farmTypeVMList = value;
                    OnPropertyChanged("FarmTypeVMList");
                }
            }
        }

        public ObservableCollection<BoardcastVM> BoardcastVmList
        {
            get { return boardcastVmList; }
            set
            {
                if (boardcastVmList != value)
                {
                    boardcastVmList = value;
                    OnPropertyChanged("BoardcastVmList");
                }
            }
        }
    }
}
