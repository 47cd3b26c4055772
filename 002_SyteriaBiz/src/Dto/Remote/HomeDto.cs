/*
 * Shapes a summary figure set. HomeDto holds totals of volume, price, average price, count and
 * tonnage for today, yesterday and the year. It refers to the three smaller types for its list
 * entries: daily unit prices, daily counts and volumes, and per-specification volumes.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// Identifies a day only by Month and Day; there is no year field.
    /// </summary>
    public class HomeDayBizCountDto : BaseDto
    {
        public int Month { get; set; }

        public int Day { get; set; }

        public long BizCount { get; set; }

        public double BizVolume { get; set; }
    }

    public class HomeDayUnitPriceDto : BaseDto
    {
        public int Month { get; set; }

        public int Day { get; set; }

        public double UnitPrice { get; set; }
    }

    public class HomeDto : BaseDto
    {
        public double ToDayTotalVolume { get; set; }

        public double ToDayTotalPrice { get; set; }

        public double ToDayAvgPrice { get; set; }

        public long ToDayTotalCount { get; set; }

        public double ToDayTotalTunnage { get; set; }

        public double YesterdayTotalVolume { get; set; }

        public double YesterdayTotalPrice { get; set; }

        public double YesterdayAvgPrice { get; set; }

        public long YesterdayTotalCount { get; set; }

        public double YesterdayTotalTunnage { get; set; }

        public double YearTotalVolume { get; set; }

        public double YearTotalPrice { get; set; }

        public double YearAvgPrice { get; set; }

        public long YearTotalCount { get; set; }

        public double YearTotalTunnage { get; set; }

        /// <summary>
        /// No constructor creates these five lists, so each is null on a new instance until
        /// assigned.
        /// </summary>
        public List<HomeDayUnitPriceDto> WeekDayUnitPriceList { get; set; }

        public List<HomeDayBizCountDto> LastDayBizCountList { get; set; }

        public List<HomeSpecVolumeDto> TodaySpecPurchaseVolumeList { get; set; }

        public List<HomeSpecVolumeDto> YesterdaySpecPurchaseVolumeList { get; set; }

        public List<HomeSpecVolumeDto> YesterdaySpecSaleVolumeList { get; set; }
    }

    /// <summary>
    /// Holds one volume figure per specification ID and name.
    /// </summary>
    public class HomeSpecVolumeDto : BaseDto
    {
        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double Volume { get; set; }
    }
}
