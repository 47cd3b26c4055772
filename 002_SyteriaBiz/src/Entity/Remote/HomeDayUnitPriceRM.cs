/*
 * Carries one day's unit price, keyed by month and day with no year.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class HomeDayUnitPriceRM
    {
        public int? Month { get; set; }

        public int? Day { get; set; }

        public double? UnitPrice { get; set; }
    }
}
