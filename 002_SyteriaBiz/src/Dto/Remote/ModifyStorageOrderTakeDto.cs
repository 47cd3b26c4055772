/*
 * Carries edits to a stock withdrawal. The header has a nullable Id, customer, take time, product
 * type and sample. Every numeric field of the item lines is nullable.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ModifyStorageOrderTakeItemDto : BaseDto
    {
        public long? Id { get; set; }

        public long? ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        public string ProductUnit { get; set; }

        public double? TakeVolume { get; set; }

        public double? TakeSingleVolume { get; set; }

        public long? TakeAmount { get; set; }

        public long? StorageId { get; set; }

        public string StorageName { get; set; }
    }

    /// <summary>
    /// Names no base class, so it has none of the members BaseDto declares, unlike its item type.
    /// </summary>
    public class ModifyStorageOrderTakeDto
    {
        public long? Id { get; set; }

        public long? StorageCustomId { get; set; }

        public string StorageCustomName { get; set; }

        public string TakeTime { get; set; }

        public string Description { get; set; }

        public long? ProductTypeId { get; set; }

        public string ProductTypeName { get; set; }

        public long? ProductSampleId { get; set; }

        public string ProductSampleName { get; set; }

        /// <summary>
        /// Null on a new instance until assigned.
        /// </summary>
        public List<ModifyStorageOrderTakeItemDto> StorageOrderTakeItemDtoList { get; set; }
    }
}
