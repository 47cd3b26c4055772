using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class ModifyStorageOrderTakeRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     仓储客户Id
        /// </summary>
        public long? StorageCustomId { get; set; }

        /// <summary>
        ///     仓储客户名称
        /// </summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        ///     交易时间
        /// </summary>
        public string TakeTime { get; set; }

        /// <summary>
        ///     备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     产品类型Id
        /// </summary>
        public long? ProductTypeId { get; set; }

        /// <summary>
        ///     产品类型名称
        /// </summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        ///     产品样式Id
        /// </summary>
        public long? ProductSampleId { get; set; }

        /// <summary>
        ///     产品样式名称
        /// </summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        ///     提货订单明细
        /// </summary>
        public List<ModifyStorageOrderTakeItemRM> StorageOrderTakeItemDtoList { get; set; }
    }
}
