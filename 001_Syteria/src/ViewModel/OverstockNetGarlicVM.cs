/*
 * 净蒜余货页：日期、分页、合计、筛选下拉与标签同原皮余货页，结果为净蒜余货行。
 */
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 净蒜余货
    /// </summary>
    internal class OverstockNetGarlicVM : OverstockRawGarlicVM
    {
        /// <summary>
        /// Adds the net-garlic row list to everything inherited from OverstockRawGarlicVM. The list
        /// is get-only and created once with the object.
        /// </summary>
        public ObservableCollection<OverstockNetGarlicInfoVM> OverstockNetGarlicInfoList { get; } = new ObservableCollection<OverstockNetGarlicInfoVM>();
    }
}
