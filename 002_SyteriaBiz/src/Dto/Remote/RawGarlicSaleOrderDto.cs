/*
 * Carries a raw garlic sale order from the remote service: a header with shipper, buyer, farm
 * type, purchaser, status and totals, plus line items giving weights and prices for each
 * specification. Both classes derive from BaseDto, so each also carries whatever fields that base
 * adds. Times travel as strings, so callers parse or format them themselves.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class RawGarlicSaleOrderDto : BaseDto
    {
        public long Id { get; set; }
        public long ShipperId { get; set; }
        public string ShipperName { get; set; }
        public string OrderNumber { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Totals are kept as received. Nothing here sums them from RawGarlicSaleOrderItemList, so
        /// the two can disagree.
        /// </summary>
        public double TotalVolume { get; set; }
        public double TotalPrice { get; set; }
        public string BuyerName { get; set; }
        public string BuyerPhone { get; set; }
        public long FarmTypeId { get; set; }
        public string FarmTypeName { get; set; }
        public long PurchaserId { get; set; }

        /// <summary>
        /// 订单来源：1(手机端)、2(PC端)
        /// </summary>
        public int Source { get; set; }

        /// <summary>
        /// 订单时间：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        public string AddTime { get; set; }

        public List<RawGarlicSaleOrderItemDto> RawGarlicSaleOrderItemList { get; set; }

        /// <summary>
        /// Starts with an empty item list so items can be added without a null check. The setter is
        /// public, though, so a caller can still assign null.
        /// </summary>
        public RawGarlicSaleOrderDto()
        {
            RawGarlicSaleOrderItemList = new List<RawGarlicSaleOrderItemDto>();
        }
    }

    /// <summary>
    /// One line of an order, keyed by specification. It holds no Id of its parent order.
    /// </summary>
    public class RawGarlicSaleOrderItemDto : BaseDto
    {
        public long Id { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// 粗重
        /// </summary>
        public double RoughVolume { get; set; }

        /// <summary>
        /// 皮重
        /// </summary>
        public double TareVolume { get; set; }

        /// <summary>
        /// Carried beside SpecificationId; nothing here keeps the name and the Id in step.
        /// </summary>
        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// 数量 吨
        /// </summary>
        public double TonNumber { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public double NetVolume { get; set; }

        /// <summary>
        /// 单位价
        /// </summary>
        public double UnitPrice { get; set; }

        /// <summary>
        /// 净-泡
        /// </summary>
        public double PoundBottom { get; set; }
    }
}
