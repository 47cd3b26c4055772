using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class StorageOrderObtainRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///订单号
        /// <summary>
        public string OrderNumber { get; set; }

        /// <summary>
        ///交易客户
        /// <summary>
        public long? StorageCustomId { get; set; }

        /// <summary>
        ///客户名称
        /// <summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        ///客户手机
        /// <summary>
        public string StorageCustomPhone { get; set; }

        /// <summary>
        ///收购时间
        /// <summary>
        public string ObtainTime { get; set; }

        /// <summary>
        ///总体积 订单中所有商品的体积和
        /// <summary>
        public double? ObtainTotalVolume { get; set; }

        /// <summary>
        ///总数量 订单中所有商品数量和
        /// <summary>
        public long? ObtainTotalAmount { get; set; }

        /// <summary>
        ///是否删除
        /// <summary>
        public bool? Deleted { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }

        /// <summary>
        ///最后更新时间
        /// <summary>
        public string LastUpdateTime { get; set; }
        
        /// <summary>
        ///来源 1:手工录入 2:昂贵网 3:其他
        /// <summary>
        public int? Source { get; set; }

        /// <summary>
        ///产品品类ID
        /// <summary>
        public long? ProductTypeId { get; set; }

        /// <summary>
        ///产品品类名称 江苏蒜
        /// <summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        ///产品名称ID
        /// <summary>
        public long? ProductSampleId { get; set; }

        /// <summary>
        ///产品名称名称
        /// <summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        ///收购点ID
        /// <summary>
        public long? StorageId { get; set; }

        /// <summary>
        ///收购点名称
        /// <summary>
        public string StorageName { get; set; }

        /// <summary>
        ///状态 0.正常 1.结账 2.关闭
        /// <summary>
        public int? Status { get; set; }

        /// <summary>
        ///备注
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///收购详情
        /// <summary>
        public List<StorageOrderObtainItemRM> StorageOrderObtainItemDtoList { get; set; }
        
    }
}
