/*
 * Carries edits to a net garlic sale order. The header has nullable IDs, buyer, shipper, order
 * time and serial number. Each item line has a nullable Id, amount, single volume, spec, remnant
 * volume and unit price.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ModifyNetGarlicSaleOrderDto : BaseDto
    {
        public long? Id { get; set; }

        public long? ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderTime { get; set; }

        public string BuyerPhone { get; set; }

        public string BuyerName { get; set; }

        public long? FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Starts with an empty item list, so lines can be appended without a null check.
        /// </summary>
        public ModifyNetGarlicSaleOrderDto()
        {
            NetGarlicSaleOrderItemList = new List<ModifyNetGarlicSaleOrderItemDto>();
        }

        public List<ModifyNetGarlicSaleOrderItemDto> NetGarlicSaleOrderItemList { get; set; }
    }

    /// <summary>
    /// All numeric fields are nullable, so a null value and 0 stay distinguishable.
    /// </summary>
    public class ModifyNetGarlicSaleOrderItemDto : BaseDto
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
