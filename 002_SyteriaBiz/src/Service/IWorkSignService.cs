using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 签到签退
    /// </summary>
    public interface IWorkSignService
    {
        /// <summary>
        /// 获取签到明细
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="employeeName">员工名称</param>
        /// <param name="deptId">部门</param>
        /// <param name="workStatus">上下班状态</param>
        RemoteCollection<WorkEmployeeSignDto> GetSignDetail(string sTime, string eTime, string employeeName, long deptId, int workStatus);

        /// <summary>
        /// 获取考勤列表 （按班次）
        /// </summary>
        /// <param name="workTime">签到</param>
        RemoteCollection<WorkAttendanceDto> GetWorkAttendance(string workTime);

        /// <summary>
        /// 员工补签
        /// </summary>
        /// <param name="employeeId">员工Id</param>
        /// <param name="workTime">签到</param>
        BaseDto RepairEmployeeSign(long employeeId, string workTime);
    }
}
