/*
 * 每件重量（搜索下拉）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 每件重量
    /// </summary>
    public class SingleVolumeVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Id is a double, not a long, like the Id of StorageVolumeItemVM.
        /// </summary>
        public double Id { get; set; }

        public string VolumeName { get; set; }
    }
}
