using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 员工考勤管理.
    /// </summary>
    public interface IWorkConfigService
    {
        /// <summary>
        /// 获取工作班次
        /// </summary>
        RemoteCollection<WorkShiftDto> GetWorkShift();

        /// <summary>
        /// 保存工作班次.
        /// </summary>
        /// <param name="morningShift"> 早班 开工时间 - 退工时间.</param>
        /// <param name="halfShift"> 中班 开工时间 - 退工时间.</param>
        /// <param name="allShift"> 晚班 开工时间 - 退工时间.</param>
        BaseDto SaveWorkShift(string morningShift, string halfShift, string allShift);

        /// <summary>
        /// 获取考勤制度
        /// </summary>
        RemoteCollection<WorkRuleDto> GetWorkRule();

        /// <summary>
        /// 保存 考勤制度
        /// </summary>
        /// <param name="repeatInvalidTime"> 防重复打卡有效时间 0 是无限制.</param>
        /// <param name="lateLimitTime"> 允许迟到时间 0 不允许 -1 不限时.</param>
        /// <param name="leaveLimitTime"> 允许早退时间 0 不允许 -1 不限时.</param>
        BaseDto SaveWorkRule(int repeatInvalidTime, int lateLimitTime, int leaveLimitTime);

        /// <summary>
        /// 工资配置 - 列表.
        /// </summary>
        RemoteCollection<WorkDeptSalaryDto> GetWorkDeptSalaryAll();

        /// <summary>
        /// 根据Id获取工资配置.
        /// </summary>
        WorkDeptSalaryDto GetWorkDeptSalary(long id);

        /// <summary>
        /// 新建工资配置.
        /// </summary>
        /// <param name="deptId"> 部门Id.</param>
        /// <param name="sex"> 性别.</param>
        /// <param name="morningShiftSalary"> 早班工资.</param>
        /// <param name="halfShiftSalary"> 中班工资.</param>
        /// <param name="allShiftSalary"> 晚班工资.</param>
        /// <param name="lateCharge"> 迟到扣费（分钟）.</param>
        /// <param name="leaveCharge"> 早退扣费（分钟）.</param>
        BaseDto CreateWorkDeptSalary(long deptId, int sex, double morningShiftSalary, double halfShiftSalary,
            double allShiftSalary, double lateCharge, double leaveCharge);

        /// <summary>
        /// 修改工资配置.
        /// </summary>
        /// <param name="id"> 工资配置Id.</param>
        /// <param name="deptId"> 部门Id.</param>
        /// <param name="sex"> 性别.</param>
        /// <param name="morningShiftSalary"> 早班工资.</param>
        /// <param name="halfShiftSalary"> 中班工资.</param>
        /// <param name="allShiftSalary"> 晚班工资.</param>
        /// <param name="lateCharge"> 迟到扣费（分钟）.</param>
        /// <param name="leaveCharge"> 早退扣费（分钟）.</param>
        BaseDto ModifyWorkDeptSalary(long id, long deptId, int sex, double morningShiftSalary, double halfShiftSalary,
            double allShiftSalary, double lateCharge, double leaveCharge);

        /// <summary>
        /// 工资配置-移除.
        /// </summary>
        /// <param name="id"> 员工工资Id.</param>
        BaseDto RemoveWorkDeptSalary(long id);
    }
}
