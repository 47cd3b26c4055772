/*
 * 库号管理：库号列表。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 库号管理
    /// </summary>
    public class StorageCodeVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Get-only and never null, so fill it in place; bound views follow adds and removes.
        /// </summary>
        public ObservableCollection<StorageVM> StorageVmList { get; } = new ObservableCollection<StorageVM>();
    }

    /// <summary>
    /// 库号
    /// </summary>
    public class StorageVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Id and Name raise no change events, so set them before the item joins the list.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
