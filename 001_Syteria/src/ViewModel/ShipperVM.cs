/*
 * 收购商（下拉、搜索、本地缓存与收购商管理共用）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 收购商
    /// </summary>
    public class ShipperVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Plain auto-properties, so changes after binding raise no notification.
        /// </summary>
        public long Id { get; set; }

        public string ShipperName { get; set; }

        public string Phone { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Status text and the Enabled flag are set separately; nothing here derives one from the
        /// other.
        /// </summary>
        public string Status { get; set; }

        public bool Enabled { get; set; }
    }
}
