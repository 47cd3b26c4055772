/*
 * Carries one buyer with nullable business totals: count, volume, money, and last business time as
 * a string.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class BuyerRM
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public string Description { get; set; }

        public long? BizCount { get; set; }

        public double? BizVolume { get; set; }

        public double? BizMoney { get; set; }

        public string BizLastTime { get; set; }

        /// <summary>
        /// Enabled is a nullable bool, so null is a third state beside true and false.
        /// </summary>
        public bool? Enabled { get; set; }
    }
}
