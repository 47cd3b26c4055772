using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 出勤规则接口
    /// </summary>
     [HttpMapping("", "/api/WorkConfig")]
    public  interface IWorkConfigRemote
    {
        #region 规则配置
        /// <summary>
        /// 获取工作时间列表
        /// </summary>
        [GetMapping(RouteName = "getWorkShift")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<WorkShiftRM>>> GetWorkShift();

        /// <summary>
        /// 保存工作时间列表
        /// </summary>
        /// <param name="morningShift">早班</param>
        /// <param name="halfShift">半班</param>
        /// <param name="allShift">全班</param>
        [PostMapping(RouteName = "saveWorkShift")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveWorkShift(
            [ParamMapping("morningShift")]string morningShift,
            [ParamMapping("halfShift")]string halfShift,
            [ParamMapping("allShift")]string allShift);

        /// <summary>
        /// 获取规则设置列表
        /// </summary>
        [GetMapping(RouteName = "getWorkRule")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<WorkRuleRM>>> GetWorkRule();

        /// <summary>
        /// 保存规则设置列表
        /// </summary>
        /// <param name="repeatInvalidTime">重复打卡无效时间</param>
        /// <param name="lateLimitTime">迟到时限</param>
        /// <param name="leaveLimitTime">早退时限</param>
        [PostMapping(RouteName = "saveWorkRule")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveWorkRule(
            [ParamMapping("repeatInvalidTime")]string repeatInvalidTime,
            [ParamMapping("lateLimitTime")]string lateLimitTime,
            [ParamMapping("leaveLimitTime")]string leaveLimitTime);
        #endregion

        #region 用工规则
        /// <summary>
        /// 获取所有工资标准
        /// </summary>
        [GetMapping(RouteName = "getWorkDeptSalaryAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<WorkDeptSalaryRM>>> GetWorkDeptSalaryAll();

        /// <summary>
        /// 根据ID获取工资标准
        /// </summary>
        /// <param name="id">工资标准ID</param>
        [GetMapping(RouteName = "getWorkDeptSalary")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<WorkDeptSalaryRM>> GetWorkDeptSalary(long id);

        /// <summary>
        /// 创建工资标准
        /// </summary>
        [PostMapping(RouteName = "createWorkDeptSalary")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateWorkDeptSalary(
            [ParamMapping("deptId")]long deptId,
            [ParamMapping("sex")]int sex,
            [ParamMapping("morningShiftSalary")]double morningShiftSalary,
            [ParamMapping("halfShiftSalary")]double halfShiftSalary,
            [ParamMapping("allShiftSalary")]double allShiftSalary,
            [ParamMapping("lateCharge")]double lateCharge,
            [ParamMapping("leaveCharge")]double leaveCharge);

        /// <summary>
        /// 修改工资标准
        /// </summary>
        [PostMapping(RouteName = "modifyWorkDeptSalay")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyWorkDeptSalay(
            [ParamMapping("id")]long id,
            [ParamMapping("deptId")]long deptId,
            [ParamMapping("sex")]int sex,
            [ParamMapping("morningShiftSalary")]double morningShiftSalary,
            [ParamMapping("halfShiftSalary")]double halfShiftSalary,
            [ParamMapping("allShiftSalary")]double allShiftSalary,
            [ParamMapping("lateCharge")]double lateCharge,
            [ParamMapping("leaveCharge")]double leaveCharge);

        /// <summary>
        /// 删除工资标准
        /// </summary>
        /// <param name="id"></param>
        [GetMapping(RouteName = "removeWorkDeptSalay")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveWorkDeptSalay(
            [ParamMapping("id")]long id);
        #endregion
    }
}
