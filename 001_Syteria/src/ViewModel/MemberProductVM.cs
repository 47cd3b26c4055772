/*
 * 会员商品：名称、说明、是否推荐、售价与节省的金额。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 会员商品
    /// </summary>
    public class MemberProductVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Id is a string here, not a long as in the other view models. All six setters compare
        /// before assigning and notify only on a change.
        /// </summary>
        private string id;
        private string memberProductName;
        private string remark;
        private bool? recommended;
        private decimal? salePrice;
        private decimal? savePrice;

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
        /// String comparison is ordinal, so a change of letter case alone still notifies.
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set
            {
                if (remark != value)
                {
                    remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// Recommended is a nullable bool, so it has three states. Null compared with null is
        /// equal, so clearing it twice notifies only once.
        /// </summary>
        public bool? Recommended
        {
            get { return recommended; }
            set
            {
                if (recommended != value)
                {
                    recommended = value;
                    OnPropertyChanged("Recommended");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. With SalePrice at 1.0m, assigning 1.00m
        /// compares equal, so nothing is stored or notified and the old scale is kept.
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

        /// <summary>
        /// SavePrice is stored as given. Nothing here derives it from SalePrice, so the two are set
        /// independently.
        /// </summary>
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
    }
}
