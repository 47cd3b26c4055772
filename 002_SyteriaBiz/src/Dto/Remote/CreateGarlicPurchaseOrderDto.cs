/*
 * Describes a net garlic purchase order as a header for shipper, farmer and farm type, plus a list
 * of priced line items. Both header and items derive from BaseDto, so each also carries Code,
 * Mistake and Flag. Only the item properties have JsonProperty names, so header names follow the
 * serializer settings in use.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class CreateNetGarlicPurchaseOrderDto : BaseDto
    {
        public CreateNetGarlicPurchaseOrderDto()
        {
            // Creating the list here lets callers add items at once, and a payload that omits the
            // list leaves it empty rather than null.
            this.NetGarlicPurchaseOrderItemList = new List<CreateNetGarlicPurchaseOrderItemDto>();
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
        
        /// <summary>
        /// 收获时间
        /// </summary>
        public string OrderTime { get; set; }

        public string FarmerName { get; set; }

        /// <summary>
        /// 种植地
        /// </summary>
        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string SerialNumber { get; set; }

        public List<CreateNetGarlicPurchaseOrderItemDto> NetGarlicPurchaseOrderItemList { get; set; }
    }

    /// <summary>
    /// Each item's volume, specification and price fields serialize under the lowerCamel names
    /// given in its attributes, for example SingleVolume as "singleVolume".
    /// </summary>
    public class CreateNetGarlicPurchaseOrderItemDto : BaseDto
    {
        /// <summary>
        /// 数量(采购总数量)
        /// </summary>	
        [JsonProperty("amount")]
        public long Amount { get; set; }

        /// <summary>
        /// 实际体积(过磅后的 平均一个物品 的体积 单位:升)
        /// </summary>
        [JsonProperty("singleVolume")]
        public double SingleVolume { get; set; }

        [JsonProperty("specificationId")]
        public long SpecificationId { get; set; }

        [JsonProperty("specificationName")]
        public string SpecificationName { get; set; }

        [JsonProperty("remnantVolume")]
        public double RemnantVolume { get; set; }

        /// <summary>
        /// A double, so a price such as 0.1 is held only approximately.
        /// </summary>
        [JsonProperty("unitPrice")]
        public double UnitPrice { get; set; }
    }
}
