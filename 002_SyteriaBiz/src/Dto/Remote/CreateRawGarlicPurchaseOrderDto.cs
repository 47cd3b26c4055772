/*
 * Describes a raw garlic purchase order as a shipper, farmer and farm type header plus line items
 * that record rough, tare and net volume, PoundBottom and unit price. Both classes derive from
 * BaseDto and carry Code, Mistake and Flag. No property has a JsonProperty attribute, so every
 * name follows the serializer settings in use.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class CreateRawGarlicPurchaseOrderDto : BaseDto
    {
        public CreateRawGarlicPurchaseOrderDto()
        {
            // An empty list from construction lets items be added at once and keeps it non-null
            // when a payload omits it.
            this.RawGarlicPurchaseOrderItemList = new List<CreateRawGarlicPurchaseOrderItemDto>();
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long ShipperId { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string ShipperName { get; set; }

        public string FarmerPhone { get; set; }
        
        public string OrderTime { get; set; }

        public string FarmerName { get; set; }

        /// <summary>
        /// 种植地
        /// </summary>
        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Each entry is one specification line of the order.
        /// </summary>
        public List<CreateRawGarlicPurchaseOrderItemDto> RawGarlicPurchaseOrderItemList { get; set; }
    }

    /// <summary>
    /// RoughVolume, TareVolume and NetVolume are set independently, and nothing in this class
    /// derives one from the others.
    /// </summary>
    public class CreateRawGarlicPurchaseOrderItemDto : BaseDto
    {
        /// <summary>
        /// 毛体积(过磅后的 平均一个物品 的体积 单位:升)
        /// </summary>
        public double RoughVolume { get; set; }
        /// <summary>
        /// 皮体积
        /// </summary>
        public double TareVolume { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public long SpecificationId { get; set; }
        /// <summary>
        /// Sent alongside SpecificationId, and nothing here keeps the two consistent.
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 净体积
        /// </summary>
        public double NetVolume { get; set; }

        /// <summary>
        /// 用于计算最后金额的体积  (PoundBottom * Amount)  
        /// </summary>
        public double PoundBottom { get; set; }

        /// <summary>
        /// 单价 没有单价 0
        /// </summary>
        public double UnitPrice { get; set; }
    }
}
