/*
 * Carries a request to create a raw garlic sale order. The header names both a shipper and a
 * buyer, along with the farm type, and a list of weighed item lines follows. The constructor
 * starts that list empty, so callers can add items without a null check.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CreateRawGarlicSaleOrderRM
    {
        public CreateRawGarlicSaleOrderRM()
        {
            // Only the constructor sets this list. Assigning null to the property later brings
            // back the null case.
            this.RawGarlicSaleOrderItemList = new List<CreateRawGarlicSaleOrderItemRM>();
        }

        /// <summary>
        /// 蒜农id,
        /// </summary>
        public long? ShipperId { get; set; }

        /// <summary>
        /// 蒜农名称,
        /// </summary>
        public string ShipperName { get; set; }
        /// <summary>
        /// 采购商id,
        /// </summary>
        public long? BuyerId { get; set; }

        /// <summary>
        /// 采购商名称,
        /// </summary>
        public string BuyerName { get; set; }

        /// <summary>
        /// 采购商手机号,
        /// </summary>
        public string BuyerPhone { get; set; }

        public long? FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        /// <summary>
        /// OrderTime is a plain string, so no date format is checked here.
        /// </summary>
        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// RawGarlicSaleOrderItem列表
        /// </summary>
        public List<CreateRawGarlicSaleOrderItemRM> RawGarlicSaleOrderItemList { get; set; }
    }
}
