/*
 * Declares the SaaS calls under /api/Saas: GetSmsAll lists SaasRM entries, and OpenSaas takes an
 * id plus an integer payType and returns an OpenSaasOrderRM. Both are GET requests that send
 * Accept-Encoding: UTF-8.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// Saas代理接口
    /// </summary>
    [HttpMapping("", "/api/Saas")]
    public interface ISaasRemote
    {
        [GetMapping(RouteName = "getSmsAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SaasRM>>> GetSmsAll();

        [GetMapping(RouteName = "openSaas")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<OpenSaasOrderRM>> OpenSaas([ParamMapping("id")] long id, [ParamMapping("payType")] int payType);
    }
}
