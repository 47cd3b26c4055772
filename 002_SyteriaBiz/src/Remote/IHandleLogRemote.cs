/*
 * Declares the operation log reads as an HTTP client under /api/HandleLog, both filtered by a
 * dayTime string and a typeCode string. GetAll returns the whole matching list. GetAllByPage adds
 * Int32 pageIndex and pageSize arguments and returns a ListPageRM page instead.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// Base path that keeps this getAll route apart from the same-named routes in the buyer and
    /// farmer remotes.
    /// </summary>
    [HttpMapping("", "/api/HandleLog")]
    public interface IHandleLogRemote
    {
        /// <summary>
        /// 获取当日
        /// </summary>
        /// <param name="dayTime"></param>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<HandleLogRM>>> GetAll([ParamMapping("dayTime")] String dayTime, [ParamMapping("typeCode")] String typeCode);



        /// <summary>
        /// 获取当日 分页
        /// </summary>
        /// <param name="dayTime"></param>
        /// <param name="typeCode"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<HandleLogRM>>> GetAllByPage([ParamMapping("dayTime")] String dayTime, [ParamMapping("typeCode")] String typeCode, [ParamMapping("pageIndex")] Int32 pageIndex, [ParamMapping("pageSize")] Int32 pageSize);
    }
}
