/*
 * One statistics row for an obtain time, product and storage point, giving obtain totals, take
 * totals and a remaining amount. It is the row type of StorageStatisticsRootRM's page, whose
 * TotalSum fields hold the overall figures.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class StorageStatisticsRM
    {
        public string ObtainTime { get; set; }

        public long? ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        public long? ProductTypeId { get; set; }

        public string ProductTypeName { get; set; }

        public long? ProductSampleId { get; set; }

        public string ProductSampleName { get; set; }

        public string ProductUnit { get; set; }

        public long? StorageId { get; set; }

        public string StorageName { get; set; }

        /// <summary>
        /// Stored as received; this class does not compute it from the obtain and take amounts.
        /// </summary>
        public long? RemainTotalAmount { get; set; }

        public double? ObtainTotalVolume { get; set; }

        public double? ObtainTotalTunnage { get; set; }

        public long? ObtainTotalAmount { get; set; }

        /// <summary>
        /// The take figures mirror the obtain figures as volume, tonnage and amount.
        /// </summary>
        public double? TakeTotalVolume { get; set; }

        public double? TakeTotalTunnage { get; set; }

        public long? TakeTotalAmount { get; set; }
        
    }
}
