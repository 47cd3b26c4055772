/*
 * 农户类型（下拉、搜索与本地缓存共用）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 农户类型
    /// </summary>
    public class FarmTypeVM : NotifyPropertyChanged
    {
        /// <summary>
        /// These are plain auto-properties with no change notification, so edits after binding are
        /// not pushed to the view.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
