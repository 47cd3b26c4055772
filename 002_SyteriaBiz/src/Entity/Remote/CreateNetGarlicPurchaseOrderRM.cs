/*
 * Carries a request to create a net garlic purchase order: header fields for the shipper, the
 * farmer and the farm type, plus a list of item lines. The constructor starts that list empty, so
 * callers can add items without a null check.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CreateNetGarlicPurchaseOrderRM
    {
        public CreateNetGarlicPurchaseOrderRM()
        {
            // Only the constructor sets this list. Assigning null to the property afterwards
            // brings back the null case.
            this.NetGarlicPurchaseOrderItemList = new List<CreateNetGarlicPurchaseOrderItemRM>();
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
        /// 蒜农手机号,
        /// </summary>
        public string FarmerPhone { get; set; }

        /// <summary>
        /// 蒜农姓名,
        /// </summary>
        public string FarmerName { get; set; }

        public long? FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        /// <summary>
        /// OrderTime and SerialNumber are plain strings, and no format is enforced here.
        /// </summary>
        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// NetGarlicPurchaseOrderItem列表
        /// </summary>
        public List<CreateNetGarlicPurchaseOrderItemRM> NetGarlicPurchaseOrderItemList { get; set; }
    }
}
