/*
 * 单件重量设置：每个规格的每件重量。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 单件重量设置
    /// </summary>
    public class UnitVolumeVM : NotifyPropertyChanged
    {
        public ObservableCollection<SpecificationVolumeVM> SpecificationVolumeVmList { get; } = new ObservableCollection<SpecificationVolumeVM>();
    }

    /// <summary>
    /// 规格的每件重量
    /// </summary>
    public class SpecificationVolumeVM : NotifyPropertyChanged
    {
        private double? volume;

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// Nullable, so a spec can appear without a volume. Volume is the only property that raises
        /// a change event, so set SpecificationId and SpecificationName before the item is listed.
        /// </summary>
        public double? Volume { get { return volume; } set { volume = value; OnPropertyChanged("Volume"); } }
    }
}
