/*
 * 买货方（出售单搜索与买货方管理共用）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 买货方
    /// </summary>
    public class BuyerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// All auto-properties, so none of them raise change notification. Until set, Enabled is
        /// false, the Biz counts and amounts are 0, and BizLastTime is null text.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public long BizCount { get; set; }

        public double BizVolume { get; set; }

        public double BizMoney { get; set; }

        public string BizLastTime { get; set; }

        public bool Enabled { get; set; }
    }
}
