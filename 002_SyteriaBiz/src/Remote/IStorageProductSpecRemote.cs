/*
 * Declares the client contract for storage product specs under /api/StorageProductSpec. Listing
 * and creation are scoped by a long productSampleId together with a spec name, and removal takes
 * the spec's own id.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/StorageProductSpec")]
    public interface IStorageProductSpecRemote
    {
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductSpecRM>>> GetAll([ParamMapping("productSampleId")] long productSampleId, [ParamMapping("productSpecName")]string productSpecName);

        [PostMapping(RouteName = "create")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Create([ParamMapping("productSampleId")] long productSampleId, [ParamMapping("productSpecName")]string productSpecName, [ParamMapping("description")]string description);

        [GetMapping(RouteName = "remove")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Remove([ParamMapping("id")] long id);
    }
}
