/*
 * 净蒜开票的一行（一个规格）：改动单价、件数、每件重量或零头时算出总重量与总金额，
 * 再让开票单刷新总计。
 */
using Syteria.Skin.Presentation;
using System;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 净蒜收购开票的一行
    /// </summary>
    internal class PurchaseNetGarlicOrderItemVM : NotifyPropertyChanged
    {
        /// <summary>
        /// refreshSum is null when the parameterless constructor is used. Calculate then returns at
        /// once, so such a row never recomputes its own TotalVolume or Money.
        /// </summary>
        private readonly Action refreshSum;
        private double unitPrice;
        private long amount;
        private double unitVolume;
        private double remainVolume;
        private double totalVolume;
        private double money;

        public PurchaseNetGarlicOrderItemVM()
        {
        }

        /// <summary>
        /// This constructor passes the order's RefreshSum method as the callback, so every
        /// recalculation of this row also refreshes that order's totals.
        /// </summary>
        public PurchaseNetGarlicOrderItemVM(PurchaseNetGarlicOrderVM orderVM) : this(orderVM.RefreshSum)
        {
        }

        /// <summary>
        /// The constructor is protected so a subclass can supply another order's refresh.
        /// SaleNetGarlicOrderItemVM uses it with SaleNetGarlicOrderVM.RefreshSum.
        /// </summary>
        protected PurchaseNetGarlicOrderItemVM(Action refreshSum)
        {
            this.refreshSum = refreshSum;
        }

        /// <summary>
        /// 为 false 时改动不重算（载入已有订单时）
        /// </summary>
        public bool IsCalculate { get; set; } = true;

        /// <summary>
        /// 为 false 时不刷新开票单的总计（总计行自身）
        /// </summary>
        public bool IsRefreshSum { get; set; } = true;

        public long Id { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// The four inputs (UnitPrice, Amount, UnitVolume, RemainVolume) call Calculate after a
        /// real change. TotalVolume and Money do not, so setting those directly never triggers a
        /// recalculation.
        /// </summary>
        public double UnitPrice { get { return unitPrice; } set { if (unitPrice != value) { unitPrice = value; OnPropertyChanged("UnitPrice"); Calculate(); } } }

        /// <summary>
        /// 件数
        /// </summary>
        public long Amount { get { return amount; } set { if (amount != value) { amount = value; OnPropertyChanged("Amount"); Calculate(); } } }

        /// <summary>
        /// 每件重量
        /// </summary>
        public double UnitVolume { get { return unitVolume; } set { if (unitVolume != value) { unitVolume = value; OnPropertyChanged("UnitVolume"); Calculate(); } } }

        /// <summary>
        /// 零头
        /// </summary>
        public double RemainVolume { get { return remainVolume; } set { if (remainVolume != value) { remainVolume = value; OnPropertyChanged("RemainVolume"); Calculate(); } } }

        public double TotalVolume { get { return totalVolume; } set { if (totalVolume != value) { totalVolume = value; OnPropertyChanged("TotalVolume"); } } }

        public double Money { get { return money; } set { if (money != value) { money = value; OnPropertyChanged("Money"); } } }

        /// <summary>
        /// 总重量 = 件数 × 每件重量 + 零头；总金额 = 总重量 × 单价
        /// </summary>
        private void Calculate()
        {
            // With IsCalculate false, input changes are stored and announced but the results keep
            // their old values.
            if (!IsCalculate || refreshSum == null)
            {
                return;
            }
            // For example, Amount 10, UnitVolume 25.5 and RemainVolume 3.2 give 10 × 25.5 + 3.2 =
            // 258.2. With UnitPrice 4.35, Money is 258.2 × 4.35 = 1123.17.
            TotalVolume = Math.Round(Amount * UnitVolume + RemainVolume, 2, MidpointRounding.AwayFromZero);
            // Money uses the already rounded TotalVolume, so it matches the weight the row shows.
            Money = Math.Round(TotalVolume * UnitPrice, 2, MidpointRounding.AwayFromZero);
            // The refresh comes last so the order sums this row's new TotalVolume and Money.
            if (IsRefreshSum)
            {
                refreshSum();
            }
        }
    }
}
