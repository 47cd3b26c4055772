namespace Syteria.Biz.Entity.Remote
{
    public class ShipperProductRM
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
        ///产地类型id
        /// <summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///产地类型名称
        /// <summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///规格
        /// <summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///规格名称
        /// <summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///采购体积
        /// <summary>
        public double? PurchaseVolume { get; set; }

        /// <summary>
        ///采购吨位
        /// <summary>
        public double? PurchaseTunnage { get; set; }

        /// <summary>
        ///平均采购价
        /// <summary>
        public double? PurchaseAvgPrice { get; set; }

        /// <summary>
        ///采购价
        /// <summary>
        public double? PurchaseTotalPrice { get; set; }

        /// <summary>
        ///销售体积
        /// <summary>
        public double? SaleVolume { get; set; }

        /// <summary>
        ///销售吨位
        /// <summary>
        public double? SaleTunnage { get; set; }

        /// <summary>
        ///平均销售价
        /// <summary>
        public double? SaleAvgPrice { get; set; }

        /// <summary>
        ///销售价
        /// <summary>
        public double? SaleTotalPrice { get; set; }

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

        public string AddTime { get; set; }
        
        /// <summary>
        ///最后更新
        /// <summary>
        public string LastUpdateTime { get; set; }
        
    }
}
