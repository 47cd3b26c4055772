/*
 * Declares the remote calls for account clients under /api/AccountClient. Each method's attributes
 * give its route name, its query parameters and an Accept-Encoding header. Each method returns a
 * ResponseEntity that wraps a RemoteModel: a list of clients, report rows, or an untyped object
 * for removals. The report query filters by client name, phone and pay type.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 往来单位远程服务
    /// </summary>
    [HttpMapping("", "/api/AccountClient")]
    public interface IAccountClientRemote
    {
        /// <summary>
        /// 返回往来单位列表
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountClientRM>>> GetAll();

        /// <summary>
        /// 返回往来单位列表单页数据
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getSimpleAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountClientRM>>> GetSimpleAll();

        /// <summary>
        /// 返回往来账报表数据
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getReportInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountClientReportRM>>> getReportInfo(
            [ParamMapping("clientName")] string clientName,
            [ParamMapping("clientPhone")] string clientPhone,
            [ParamMapping("payType")] int payType);

        /// <summary>
        /// 删除往来单位
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "removeAccountClient")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveAccountClient([ParamMapping("id")] long id);

        /// <summary>
        /// This overload uses the same route as removal by id. Only the query parameters differ,
        /// clientName and clientPhone instead of id, so the server must tell the two apart by which
        /// parameters arrive.
        /// </summary>
        [GetMapping(RouteName = "removeAccountClient")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveAccountClient([ParamMapping("clientName")] string clientName, [ParamMapping("clientPhone")] string clientPhone);
    }
}
