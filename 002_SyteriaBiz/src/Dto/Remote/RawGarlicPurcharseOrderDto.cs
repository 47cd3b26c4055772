/*
 * Holds a raw garlic purchase order as a header plus weighed item lines. The header carries order
 * number, integer status and source, totals, farmer, shipper, farm type, purchaser ID, serial
 * number and add time. Each line gives rough, tare and net volume, TonNumber, unit price, price
 * and PoundBottom.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// No member here computes NetVolume, TonNumber or Price from the other weights; each is stored
    /// as given.
    /// </summary>
    public class RawGarlicPurchaseOrderItemDto : BaseDto
    {
        public long Id { get; set; }

        public double Price { get; set; }

        public double RoughVolume { get; set; }

        public double TareVolume { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double TonNumber { get; set; }

        public double NetVolume { get; set; }

        public double UnitPrice { get; set; }

        public double PoundBottom { get; set; }
    }

    public class RawGarlicPurchaseOrderDto : BaseDto
    {
        public long Id { get; set; }

        public long ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderNumber { get; set; }

        public int Status { get; set; }

        public double TotalVolume { get; set; }

        public double TotalPrice { get; set; }

        public string FarmerName { get; set; }

        public string FarmerPhone { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public long PurchaserId { get; set; }

        public int Source { get; set; }

        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        public string AddTime { get; set; }

        /// <summary>
        /// Creates an empty item list, so a new order can take lines directly.
        /// </summary>
        public RawGarlicPurchaseOrderDto()
        {
            RawGarlicPurchaseOrderItemList = new List<RawGarlicPurchaseOrderItemDto>();
        }

        public List<RawGarlicPurchaseOrderItemDto> RawGarlicPurchaseOrderItemList { get; set; }
    }
}
