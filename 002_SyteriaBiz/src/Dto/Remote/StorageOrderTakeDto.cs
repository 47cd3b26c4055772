using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class StorageOrderTakeItemDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        public long OrderTakeId { get; set; }

        /// <summary>
        /// 关联的产品规格Id
        /// </summary>
        public long ProductSpecId { get; set; }

        /// <summary>
        /// 产品规格名称
        /// </summary>
        public string ProductSpecName { get; set; }

        /// <summary>
        /// 产品单位
        /// </summary>
        public string ProductUnit { get; set; }

        /// <summary>
        /// 提货体积
        /// </summary>
        public double TakeVolume { get; set; }

        /// <summary>
        /// 提货单体积
        /// </summary>
        public double TakeSingleVolume { get; set; }

        /// <summary>
        /// 提货数量
        /// </summary>
        public long TakeAmount { get; set; }

        /// <summary>
        /// 删除标识符
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public long StorageId { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StorageName { get; set; }
    }

    public class StorageOrderTakeDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 流水单号
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// 货主Id
        /// </summary>
        public long StorageCustomId { get; set; }

        /// <summary>
        /// 货主名称
        /// </summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        /// 货主联系电话
        /// </summary>
        public string StorageCustomPhone { get; set; }

        /// <summary>
        /// 提货时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string TakeTime { get; set; }

        /// <summary>
        /// 体积总计
        /// </summary>
        public double TakeTotalVolume { get; set; }

        /// <summary>
        /// 数量总计
        /// </summary>
        public long TakeTotalAmount { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public int Source { get; set; }

        /// <summary>
        /// 关联的期货种类Id
        /// </summary>
        public long ProductTypeId { get; set; }

        /// <summary>
        /// 期货种类名称
        /// </summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        /// 关联的期货样本Id
        /// </summary>
        public long ProductSampleId { get; set; }

        /// <summary>
        /// 期货样本名称
        /// </summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public long StorageId { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StorageName { get; set; }

        /// <summary>
        /// 状态（1：已出库，2：备货中）
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 入库订单详单列表
        /// </summary>
        public List<StorageOrderTakeItemDto> StorageOrderTakeItemDtoList { get; set; }
    }
}
