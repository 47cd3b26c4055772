/*
 * Holds a net garlic sale order as a header plus item lines. The header has order number, integer
 * status and source, totals, buyer, shipper, farm type, purchaser ID, serial number and add time.
 * Each line gives amount, single volume, volume, remnant volume, unit price and price.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// Nothing here derives Price or Volume from the other item fields; each value is set on its
    /// own.
    /// </summary>
    public class NetGarlicSaleOrderItemDto : BaseDto
    {
        public long Id { get; set; }

        public double Price { get; set; }

        public long Amount { get; set; }

        public double SingleVolume { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double Volume { get; set; }

        /// <summary>
        /// 剩余斤重
        /// </summary>
        public double RemnantVolume { get; set; }

        public double UnitPrice { get; set; }

        public string AddTime { get; set; }
    }

    /// <summary>
    /// Status and Source are integer codes whose values are not defined here.
    /// </summary>
    public class NetGarlicSaleOrderDto : BaseDto
    {
        public long Id { get; set; }

        public long ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderNumber { get; set; }

        public int Status { get; set; }

        public double TotalVolume { get; set; }

        public double TotalPrice { get; set; }

        public string BuyerName { get; set; }

        public string BuyerPhone { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public long PurchaserId { get; set; }

        public int Source { get; set; }

        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        public string AddTime { get; set; }

        /// <summary>
        /// Starts every instance with an empty item list.
        /// </summary>
        public NetGarlicSaleOrderDto()
        {
            NetGarlicSaleOrderItemList = new List<NetGarlicSaleOrderItemDto>();
        }

        public List<NetGarlicSaleOrderItemDto> NetGarlicSaleOrderItemList { get; set; }
    }
}
