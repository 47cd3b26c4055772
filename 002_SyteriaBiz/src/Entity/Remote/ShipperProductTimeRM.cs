namespace Syteria.Biz.Entity.Remote
{
    public class ShipperProductTimeRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///客户id
        /// <summary>
        public long? ShipperId { get; set; }

        /// <summary>
        ///客户名称
        /// <summary>
        public string ShipperName { get; set; }

        /// <summary>
        ///规格
        /// <summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///规格名称
        /// <summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///剩余体积
        /// <summary>
        public double? RemainVolume { get; set; }

        /// <summary>
        ///剩余吨位
        /// <summary>
        public double? RemainTunnage { get; set; }

        /// <summary>
        ///平均采购价
        /// <summary>
        public double? RemainAvgPrice { get; set; }

        /// <summary>
        ///剩余价值
        /// <summary>
        public double? RemainTotalPrice { get; set; }
        
    }
}
