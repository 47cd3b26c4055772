using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 签到Api
    /// </summary>
   
    [HttpMappingAttribute("","/api/WorkSign")]
    public interface IWorkSignRemote
    {
        /// <summary>
        /// 获取签到明细
        /// </summary>
        /// <returns></returns>
        [GetMappingAttribute(RouteName = "getSignDetail")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<WorkEmployeeSignRM>>> GetSignDetail([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime, [ParamMapping("employeeName")]string employeeName, [ParamMapping("deptId")]long deptId, [ParamMapping("workStatus")]int workStatus);

        /// <summary>
        /// 获取考勤
        /// </summary>
        /// <returns></returns>
        [GetMappingAttribute(RouteName = "getWorkAttendance")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<WorkAttendanceRM>>> GetWorkAttendance([ParamMapping("workTime")] string workTime);

        /// <summary>
        /// 签到补签
        /// </summary>
        /// <returns></returns>
        [PostMappingAttribute(RouteName = "repairEmployeeSign")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RepairEmployeeSign([ParamMapping("employeeId")] long employeeId, [ParamMapping("workTime")] string workTime);
    }
}
