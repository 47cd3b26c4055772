/*
 * Carries edits to a stock deposit. The header has its Id, storage customer, obtain time, product
 * type, sample and description. Each item line has its own Id, spec, unit, single volume, count
 * and storage.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// All IDs here are plain long, so an unset one reads as 0 rather than null.
    /// </summary>
    public class ModifyStorageOrderObtainDto : BaseDto
    {
        public long Id { get; set; }
        public long StorageCustomId { get; set; }

        public string StorageCustomName { get; set; }

        public string StorageCustomPhone { get; set; }

        public string ObtainTime { get; set; }

        public long ProductTypeId { get; set; }

        public string ProductTypeName { get; set; }

        public long ProductSampleId { get; set; }

        public string ProductSampleName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// No constructor fills this list, so it is null on a new instance.
        /// </summary>
        public List<ModifyStorageOrderObtainItemDto> StorageOrderObtainItemDtoList { get; set; }
    }

    public class ModifyStorageOrderObtainItemDto : BaseDto
    {
        public long Id { get; set; }

        public long ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        public string ProductUnit { get; set; }

        public double ObtainSingleVolume { get; set; }

        public long ObtainAmount { get; set; }

        public long StorageId { get; set; }

        public string StorageName { get; set; }
    }
}
