/*
 * Carries one day's business count and volume, keyed by month and day with no year.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class HomeDayBizCountRM
    {
        public int? Month { get; set; }

        public int? Day { get; set; }

        public long? BizCount { get; set; }

        public double? BizVolume { get; set; }
    }
}
