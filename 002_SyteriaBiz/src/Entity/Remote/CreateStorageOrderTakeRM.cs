using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CreateStorageOrderTakeRM
    {
        /// <summary>
        /// 库管姓名ID，必填
        /// </summary>
        public long? StorageCustomId { get; set; }

        /// <summary>
        /// 库管姓名，必填
        /// </summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        /// 出库时间，必填，格式： yyyyMMdd
        /// </summary>
        public string TakeTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 种类ID，必填
        /// </summary>
        public long? ProductTypeId { get; set; }

        /// <summary>
        /// 种类名称
        /// </summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        /// 样本ID
        /// </summary>
        public long? ProductSampleId { get; set; }

        /// <summary>
        /// 样本名称
        /// </summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        /// 出库项目
        /// </summary>
        public List<CreateStorageOrderTakeItemRM> StorageOrderTakeItemDtoList { get; set; }
    }
}
