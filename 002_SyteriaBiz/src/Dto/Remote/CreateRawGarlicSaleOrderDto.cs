/*
 * Holds the input for one raw garlic sale order. The header names the shipper, buyer, farm type,
 * order time and serial number. A list of weighed item lines carries rough, tare and net volume,
 * unit price and PoundBottom for each line.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class CreateRawGarlicSaleOrderDto : BaseDto
    {
        public long ShipperId { get; set; }

        public string ShipperName { get; set; }

        public string OrderTime { get; set; }

        public long BuyerId { get; set; }

        public string BuyerName { get; set; }

        public string BuyerPhone { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Creates an empty item list, so lines can be added to a new order without a null check. A
        /// caller can still assign null through the setter.
        /// </summary>
        public CreateRawGarlicSaleOrderDto()
        {
            RawGarlicSaleOrderItemList = new List<CreateRawGarlicSaleOrderItemDto>();
        }

        public List<CreateRawGarlicSaleOrderItemDto> RawGarlicSaleOrderItemList { get; set; }
    }

    public class CreateRawGarlicSaleOrderItemDto : BaseDto
    {
        public double RoughVolume { get; set; }

        public double TareVolume { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double NetVolume { get; set; }

        public double UnitPrice { get; set; }

        public double PoundBottom { get; set; }
    }
}
