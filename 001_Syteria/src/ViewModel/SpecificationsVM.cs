/*
 * 规格设置：标准版与7公分版两个规格组，选中其一。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 规格设置
    /// </summary>
    public class SpecificationsVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Each group carries its own Choosed flag; nothing in this class keeps only one group
        /// chosen.
        /// </summary>
        public ObservableCollection<SpecificationGroupVM> SpecificationGroupVmList { get; } = new ObservableCollection<SpecificationGroupVM>();
    }

    /// <summary>
    /// 规格组
    /// </summary>
    public class SpecificationGroupVM : NotifyPropertyChanged
    {
        private bool choosed;

        public int Id { get; set; }

        public string GroupName { get; set; }

        public string GroupValue { get; set; }

        /// <summary>
        /// The setter notifies on every assignment and does not clear Choosed on other groups,
        /// unlike StorageCheckVM's single group, so the caller deselects the rest.
        /// </summary>
        public bool Choosed { get { return choosed; } set { choosed = value; OnPropertyChanged("Choosed"); } }

        public ObservableCollection<SpecificationVM> SpecificationList { get; } = new ObservableCollection<SpecificationVM>();
    }
}
