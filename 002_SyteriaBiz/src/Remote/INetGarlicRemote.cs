/*
 * Declares the remote contract for purchase orders, sale orders, shippers, buyers and remaining
 * stock under /api/NetGarlic. Reads are GET calls whose filters are flat query parameters. Order
 * creation and modification are POSTs sending one JSON body object, while removals are POSTs with
 * a single id parameter. Every method returns ResponseEntity<RemoteModel<T>>, with object as T
 * where no payload comes back. Several queries come in pairs that share a parameter list but
 * return different result shapes, so a filter change usually has to be made to both members of the
 * pair.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/NetGarlic")]
    public interface INetGarlicRemote
    {
        [GetMapping(RouteName = "getLatestSerialNumber")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<long>> GetLatestSerialNumber();

        /// <summary>
        /// The single-volume lookups take only a time window typed as string, so nothing in this
        /// interface checks its format before the call.
        /// </summary>
        [GetMapping(RouteName = "getPurchaseSingleVolume")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<double>>> GetPurchaseSingleVolume([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime);

        [GetMapping(RouteName = "getSaleSingleVolume")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<double>>> GetSaleSingleVolume([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime);


        /// <summary>
        /// Both parameters are optional in C#, so GetOrderShipperAll() passes null for shipperName
        /// and enabled. The nullable bool gives enabled a third state, null, beside true and false.
        /// </summary>
        [GetMapping(RouteName = "getOrderShipperAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperRM>>> GetOrderShipperAll([ParamMapping("shipperName")] string shipperName = null, [ParamMapping("enabled")] bool? enabled = null);
        /// <summary>
        /// Unlike the parameter-based posts, the order create and modify calls declare
        /// application/json and take a whole request object, so new order fields belong in those RM
        /// types rather than in the method signature.
        /// </summary>
        [PostMapping(RouteName = "createPurchaseOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreatePurchaseOrder(CreateNetGarlicPurchaseOrderRM createNetGarlicPurchaseOrderRM);
        [PostMapping(RouteName = "modifyPurchaseOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyPurchaseOrder(ModifyNetGarlicPurchaseOrderRM modifyNetGarlicPurchaseOrderRM);
        [GetMapping(RouteName = "getPurchaseOrderDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<NetGarlicPurchaseOrderRM>> GetPurchaseOrderDetail([ParamMapping("orderId")] long orderId);
        /// <summary>
        /// GetPurchaseOrder and GetPurchaseOrderPage accept the identical ten parameters but return
        /// different shapes: a root object here, and a ListPageRM of orders in the Page variant.
        /// Multi-value filters such as farmTypeIds and shipperIds are each a single string, so any
        /// list encoding is up to the caller.
        /// </summary>
        [GetMapping(RouteName = "getPurchaseOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<NetGarlicPurchaseOrderListRootRM>> GetPurchaseOrder([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("farmName")] string farmName, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("singleVolumes")] string singleVolumes, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        [GetMapping(RouteName = "getPurchaseOrderPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<NetGarlicPurchaseOrderRM>>> GetPurchaseOrderPage([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("farmName")] string farmName, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("singleVolumes")] string singleVolumes, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        /// <summary>
        /// Removal works at two levels: a whole order by id, or a single line item by itemId.
        /// </summary>
        [PostMapping(RouteName = "removePurchaseOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePurchaserOrder([ParamMapping("id")] long id);
        [PostMapping(RouteName = "removePurchaseOrderItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePurchaseOrderItem([ParamMapping("itemId")] long itemId);

        /// <summary>
        /// GetBuyerAll takes no filter parameters, unlike GetOrderShipperAll, and yields simplified
        /// BuyerSimpleRM records.
        /// </summary>
        [GetMapping(RouteName = "getBuyerAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BuyerSimpleRM>>> GetBuyerAll();
        [PostMapping(RouteName = "createSaleOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateSaleOrder(CreateNetGarlicSaleOrderRM createNetGarlicSaleOrderRM);
        
        /// <summary>
        /// Sale-order queries mirror the purchase ones but have buyerIds and buyerName in place of
        /// farmName, giving eleven parameters. GetSaleOrder and GetSaleOrderPage share that list,
        /// so keep them in step when editing.
        /// </summary>
        [GetMapping(RouteName = "getSaleOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<NetGarlicSaleOrderListRootRM>> GetSaleOrder([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("buyerIds")] string buyerIds, [ParamMapping("buyerName")] string buyerName, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("singleVolumes")] string singleVolumes, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        [GetMapping(RouteName = "getSaleOrderPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<NetGarlicSaleOrderRM>>> GetSaleOrderPage([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("buyerIds")] string buyerIds, [ParamMapping("buyerName")] string buyerName, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("singleVolumes")] string singleVolumes, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        [GetMapping(RouteName = "getSaleOrderDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<NetGarlicSaleOrderRM>> GetSaleOrderDetail([ParamMapping("orderId")] long orderId);
        [PostMapping(RouteName = "modifySaleOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifySaleOrder(ModifyNetGarlicSaleOrderRM modifyNetGarlicSaleOrderRM);

        [PostMapping(RouteName = "removeSaleOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveSaleOrder([ParamMapping("id")] long id);
        [PostMapping(RouteName = "removeSaleOrderItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveSaleOrderItem([ParamMapping("itemId")] long itemId);

        /// <summary>
        /// Remain queries drop the farm-name, buyer and single-volume filters and keep eight
        /// parameters. GetRemainPage yields a plain list of ShipperProductRM, while GetRemain
        /// yields a NetGarlicRemainRootRM.
        /// </summary>
        [GetMapping(RouteName = "getRemainPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperProductRM>>> GetRemainPage([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        [GetMapping(RouteName = "getRemain")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<NetGarlicRemainRootRM>> GetRemain([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("specificationIds")] string specificationIds, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames, [ParamMapping("pageIndex")] int pageIndex, [ParamMapping("pageSize")] int pageSize);
        /// <summary>
        /// The detail and time lookups identify a remain entry by the pair shipperId and farmTypeId
        /// rather than by a single id, so both values must be supplied.
        /// </summary>
        [GetMapping(RouteName = "getRemainDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ShipperProductDetailRM>> GetRemainDetail([ParamMapping("shipperId")] long shipperId, [ParamMapping("farmTypeId")] long farmTypeId);
        [GetMapping(RouteName = "getRemainTime")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperProductTimeRM>>> GetRemainTime([ParamMapping("shipperId")] long shipperId, [ParamMapping("farmTypeId")] long farmTypeId);
        
    }
}
