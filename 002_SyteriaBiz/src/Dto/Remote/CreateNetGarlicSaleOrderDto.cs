/*
 * Describes a net garlic sale order as a buyer, shipper and farm type header plus a list of line
 * items. Unlike the purchase order types, neither class derives from BaseDto, so there is no Code
 * or Flag here. Item fields are nullable, so an item can be sent before its amount, volume or
 * price is known.
 */
using System.Collections.Generic;


namespace Syteria.Biz.Dto.Remote
{
    public class CreateNetGarlicSaleOrderDto
    {
        /// <summary>
        /// 客户id
        /// </summary>
        public long BuyerId { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string BuyerName { get; set; }

        /// <summary>
        /// 客户手机号码
        /// </summary>
        public string BuyerPhone { get; set; }

        /// <summary>
        /// 种植地
        /// </summary>
        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        /// <summary>
        /// 货商id
        /// </summary>
        public long ShipperId { get; set; }

        /// <summary>
        /// 货商名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary> 
        /// 来源 1:手工录入 2:昂贵网 3:其他 
        /// </summary> 
        public int Source { get; set; }

    

        /// <summary>
        /// Kept as a plain string; nothing here checks its format.
        /// </summary>
        public string OrderTime { get; set; }

        public string SerialNumber { get; set; }

        public List<CreateNetGarlicSaleOrderItemDto> NetGarlicSaleOrderItemList { get; set; }


        /// <summary>
        /// Starts the item list empty so items can be added without a null check.
        /// </summary>
        public CreateNetGarlicSaleOrderDto()
        {
            this.NetGarlicSaleOrderItemList = new List<CreateNetGarlicSaleOrderItemDto>();
        }
    }

    /// <summary>
    /// Nullable fields stay null when unset, which a receiver can tell apart from an explicit zero.
    /// </summary>
    public class CreateNetGarlicSaleOrderItemDto
    {
        /// <summary>
        /// 订单完成单时填入
        /// </summary>
        public long? Amount { get; set; }

        /// <summary>
        /// 实际体积(过磅后的 平均一个物品 的体积 单位:升)
        /// 
        /// </summary>
        public double? SingleVolume { get; set; }

       
        public long? SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double? RemnantVolume { get; set; }

        public double? UnitPrice { get; set; }

    }
}
