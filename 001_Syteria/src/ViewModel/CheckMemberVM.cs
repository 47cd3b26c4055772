/*
 * 开通会员对话框：可购买的会员商品、选中的商品和它的价格。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 开通会员
    /// </summary>
    public class CheckMemberVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below. The two prices are nullable decimals, so having
        /// no price is kept distinct from a price of 0.
        /// </summary>
        private string selectedMemberProductId;
        private decimal? buySalePrice;
        private decimal? buySavePrice;

        public ObservableCollection<MemberProductVM> MemberProductList { get; } = new ObservableCollection<MemberProductVM>();

        /// <summary>
        /// Compares with != before storing, so assigning the same id again raises no notification.
        /// String != compares by value, so an equal string built elsewhere also counts as
        /// unchanged.
        /// </summary>
        public string SelectedMemberProductId
        {
            get { return selectedMemberProductId; }
            set
            {
                if (selectedMemberProductId != value)
                {
                    selectedMemberProductId = value;
                    OnPropertyChanged("SelectedMemberProductId");
                }
            }
        }

        /// <summary>
        /// Uses lifted decimal? comparison. Going from null to 12.5 raises a notification, while
        /// 12.5 to 12.5 does not. Going from 12.50 to 12.5 does not raise either, because decimal
        /// equality ignores trailing zeros, and the stored value keeps the scale of 12.50.
        /// </summary>
        public decimal? BuySalePrice
        {
            get { return buySalePrice; }
            set
            {
                if (buySalePrice != value)
                {
                    buySalePrice = value;
                    OnPropertyChanged("BuySalePrice");
                }
            }
        }

        /// <summary>
        /// Same guard as BuySalePrice. Setting null when the field is already null raises nothing.
        /// </summary>
        public decimal? BuySavePrice
        {
            get { return buySavePrice; }
            set
            {
                if (buySavePrice != value)
                {
                    buySavePrice = value;
                    OnPropertyChanged("BuySavePrice");
                }
            }
        }
    }
}
