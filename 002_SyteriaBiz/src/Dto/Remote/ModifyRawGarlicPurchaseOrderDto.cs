/*
 * Carries edits to a raw garlic purchase order. The header has nullable IDs, shipper, farmer and
 * order time. The weighed item lines give rough, tare and net volume, unit price and PoundBottom.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class ModifyRawGarlicPurchaseOrderDto : BaseDto
    {
        public long? Id { get; set; }

        public long? ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderTime { get; set; }

        public string FarmerPhone { get; set; }

        public string FarmerName { get; set; }

        public long? FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        /// <summary>
        /// Creates an empty item list up front, so lines can be added at once.
        /// </summary>
        public ModifyRawGarlicPurchaseOrderDto()
        {
            RawGarlicPurchaseOrderItemList = new List<ModifyRawGarlicPurchaseOrderItemDto>();
        }

        public List<ModifyRawGarlicPurchaseOrderItemDto> RawGarlicPurchaseOrderItemList { get; set; }
    }

    /// <summary>
    /// Unlike the header, these item fields are non-nullable, so an unset Id or volume reads as 0,
    /// not null.
    /// </summary>
    public class ModifyRawGarlicPurchaseOrderItemDto : BaseDto
    {
        public long Id { get; set; }

        public double RoughVolume { get; set; }

        public double TareVolume { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double NetVolume { get; set; }

        public double UnitPrice { get; set; }

        public double PoundBottom { get; set; }
    }
}
