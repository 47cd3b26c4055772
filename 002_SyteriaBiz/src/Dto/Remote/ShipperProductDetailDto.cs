using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ShipperProductDetailDto : BaseDto
    {
        /// <summary>
        /// 货主Id
        /// </summary>
        public long ShipperId { get; set; }

        /// <summary>
        /// 货主名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        /// 品种Id
        /// </summary>
        public long FarmTypeId { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string FarmTypeName { get; set; }

        public List<ShipperProductDto> ShipperProductList { get; set; }

        public ShipperProductDetailDto()
        {
        }
    }

    public class ShipperProductDto
    {
        public long Id { get; set; }

        /// <summary>
        /// 货主Id
        /// </summary>
        public long ShipperId { get; set; }

        /// <summary>
        /// 货主名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        /// 品种Id
        /// </summary>
        public long FarmTypeId { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecificationId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 采购体积
        /// </summary>
        public double PurchaseVolume { get; set; }
        
        /// <summary>
        /// 采购体积吨数
        /// </summary>
        public double PurchaseTunnage { get; set; }
        
        /// <summary>
        /// 采购平均单价
        /// </summary>
        public double PurchaseAvgPrice { get; set; }
        
        /// <summary>
        /// 采购总金额
        /// </summary>
        public double PurchaseTotalPrice { get; set; }
        
        /// <summary>
        /// 销售体积
        /// </summary>
        public double SaleVolume { get; set; }
        
        /// <summary>
        /// 销售体积吨数
        /// </summary>
        public double SaleTunnage { get; set; }
        
        /// <summary>
        /// 销售平均单价
        /// </summary>
        public double SaleAvgPrice { get; set; }
        
        /// <summary>
        /// 销售总价格
        /// </summary>
        public double SaleTotalPrice { get; set; }
       
        /// <summary>
        /// 剩余体积
        /// </summary>
        public double RemainVolume { get; set; }
        
        /// <summary>
        /// 剩余体积吨数
        /// </summary>
        public double RemainTunnage { get; set; }
        
        /// <summary>
        /// 剩余平均单价
        /// </summary>
        public double RemainAvgPrice { get; set; }
        
        /// <summary>
        /// 剩余总价格
        /// </summary>
        public double RemainTotalPrice { get; set; }
        
        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }
        
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }
    }
}
