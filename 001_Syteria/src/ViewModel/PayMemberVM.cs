/*
 * 会员支付：支付订单、二维码地址、支付状态（1为已支付）和关闭倒计时。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 会员支付
    /// </summary>
    public class PayMemberVM : NotifyPropertyChanged
    {
        /// <summary>
        /// There is one backing field per property. Each setter writes the field and raises
        /// PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        private string id;
        private string sn;
        private string memberProductId;
        private string memberProductName;
        /// <summary>
        /// The prices are nullable so Reset can blank them. A view can then show nothing instead of
        /// a zero price.
        /// </summary>
        private decimal? salePrice;
        private decimal? savePrice;
        private string payUrl;
        /// <summary>
        /// Status and closeTime are plain ints, so their cleared state in Reset is 0, not null.
        /// </summary>
        private int status;
        private int closeTime;

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string Sn
        {
            get { return sn; }
            set
            {
                if (sn != value)
                {
                    sn = value;
                    OnPropertyChanged("Sn");
                }
            }
        }

        public string MemberProductId
        {
            get { return memberProductId; }
            set
            {
                if (memberProductId != value)
                {
                    memberProductId = value;
                    OnPropertyChanged("MemberProductId");
                }
            }
        }

        public string MemberProductName
        {
            get { return memberProductName; }
            set
            {
                if (memberProductName != value)
                {
                    memberProductName = value;
                    OnPropertyChanged("MemberProductName");
                }
            }
        }

        /// <summary>
        /// Comparing decimal? values is lifted: null and a number compare unequal. For example,
        /// going from 5 to null raises a notice, while null to null does not.
        /// </summary>
        public decimal? SalePrice
        {
            get { return salePrice; }
            set
            {
                if (salePrice != value)
                {
                    salePrice = value;
                    OnPropertyChanged("SalePrice");
                }
            }
        }

        public decimal? SavePrice
        {
            get { return savePrice; }
            set
            {
                if (savePrice != value)
                {
                    savePrice = value;
                    OnPropertyChanged("SavePrice");
                }
            }
        }

        public string PayUrl
        {
            get { return payUrl; }
            set
            {
                if (payUrl != value)
                {
                    payUrl = value;
                    OnPropertyChanged("PayUrl");
                }
            }
        }

        public int Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Nothing in this class counts CloseTime down. Whoever changes it gets one notice for each
        /// different value assigned.
        /// </summary>
        public int CloseTime
        {
            get { return closeTime; }
            set
            {
                if (closeTime != value)
                {
                    closeTime = value;
                    OnPropertyChanged("CloseTime");
                }
            }
        }

        /// <summary>
        /// 清空上一次的订单
        /// </summary>
        public void Reset()
        {
            // Reset goes through the property setters, not the fields, so each cleared value
            // raises PropertyChanged. A value already cleared stays silent; for example, Status
            // already at 0 gives no notice.
            Id = null;
            Sn = null;
            MemberProductId = null;
            MemberProductName = null;
            SalePrice = null;
            SavePrice = null;
            // Clearing PayUrl removes the previous order's pay address from whatever is bound to
            // it.
            PayUrl = null;
            Status = 0;
            CloseTime = 0;
        }
    }
}
