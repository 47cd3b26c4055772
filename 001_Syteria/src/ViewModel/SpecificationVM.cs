/*
 * 规格（搜索下拉共用）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 规格
    /// </summary>
    public class SpecificationVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Plain auto-properties; used as the item type of SpecificationGroupVM.SpecificationList.
        /// </summary>
        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }
    }
}
