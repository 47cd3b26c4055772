using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 毛蒜管理
    /// </summary>
    public interface IRawGarlicService
    {
        #region 采购

        /// <summary>
        /// 返回最新的采购单号信息
        /// </summary>
        /// <returns></returns>
        DataDto<string> GetLatestPurchaseSerialNumber();

        /// <summary>
        /// 保存最新的采购单号信息
        /// </summary>
        /// <returns></returns>
        void AddLatestPurchaseSerialNumber();

        /// <summary>
        /// 获取托运方Autocomplete
        /// </summary>
        /// <param name="shipperName">托运方名称</param>
        /// <param name="enabled">是否可用</param>
        /// <returns></returns>
        RemoteCollection<ShipperDto> GetOrderShipperAll(string shipperName = null, bool? enabled = default(bool?));

        /// <summary>
        /// 创建采购单
        /// </summary>
        /// <param name="createRawGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        BaseDto CreatePurchaseOrder(CreateRawGarlicPurchaseOrderDto createRawGarlicPurchaseOrderDto);

        /// <summary>
        /// 修改采购单
        /// </summary>
        /// <param name="modifyRawGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        BaseDto ModifyPurchaseOrder(ModifyRawGarlicPurchaseOrderDto modifyRawGarlicPurchaseOrderDto);

        /// <summary>
        /// 获取单个订单
        /// </summary>
        /// <returns></returns>
        RawGarlicPurchaseOrderDto GetPurchaseOrderDetail(long orderId);

        /// <summary>
        /// 获取采购单-列表
        /// </summary>
        /// <returns></returns>
        RawGarlicPurchaseOrderListRootDto GetPurchaseOrder(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取采购单-列表-分页
        /// </summary>
        /// <returns></returns>
        ListPageDto<RawGarlicPurchaseOrderDto> GetPurchaseOrderPage(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 删除采购单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        BaseDto RemovePurchaserOrder(long orderId);

        /// <summary>
        /// 删除采购单子项
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        BaseDto RemovePurchaseOrderItem(long orderItemId);

        #endregion

        #region 销售

        /// <summary>
        /// 返回最新的销售订单号信息
        /// </summary>
        /// <returns></returns>
        DataDto<string> GetLatestSaleSerialNumber();

        /// <summary>
        /// 保存最新的销售订单单号信息
        /// </summary>
        /// <returns></returns>
        void AddLatestSaleSerialNumber();

        /// <summary>
        /// 创建销售订单
        /// </summary>
        /// <param name="createRawGarlicSaleOrderDto"></param>
        /// <returns></returns>
        BaseDto CreateSaleOrder(CreateRawGarlicSaleOrderDto createRawGarlicSaleOrderDto);                

        /// <summary>
        /// 获取销售单-列表
        /// </summary>
        /// <returns></returns>
        RawGarlicSaleOrderListRootDto GetSaleOrder(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);
               
        /// <summary>
        /// 获取销售单-列表-分页
        /// </summary>
        /// <returns></returns>
        ListPageDto<RawGarlicSaleOrderDto> GetSaleOrderPage(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取单个订单
        /// </summary>
        /// <returns></returns>
        RawGarlicSaleOrderDto GetSaleOrderDetail(long orderId);

        /// <summary>
        /// 修改销售单
        /// </summary>
        /// <param name="modifyRawGarlicSaleOrderDto"></param>
        /// <returns></returns>
        BaseDto ModifySaleOrder(ModifyRawGarlicSaleOrderDto modifyRawGarlicSaleOrderDto);

        /// <summary>
        /// 删除销售单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        BaseDto RemoveSaleOrder(long orderId);

        /// <summary>
        /// 删除销售单子项
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        BaseDto RemoveSaleOrderItem(long orderItemId);

        #endregion

        #region 剩余

        /// <summary>
        /// 获取剩余-列表
        /// </summary>
        /// <returns></returns>
        RawGarlicRemainRootDto GetRemain(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取剩余-列表-分页
        /// </summary>
        /// <returns></returns>
        RemoteCollection<ShipperProductDto> GetRemainPage(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取剩余订单详情
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="farmTypeId"></param>
        /// <returns></returns>
        ShipperProductDetailDto GetRemainDetail(long shipperId, long farmTypeId);

        /// <summary>
        /// 获取剩余订单时间详情
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="farmTypeId"></param>
        /// <returns></returns>
        RemoteCollection<ShipperProductTimeDto> GetRemainTime(long shipperId, long farmTypeId);

        #endregion
    }
}
