using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 岗位接口
    /// </summary>
    [HttpMapping("", "/api/WorkDept")]
    public interface IWorkDeptRemote
    {
        /// <summary>
        /// 获取所有岗位
        /// </summary>
        /// <param name="deptId">岗位id,所搜用</param>
        /// <param name="deptName">岗位名称,所搜用</param>
        /// <param name="addTime">岗位创建时间,所搜用</param>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<DeptRM>>> GetAll(
            [ParamMapping("deptId")]long deptId,
            [ParamMapping("deptName")]string deptName,
            [ParamMapping("addTime")]string addTime);

        /// <summary>
        /// 获取岗位
        /// </summary>
        /// <param name="deptId">岗位编号</param>
        [GetMapping(RouteName = "getDept")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<DeptRM>> GetDept([ParamMapping("deptId")]long deptId);

        /// <summary>
        /// 创建岗位
        /// </summary>
        /// <param name="deptName">岗位名称</param>
        [PostMapping(RouteName = "createDept")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateDept([ParamMapping("deptName")]string deptName);

        /// <summary>
        /// 修改岗位
        /// </summary>
        /// <param name="id">岗位编号</param>
        /// <param name="deptName">岗位名称</param>
        [PostMapping(RouteName = "modifyDept")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyDept([ParamMapping("id")]long id, [ParamMapping("deptName")]string deptName);

        /// <summary>
        /// 删除岗位
        /// </summary>
        /// <param name="id">岗位编号</param>
        [PostMapping(RouteName = "removeDept")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveDept([ParamMapping("id")]long id);
    }
}
