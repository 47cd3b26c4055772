/*
 * Declares the raw garlic trading calls under /api/RawGarlic: shipper lookup, purchase and sale
 * order create, modify, detail, list and remove, and remaining stock queries. Writes that send a
 * whole model are POSTs with ContentType application/json and one unannotated model parameter,
 * while the other calls send scalar values named by ParamMapping. Order listing calls come in
 * pairs with identical filter parameters: one returns a root model and the Page variant returns
 * ListPageRM of order models. Every response is ResponseEntity<RemoteModel<T>>, with object as the
 * payload where no data comes back.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/RawGarlic")]
    public interface IRawGarlicRemote
    {
        /// <summary>
        /// Both filters default to null, so GetOrderShipperAll() compiles with no arguments.
        /// Because enabled is bool?, leaving it out is distinct from passing false.
        /// </summary>
        [GetMapping(RouteName = "getOrderShipperAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperRM>>> GetOrderShipperAll([ParamMapping("shipperName")]string shipperName = null, [ParamMapping("enabled")]bool? enabled = null);

        /// <summary>
        /// The order model is the single unannotated parameter and goes as the JSON body declared
        /// by ContentType, with no other values beside it.
        /// </summary>
        [PostMapping(RouteName = "createPurchaseOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreatePurchaseOrder(CreateRawGarlicPurchaseOrderRM createRawGarlicPurchaseOrderRM);

        /// <summary>
        /// Mirrors CreatePurchaseOrder but takes ModifyRawGarlicPurchaseOrderRM, and also returns
        /// an untyped object payload.
        /// </summary>
        [PostMapping(RouteName = "modifyPurchaseOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyPurchaseOrder(ModifyRawGarlicPurchaseOrderRM modifyRawGarlicPurchaseOrderRM);

        /// <summary>
        /// Fetches one purchase order by orderId as RawGarlicPurchaseOrderRM, the same type
        /// GetPurchaseOrderPage returns in its list.
        /// </summary>
        [GetMapping(RouteName = "getPurchaseOrderDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<RawGarlicPurchaseOrderRM>> GetPurchaseOrderDetail([ParamMapping("orderId")] long orderId);

        /// <summary>
        /// Times, names and id sets are all passed as strings, and this declaration does not fix
        /// the format of id strings such as farmTypeIds. It returns
        /// RawGarlicPurchaseOrderListRootRM rather than a ListPageRM.
        /// </summary>
        [GetMapping(RouteName = "getPurchaseOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<RawGarlicPurchaseOrderListRootRM>> GetPurchaseOrder(
            [ParamMapping("sTime")] string sTime,
            [ParamMapping("eTime")] string eTime,
            [ParamMapping("farmerName")] string farmerName,
            [ParamMapping("farmTypeIds")] string farmTypeIds,
            [ParamMapping("specificationIds")] string specificationIds,
            [ParamMapping("shipperIds")] string shipperIds,
            [ParamMapping("shipperNames")] string shipperNames,
            [ParamMapping("pageIndex")] int pageIndex,
            [ParamMapping("pageSize")] int pageSize);


        /// <summary>
        /// Takes exactly the same nine parameters as GetPurchaseOrder, in the same order, but
        /// returns ListPageRM&lt;RawGarlicPurchaseOrderRM&gt;. A change to the filter set has to be
        /// made in both declarations to keep them matching.
        /// </summary>
        [GetMapping(RouteName = "getPurchaseOrderPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<RawGarlicPurchaseOrderRM>>> GetPurchaseOrderPage(
            [ParamMapping("sTime")] string sTime,
            [ParamMapping("eTime")] string eTime,
            [ParamMapping("farmerName")] string farmerName,
            [ParamMapping("farmTypeIds")] string farmTypeIds,
            [ParamMapping("specificationIds")] string specificationIds,
            [ParamMapping("shipperIds")] string shipperIds,
            [ParamMapping("shipperNames")] string shipperNames,
            [ParamMapping("pageIndex")] int pageIndex,
            [ParamMapping("pageSize")] int pageSize);

        /// <summary>
        /// The method is named RemovePurchaserOrder but maps to route removePurchaseOrder. It takes
        /// the order id, while RemovePurchaseOrderItem below takes an itemId.
        /// </summary>
        [PostMapping(RouteName = "removePurchaseOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePurchaserOrder([ParamMapping("id")] long id);

        [PostMapping(RouteName = "removePurchaseOrderItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePurchaseOrderItem([ParamMapping("itemId")] long itemId);

        /// <summary>
        /// Sale order writes follow the purchase order pattern: a JSON body model for create and
        /// modify, and id or itemId for removal.
        /// </summary>
        [PostMapping(RouteName = "createSaleOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateSaleOrder(CreateRawGarlicSaleOrderRM createNetGarlicSaleOrderRM);

        /// <summary>
        /// Uses the same filter shape as GetPurchaseOrder, except that buyerName replaces
        /// farmerName.
        /// </summary>
        [GetMapping(RouteName = "getSaleOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<RawGarlicSaleOrderListRootRM>> GetSaleOrder([ParamMapping("sTime")] string sTime,
                                                                               [ParamMapping("eTime")] string eTime,
                                                                               [ParamMapping("buyerName")] string buyerName,
                                                                               [ParamMapping("farmTypeIds")] string farmTypeIds,
                                                                               [ParamMapping("specificationIds")] string specificationIds,
                                                                               [ParamMapping("shipperIds")] string shipperIds,
                                                                               [ParamMapping("shipperNames")] string shipperNames,
                                                                               [ParamMapping("pageIndex")] int pageIndex,
                                                                               [ParamMapping("pageSize")] int pageSize);

        /// <summary>
        /// Paged counterpart of GetSaleOrder with identical parameters, returning
        /// ListPageRM&lt;RawGarlicSaleOrderRM&gt;.
        /// </summary>
        [GetMapping(RouteName = "getSaleOrderPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<RawGarlicSaleOrderRM>>> GetSaleOrderPage([ParamMapping("sTime")] string sTime,
                                                                                                 [ParamMapping("eTime")] string eTime,
                                                                                                 [ParamMapping("buyerName")] string buyerName,
                                                                                                 [ParamMapping("farmTypeIds")] string farmTypeIds,
                                                                                                 [ParamMapping("specificationIds")] string specificationIds,
                                                                                                 [ParamMapping("shipperIds")] string shipperIds,
                                                                                                 [ParamMapping("shipperNames")] string shipperNames,
                                                                                                 [ParamMapping("pageIndex")] int pageIndex,
                                                                                                 [ParamMapping("pageSize")] int pageSize);


        /// <summary>
        /// Fetches one sale order by orderId as RawGarlicSaleOrderRM, the element type of
        /// GetSaleOrderPage.
        /// </summary>
        [GetMapping(RouteName = "getSaleOrderDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<RawGarlicSaleOrderRM>> GetSaleOrderDetail([ParamMapping("orderId")] long orderId);

        [PostMapping(RouteName = "modifySaleOrder", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifySaleOrder(ModifyRawGarlicSaleOrderRM modifyNetGarlicSaleOrderRM);

        [PostMapping(RouteName = "removeSaleOrder")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveSaleOrder([ParamMapping("id")] long id);

        [PostMapping(RouteName = "removeSaleOrderItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveSaleOrderItem([ParamMapping("itemId")] long itemId);

        /// <summary>
        /// Remaining stock queries drop the person-name filter that the order lists have and keep
        /// times, farm types, specifications, shippers and paging. This one returns a plain
        /// List&lt;ShipperProductRM&gt; with no page wrapper, while GetRemain takes the same eight
        /// parameters and returns RawGarlicRemainRootRM.
        /// </summary>
        [GetMapping(RouteName = "getRemainPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperProductRM>>> GetRemainPage([ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("farmTypeIds")]string farmTypeIds,
            [ParamMapping("specificationIds")]string specificationIds,
            [ParamMapping("shipperIds")]string shipperIds,
            [ParamMapping("shipperNames")]string shipperNames,
            [ParamMapping("pageIndex")] int pageIndex,
            [ParamMapping("pageSize")] int pageSize);

        [GetMapping(RouteName = "getRemain")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<RawGarlicRemainRootRM>> GetRemain([ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("farmTypeIds")]string farmTypeIds,
            [ParamMapping("specificationIds")]string specificationIds,
            [ParamMapping("shipperIds")]string shipperIds,
            [ParamMapping("shipperNames")]string shipperNames,
            [ParamMapping("pageIndex")] int pageIndex,
            [ParamMapping("pageSize")] int pageSize);

        /// <summary>
        /// The detail and time queries are keyed by the pair shipperId and farmTypeId rather than
        /// by filters. GetRemainDetail returns one ShipperProductDetailRM and GetRemainTime returns
        /// a list of ShipperProductTimeRM.
        /// </summary>
        [GetMapping(RouteName = "getRemainDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ShipperProductDetailRM>> GetRemainDetail([ParamMapping("shipperId")] long shipperId,
            [ParamMapping("farmTypeId")] long farmTypeId);

        [GetMapping(RouteName = "getRemainTime")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperProductTimeRM>>> GetRemainTime([ParamMapping("shipperId")]long shipperId,
            [ParamMapping("farmTypeId")]long farmTypeId);
    }
}
