namespace Syteria.Biz.Entity.Remote
{
    public class StorageOrderTakeItemRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///订单主表ID
        /// <summary>
        public long? OrderTakeId { get; set; }

        /// <summary>
        ///产品规格ID
        /// <summary>
        public long? ProductSpecId { get; set; }

        /// <summary>
        ///产品规格名称
        /// <summary>
        public string ProductSpecName { get; set; }

        /// <summary>
        ///产品单位过磅后过去的Unit
        /// <summary>
        public string ProductUnit { get; set; }

        /// <summary>
        /// 过磅后体积 体积计算方式 Volume = Amount * SingleVolume
        /// <summary>
        public double? TakeVolume { get; set; }

        /// <summary>
        ///过磅后的 平均一个物品(瓣) 的体积(升)  体积计算方式 Volume = Amount * SingleVolume
        /// <summary>
        public double? TakeSingleVolume { get; set; }

        /// <summary>
        ///数量
        /// <summary>
        public long? TakeAmount { get; set; }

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
        ///采购位置ID
        /// <summary>
        public long? StorageId { get; set; }

        /// <summary>
        ///采购位置名称
        /// <summary>
        public string StorageName { get; set; }
        
    }
}
