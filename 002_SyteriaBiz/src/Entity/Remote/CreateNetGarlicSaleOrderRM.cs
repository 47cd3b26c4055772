/*
 * Carries a request to create a net garlic sale order: header fields for the buyer, the shipper
 * and the farm type, plus a list of item lines. The constructor starts that list empty, so items
 * can be added at once.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CreateNetGarlicSaleOrderRM
    {
        public CreateNetGarlicSaleOrderRM()
        {
            // Only the constructor sets this list. Assigning null to the property later brings
            // back the null case.
            this.NetGarlicSaleOrderItemList = new List<CreateNetGarlicSaleOrderItemRM>();
        }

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

        public long? ShipperId { get; set; }

        public string ShipperName { get; set; }

        /// <summary>
        /// OrderTime is a plain string, so no date format is checked here.
        /// </summary>
        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// NetGarlicSaleOrderItem列表
        /// </summary>
        public List<CreateNetGarlicSaleOrderItemRM> NetGarlicSaleOrderItemList { get; set; }
    }
}
