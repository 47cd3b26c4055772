using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class ShipperProductDetailRM
    {
        /// <summary>
        ///     委托客户Id
        /// </summary>
        public long? ShipperId { get; set; }

        /// <summary>
        ///     委托客户名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        ///     农户类型Id
        /// </summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///     农户类型名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///     委托客户的货源
        /// </summary>
        public List<ShipperProductRM> ShipperProductList { get; set; }
    }
}
