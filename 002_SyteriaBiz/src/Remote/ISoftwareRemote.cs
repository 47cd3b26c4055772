/*
 * Declares the single call of the /api/Software HTTP contract, which fetches the latest
 * SoftwareVersionRM wrapped in a RemoteModel.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Software")]
    public interface ISoftwareRemote
    {
        [GetMapping(RouteName = "getLatest")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<SoftwareVersionRM>> getLatest();
    }
}
