/*
 * 按规格统计的一行（原皮与净蒜、收购与出售同形；净蒜另有件数与零头）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮收购统计行
    /// </summary>
    public class RawGarlicStatisticsPurchaseInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// All members are plain auto-properties, so later changes raise no notice.
        /// </summary>
        public string SpecificationName { get; set; }

        public double TotalVolume { get; set; }

        public double TotalMoney { get; set; }

        public double AvgPrice { get; set; }

        public double TotalTunnage { get; set; }

        /// <summary>
        /// TotalBillNumber is a count and so a long, while the weights and money are doubles.
        /// </summary>
        public long TotalBillNumber { get; set; }
    }

    /// <summary>
    /// 原皮出售统计行
    /// </summary>
    public class RawGarlicStatisticsSaleInfoVM : RawGarlicStatisticsPurchaseInfoVM
    {
    }

    /// <summary>
    /// 净蒜收购统计行
    /// </summary>
    public class NetGarlicStatisticsPurchaseInfoVM : RawGarlicStatisticsPurchaseInfoVM
    {
        /// <summary>
        /// The net-garlic rows add PieceNumber and Remnant. The sale classes only rename their base
        /// and add no members.
        /// </summary>
        public long PieceNumber { get; set; }

        public double Remnant { get; set; }
    }

    /// <summary>
    /// 净蒜出售统计行
    /// </summary>
    public class NetGarlicStatisticsSaleInfoVM : NetGarlicStatisticsPurchaseInfoVM
    {
    }
}
