/*
 * A flat row that joins one raw garlic purchase order to one of its item lines. OrderId and
 * OrderItemId locate the line. It also carries shipper, farm, time, farm type, spec, TonNumber,
 * unit price, volume and price.
 */
namespace Syteria.Biz.Dto.Remote
{
    /// <summary>
    /// 机动蒜列表信息
    /// </summary>
    public class RawGarlicPurchaserListInfoDto : BaseDto
    {
        public long OrderId { get; set; }

        public long OrderItemId { get; set; }

        public string ShipperName { get; set; }

        public string OrderNumber { get; set; }

        public string FarmName { get; set; }

        public string OrderTime { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double TonNumber { get; set; }

        public double UnitPrice { get; set; }

        public double Volume { get; set; }

        public double Price { get; set; }
    }
}
