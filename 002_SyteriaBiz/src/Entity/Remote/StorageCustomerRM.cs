namespace Syteria.Biz.Entity.Remote
{
    public class StorageCustomerRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///客户名称
        /// <summary>
        public string CustomName { get; set; }

        /// <summary>
        ///联系电话
        /// <summary>
        public string CustomPhone { get; set; }

        /// <summary>
        ///客户地址
        /// <summary>
        public string Address { get; set; }

        /// <summary>
        ///备注
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///采购总单数
        /// <summary>
        public long? ObtainCount { get; set; }

        /// <summary>
        ///采购总体积
        /// <summary>
        public double? ObtainVolume { get; set; }

        /// <summary>
        ///采购总吨位
        /// <summary>
        public double? ObtainTunnage { get; set; }

        /// <summary>
        ///最后采购时间
        /// <summary>
        public string ObtainLastTime { get; set; }
        
    }
}
