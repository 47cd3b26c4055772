/*
 * Carries the home dashboard figures. For each of today, yesterday and the past year it holds
 * total volume, total price, average price, trade count and tonnage. It also holds lists for the
 * last seven days and per-specification volume splits. Every scalar is nullable, so an absent
 * figure stays null rather than reading as zero. None of the lists is initialized here, so each
 * stays null until it is set.
 */
using System.Collections.Generic;
namespace Syteria.Biz.Entity.Remote
{
	public class HomeRM
	{
        #region 今日
        /// <summary>
        /// 今日交易蒜薹体积
        /// </summary>
        public double? ToDayTotalVolume
        {
			// Volume and tunnage are separate fields, and nothing here converts one into the
			// other.
			get;
			set;
		}

        /// <summary>
        /// 今日交易蒜薹总额
        /// </summary>
        public double? ToDayTotalPrice
		{
			get;
			set;
		}

        /// <summary>
        /// 今日蒜薹均价
        /// </summary>
        public double? ToDayAvgPrice
		{
			// The average is stored as received. It is not computed here from total price and
			// volume, so the three values can disagree.
			get;
			set;
		}

        /// <summary>
        /// 今日交易总次数
        /// </summary>
        public long? ToDayTotalCount
		{
			// The trade count is a long, while the volume and money figures are doubles.
			get;
			set;
		}

        /// <summary>
        /// 今日交易蒜薹总吨位
        /// </summary>
        public double? ToDayTotalTunnage
		{
			get;
			set;
		}

        #endregion

        #region 昨日

        /// <summary>
        /// 昨日交易蒜薹体积
        /// </summary>
        public double? YesterdayTotalVolume
        {
            // Yesterday's block repeats the same five measures as today's, with the same nullable
            // types.
            get;
            set;
        }

        /// <summary>
        /// 昨日交易蒜薹总额
        /// </summary>
        public double? YesterdayTotalPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 昨日蒜薹均价
        /// </summary>
        public double? YesterdayAvgPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 昨日交易总次数
        /// </summary>
        public long? YesterdayTotalCount
        {
            get;
            set;
        }

        /// <summary>
        /// 昨日交易蒜薹总吨位
        /// </summary>
        public double? YesterdayTotalTunnage
        {
            get;
            set;
        }
        #endregion

        #region 近1年

        /// <summary>
        /// 近1年交易蒜薹体积
        /// </summary>
        public double? YearTotalVolume
        {
            // The year block repeats the same five measures again, so each of the three periods
            // can be read the same way.
            get;
            set;
        }

        /// <summary>
        /// 近1年交易蒜薹总额
        /// </summary>
        public double? YearTotalPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 近1年蒜薹均价
        /// </summary>
        public double? YearAvgPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 近1年交易总次数
        /// </summary>
        public long? YearTotalCount
        {
            get;
            set;
        }

        /// <summary>
        /// 近1年交易蒜薹总吨位
        /// </summary>
        public double? YearTotalTunnage
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// 最近7天均价统计
        /// </summary>
        public List<HomeDayUnitPriceRM> WeekDayUnitPriceList
        {
            // Days are identified by month and day only, so a seven-day span that crosses a year
            // end has no year to order by.
            get;
            set;
        }
        /// <summary>
        /// 最近7天交易体积统计
        /// </summary>
        public List<HomeDayBizCountRM> LastDayBizCountList
        {
            // The summary speaks of volume, but each entry also carries a business count.
            get;
            set;
        }
        /// <summary>
        /// 今日规格分布
        /// </summary>
        public List<HomeSpecVolumeRM> TodaySpecPurchaseVolumeList
        {
            // Each entry pairs a specification id and name with a volume.
            get;
            set;
        }

        /// <summary>
        /// 昨日规格分布
        /// </summary>
        public List<HomeSpecVolumeRM> YesterdaySpecPurchaseVolumeList
        {
            get;
            set;
        }

        /// <summary>
        /// 昨日销售的蒜薹规格分布
        /// </summary>
        public List<HomeSpecVolumeRM> YesterdaySpecSaleVolumeList
        {
            // This list covers sale volumes, while the two lists above it cover purchase volumes.
            get;
            set;
        }
	}
}
