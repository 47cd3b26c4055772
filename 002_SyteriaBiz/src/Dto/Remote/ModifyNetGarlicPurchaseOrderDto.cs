/*
 * Carries edits to a net garlic purchase order. The header has nullable IDs plus shipper, farmer,
 * order time and serial number. Each item line has its own nullable Id, amount, single volume,
 * spec, remnant volume and unit price.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ModifyNetGarlicPurchaseOrderDto : BaseDto
    {
        public long? Id { get; set; }

        public long? ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderTime { get; set; }

        public string FarmerPhone { get; set; }

        public string FarmerName { get; set; }

        public long? FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Creates an empty item list, so lines can be appended right after construction.
        /// </summary>
        public ModifyNetGarlicPurchaseOrderDto()
        {
            NetGarlicPurchaseOrderItemList = new List<ModifyNetGarlicPurchaseOrderItemDto>();
        }

        public List<ModifyNetGarlicPurchaseOrderItemDto> NetGarlicPurchaseOrderItemList { get; set; }
    }

    /// <summary>
    /// Every numeric field here is nullable, so each can be left null instead of defaulting to 0.
    /// </summary>
    public class ModifyNetGarlicPurchaseOrderItemDto : BaseDto
    {
        public long? Id { get; set; }

        public long? Amount { get; set; }

        public double? SingleVolume { get; set; }

        public long? SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// 剩余斤重
        /// </summary>
        public double? RemnantVolume { get; set; }

        public double? UnitPrice { get; set; }
    }
}
