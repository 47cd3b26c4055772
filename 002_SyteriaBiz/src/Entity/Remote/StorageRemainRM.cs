/*
 * Remaining stock for one combination of storage point, customer and product type, sample and
 * specification, with volume, average single volume, amount and tonnage. It is the row type of the
 * page held in StorageRemainRootRM, whose Sum fields carry the totals.
 */
namespace Syteria.Biz.Entity.Remote
{
    /// <summary>
    /// Each id sits beside its name in a separate field, and nothing here keeps the pair
    /// consistent.
    /// </summary>
    public class StorageRemainRM
    {
        public long? StorageId { get; set; }

        public string StorageName { get; set; }

        public long? StorageCustomId { get; set; }

        public string StorageCustomName { get; set; }

        /// <summary>
        /// Carried on each row, so a listing shows the customer phone without a separate lookup.
        /// </summary>
        public string StorageCustomPhone { get; set; }

        public long? ProductTypeId { get; set; }

        public string ProductTypeName { get; set; }

        public long? ProductSampleId { get; set; }

        public string ProductSampleName { get; set; }

        /// <summary>
        /// Together with the storage, customer, type and sample ids, this identifies the stock a
        /// row describes.
        /// </summary>
        public long? ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        /// <summary>
        ///产品单位过磅后过去的Unit
        /// <summary>
        public string ProductUnit { get; set; }

        /// <summary>
        ///过磅后体积
        /// <summary>
        public double? Volume { get; set; }

        /// <summary>
        ///平均单个大蒜 (体积)
        /// <summary>
        public double? SingleVolume { get; set; }

        /// <summary>
        ///剩余数量
        /// <summary>
        public long? Amount { get; set; }

        /// <summary>
        ///剩余吨位
        /// <summary>
        public double? Tunnage { get; set; }
        
    }
}
