/*
 * Describes a stock deposit. The header names the storage customer, obtain time, product type and
 * sample, plus a description. Each item line records a spec, its unit, single volume, count and
 * the storage it goes to.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class CreateStorageOrderObtainItemDto : BaseDto
    {
        public long ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        public string ProductUnit { get; set; }

        public double ObtainSingleVolume { get; set; }

        public long ObtainAmount { get; set; }

        public long StorageId { get; set; }

        public string StorageName { get; set; }
    }

    public class CreateStorageOrderObtainDto : BaseDto
    {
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
        /// No constructor sets this list, so it is null on a new instance until assigned. The order
        /// DTOs, by contrast, create their item list up front.
        /// </summary>
        public List<CreateStorageOrderObtainItemDto> StorageOrderObtainItemDtoList { get; set; }
    }
}
