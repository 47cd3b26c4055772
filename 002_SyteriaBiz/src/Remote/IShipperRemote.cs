/*
 * Declares the client contract for the shipper HTTP API. Attributes tie each method to a route
 * name under the /api/Shipper base path, to an Accept-Encoding header and to named parameters.
 * Every reply is a ResponseEntity wrapping a RemoteModel. Reads return ShipperRM data, either
 * alone, as a List or as a ListPageRM page. Create, modify and delete have no payload type and are
 * typed as object.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Shipper")]
    public interface IShipperRemote
    {
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ShipperRM>>> GetAll([ParamMapping("shipperName")]string shipperName = null, [ParamMapping("enabled")]bool? enabled = null);

        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<ShipperRM>>> GetAllByPage([ParamMapping("shipperName")]string shipperName, [ParamMapping("enabled")]bool? enabled, [ParamMapping("pageIndex")]int pageIndex, [ParamMapping("pageSize")]int pageSize);

        [GetMapping(RouteName = "getShipper")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ShipperRM>> GetShipper([ParamMapping("id")]long id);

        [PostMapping(RouteName = "createShipper")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateShipper([ParamMapping("shipperName")]string shipperName, [ParamMapping("phone")]string phone, [ParamMapping("address")]string address, [ParamMapping("enabled")]bool enabled);

        [PostMapping(RouteName = "modifyShipper")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyShipper([ParamMapping("id")] long id, [ParamMapping("shipperName")]string shipperName, [ParamMapping("phone")]string phone, [ParamMapping("address")]string address, [ParamMapping("enabled")]bool enabled);

        [PostMapping(RouteName = "deleteShipper")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> DeleteShipper([ParamMapping("id")] long id);
    }
}
