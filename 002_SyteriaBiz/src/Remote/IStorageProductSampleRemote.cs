/*
 * Declares the client contract for storage product samples under /api/StorageProductSample. It
 * offers two listings filtered by product name, creation from a name and description, and removal
 * by long id. Each reply is wrapped as a ResponseEntity of RemoteModel.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/StorageProductSample")]
    public interface IStorageProductSampleRemote
    {
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductSampleRM>>> GetAll([ParamMapping("productName")]string productName);

        [GetMapping(RouteName = "getDetailAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductSampleRM>>> GetDetailAll([ParamMapping("productName")]string productName);

        [PostMapping(RouteName = "create")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Create([ParamMapping("productName")]string productName, [ParamMapping("description")]string description);

        [GetMapping(RouteName = "remove")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Remove([ParamMapping("id")] long id);
    }
}
