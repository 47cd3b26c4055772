/*
 * Declares one GET call, GetHomeReport under /api/Home, which returns the home report as a HomeRM
 * wrapped in ResponseEntity and RemoteModel.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Text;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Home")]
    public interface IHomeRemote
    {
        /// <summary>
        /// 获取首页报表数据
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getHomeReport")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<HomeRM>> GetHomeReport();
    }
}
