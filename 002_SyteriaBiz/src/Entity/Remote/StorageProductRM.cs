namespace Syteria.Biz.Entity.Remote
{
    public class StorageProductRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///收购点ID
        /// <summary>
        public long? StorageId { get; set; }

        /// <summary>
        ///收购点名称
        /// <summary>
        public string StorageName { get; set; }

        /// <summary>
        ///客户ID
        /// <summary>
        public long? StorageCustomId { get; set; }

        /// <summary>
        ///客户名称
        /// <summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        ///产品标识
        /// <summary>
        public string Tag { get; set; }

        /// <summary>
        ///产地类型ID
        /// <summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///产地类型名称
        /// <summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///规格ID
        /// <summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///规格名称
        /// <summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///体积
        /// <summary>
        public double? Volume { get; set; }

        /// <summary>
        ///平均体积
        /// <summary>
        public double? SingleVolume { get; set; }

        /// <summary>
        ///数量
        /// <summary>
        public long? Amount { get; set; }

        public string AddTime { get; set; }

        /// <summary>
        ///最后更新时间
        /// <summary>
        public string LastUpdateTime { get; set; }
        
    }
}
