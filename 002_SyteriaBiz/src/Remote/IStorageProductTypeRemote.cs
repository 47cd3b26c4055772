/*
 * Declares the client contract for storage product types under /api/StorageProductType, with the
 * same shape as the spec contract. Listing and creation take a long productSampleId with a type
 * name, and removal takes the type's own id.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/StorageProductType")]
    public interface IStorageProductTypeRemote
    {
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductTypeRM>>> GetAll([ParamMapping("productSampleId")] long productSampleId, [ParamMapping("productTypeName")]string productTypeName);

        [PostMapping(RouteName = "create")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Create([ParamMapping("productSampleId")] long productSampleId, [ParamMapping("productTypeName")]string productTypeName, [ParamMapping("description")]string description);

        [GetMapping(RouteName = "remove")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Remove([ParamMapping("id")] long id);
    }
}
