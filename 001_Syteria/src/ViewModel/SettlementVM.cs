/*
 * 结算方式：可选的结算方式与当前选中的一项。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 结算方式设置
    /// </summary>
    public class SettlementVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty and is filled by the caller.
        /// </summary>
        public ObservableCollection<AccountTypeVM> AccountTypeVmList { get; } = new ObservableCollection<AccountTypeVM>();
    }

    /// <summary>
    /// 结算方式
    /// </summary>
    public class AccountTypeVM : NotifyPropertyChanged
    {
        public string TypeValue { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Plain auto-property: setting it raises no notification and clears no other item, so
        /// keeping a single selection is up to the caller.
        /// </summary>
        public bool Selected { get; set; }
    }
}
