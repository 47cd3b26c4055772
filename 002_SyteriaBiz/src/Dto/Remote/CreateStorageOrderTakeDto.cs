/*
 * Describes a stock withdrawal. The header identifies the storage customer, take time, product
 * type and sample. Each item line gives a spec, the volume and count taken, and the storage it
 * comes from.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// An item line keeps a total TakeVolume and a per-unit TakeSingleVolume alongside TakeAmount.
    /// Nothing here computes one of the three from the others.
    /// </summary>
    public class CreateStorageOrderTakeItemDto : BaseDto
    {
        public long ProductSpecId { get; set; }

        public string ProductSpecName { get; set; }

        public string ProductUnit { get; set; }

        public double TakeVolume { get; set; }

        /// <summary>
        /// 取走单重
        /// </summary>
        public double TakeSingleVolume { get; set; }

        public long TakeAmount { get; set; }

        public long StorageId { get; set; }

        public string StorageName { get; set; }
    }

    /// <summary>
    /// The header IDs here are nullable, so an unset one reads as null rather than 0. The obtain
    /// DTO uses plain long IDs instead.
    /// </summary>
    public class CreateStorageOrderTakeDto : BaseDto
    {
        /// <summary>
        /// 存货客户编号
        /// </summary>
        public long? StorageCustomId { get; set; }

        /// <summary>
        /// 存货客户名称
        /// </summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        /// 取货时间
        /// </summary>
        public string TakeTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 库存商品类型编号
        /// </summary>
        public long? ProductTypeId { get; set; }

        /// <summary>
        /// 库存商品类型名称
        /// </summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        /// 库存商品样式编号
        /// </summary>
        public long? ProductSampleId { get; set; }

        /// <summary>
        /// 库存商品样式名称
        /// </summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        /// No constructor creates this list, so it stays null until assigned.
        /// </summary>
        public List<CreateStorageOrderTakeItemDto> StorageOrderTakeItemDtoList { get; set; }
    }
}
