/*
 * Declares the client contract for the storage customer HTTP API under /api/StorageCustomer.
 * Attributes bind each method to a route name and named parameters, and each reply is wrapped as a
 * ResponseEntity of RemoteModel. Listing filters by a string time range, a name and a business
 * count range. The other methods read, create, modify and remove one customer by its long id.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/StorageCustomer")]
    public interface IStorageCustomerRemote
    {
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageCustomerRM>>> GetAll([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime, [ParamMapping("sName")]string sName, [ParamMapping("sBizCount")]long sBizCount, [ParamMapping("eBizCount")]long eBizCount);
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<StorageCustomerRM>>> GetAllByPage([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime, [ParamMapping("sName")]string sName,[ParamMapping("sBizCount")]long sBizCount, [ParamMapping("eBizCount")]long eBizCount,[ParamMapping("pageIndex")]int pageIndex,[ParamMapping("pageSize")]int pageSize);
        
        [GetMapping(RouteName = "getStorageCustomer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageCustomerRM>> GetStorageCustomer([ParamMapping("id")] long id);

        [PostMapping(RouteName = "createStorageCustomer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateStorageCustomer([ParamMapping("customName")]string customName, [ParamMapping("phone")]string phone, [ParamMapping("description")]string description);

        [PostMapping(RouteName = "modifyStorageCustomer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyStorageCustomer([ParamMapping("id")]long id, [ParamMapping("customName")]string customName, [ParamMapping("phone")]string phone, [ParamMapping("description")]string description);

        [PostMapping(RouteName = "removeStorageCustomer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorageCustomer([ParamMapping("id")] long id);

    }
}
