/*
 * Wraps the work-configuration remote calls for shift times, attendance rules and per-department
 * salaries, turning each remote reply into a DTO that carries a Code and a Mistake message. Every
 * method follows the same path: call the one injected IWorkConfigRemote, then treat a null
 * response, a null body or a 408/417 status as a transport failure with code 1500. Any body code
 * other than 1000 is a remote failure whose code and message are copied through. Only on code 1000
 * are remote records mapped field by field into DTOs, with nullable numbers collapsed to defaults;
 * the methods share no state besides the remote client and can be called in any order.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// The ServiceAttribute pairs this class with IWorkConfigService, and its only dependency
    /// arrives through the constructor.
    /// </summary>
    [ServiceAttribute(typeof(IWorkConfigService))]
    public class WorkConfigService : IWorkConfigService
    {
        /// <summary>
        /// Remote client used by every method; it is set once in the constructor and not reassigned
        /// in this class.
        /// </summary>
        IWorkConfigRemote workConfigRemote;

        public WorkConfigService(IWorkConfigRemote workConfigRemote)
        {
            this.workConfigRemote = workConfigRemote;
        }
        /// <summary>
        /// 获取班次时间列表
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<WorkShiftDto> GetWorkShift()
        {
            // The collection doubles as the status envelope: its Code and Mistake report the
            // outcome and its items hold the shifts.
            var result = new RemoteCollection<WorkShiftDto>();

            ResponseEntity<RemoteModel<List<WorkShiftRM>>> response = this.workConfigRemote.GetWorkShift();

            // Only a missing response, a missing body, 408 RequestTimeout or 417 ExpectationFailed
            // count as transport failure; any other HTTP status, such as 500, goes on to the body
            // check. Code 1500 is set here locally rather than read from the remote.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkShiftRM>> remoteModel = response.Body;
            // The remote code is copied before the check, so a failing call returns that code with
            // its Mistake and no items, and a successful one returns 1000.
            result.Code = remoteModel.Code;
            // 1000 is the only code treated as success; every other value ends the call here with
            // the remote's Mistake.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkShiftRM> remoteList = remoteModel.Data;
            // A null or empty Data list still returns code 1000 with zero items, so callers must
            // look at the item count, not the code, to detect that no shifts exist.
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkShiftRM remote in remoteList)
                {
                    WorkShiftDto dto = new WorkShiftDto();
                    // A missing Id becomes 0.
                    dto.Id = remote.Id.GetValueOrDefault();
                    dto.ShiftName = remote.ShiftName;
                    dto.ShitfCode = remote.ShitfCode;
                    // Start and end times are passed through without conversion, so their format
                    // is whatever the remote sends.
                    dto.WorkStartTime = remote.WorkStartTime;
                    dto.WorkEndTime = remote.WorkEndTime;
                    dto.LastUpdateTime = remote.LastUpdateTime;
                    dto.AddTime = remote.AddTime;
                    dto.LastUpdateTime = remote.LastUpdateTime;

                    result.Add(dto);
                }
            }
            // Items keep the order of the remote list; nothing sorts or filters them here.
            return result;
        }

        /// <summary>
        /// 保存班次时间
        /// </summary>
        /// <param name="morningShift"></param>
        /// <param name="halfShift"></param>
        /// <param name="allShift"></param>
        /// <returns></returns>
        public BaseDto SaveWorkShift(String morningShift, String halfShift, String allShift)
        {
            BaseDto result = new BaseDto();
            // The three shift values are forwarded as given, with no parsing or validation in this
            // method.
            ResponseEntity<RemoteModel<object>> response = this.workConfigRemote.SaveWorkShift(morningShift, halfShift, allShift);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            // Unlike the list methods, Code is written inside each branch, but both paths end with
            // the remote's code: a failure code together with its Mistake, or 1000 alone.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            result.Code = remoteModel.Code;

            return result;
        }

        /// <summary>
        /// 获取考勤规则
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<WorkRuleDto> GetWorkRule()
        {
            var result = new RemoteCollection<WorkRuleDto>();

            // Same failure handling as GetWorkShift, reading attendance rules instead of shifts.
            ResponseEntity<RemoteModel<List<WorkRuleRM>>> response = this.workConfigRemote.GetWorkRule();

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkRuleRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkRuleRM> remoteList = remoteModel.Data;
            // As with shifts, a null or empty list yields code 1000 and no rules.
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkRuleRM remote in remoteList)
                {
                    WorkRuleDto dto = new WorkRuleDto();
                    dto.Id = remote.Id.GetValueOrDefault();
                    dto.RuleName = remote.RuleName;
                    dto.RuleCode = remote.RuleCode;
                    // RuleValue is copied without conversion.
                    dto.RuleValue = remote.RuleValue;
                    dto.LastUpdateTime = remote.LastUpdateTime;
                    dto.AddTime = remote.AddTime;
                    dto.LastUpdateTime = remote.LastUpdateTime;

                    result.Add(dto);
                }
            }
            return result;
        }

        /// <summary>
        /// 保存考勤规则
        /// </summary>
        /// <param name="repeatInvalidTime"></param>
        /// <param name="lateLimitTime"></param>
        /// <param name="leaveLimitTime"></param>
        /// <returns></returns>
        public BaseDto SaveWorkRule(int repeatInvalidTime, int lateLimitTime, int leaveLimitTime) {
            BaseDto result = new BaseDto();
            // Each int is turned into its decimal string before sending, e.g. lateLimitTime 15
            // goes out as "15", because the remote call receives these three values as strings.
            ResponseEntity<RemoteModel<object>> response = this.workConfigRemote.SaveWorkRule(Convert.ToString(repeatInvalidTime), Convert.ToString(lateLimitTime), Convert.ToString(leaveLimitTime));
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// 获取所有部门工资
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<WorkDeptSalaryDto> GetWorkDeptSalaryAll()
        {
            RemoteCollection<WorkDeptSalaryDto> result = new RemoteCollection<WorkDeptSalaryDto>();
            ResponseEntity<RemoteModel<List<WorkDeptSalaryRM>>> response = workConfigRemote.GetWorkDeptSalaryAll();

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkDeptSalaryRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            // Non-1000 codes return here with the remote's Mistake and an empty collection.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkDeptSalaryRM> remoteList = remoteModel.Data;
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkDeptSalaryRM remote in remoteList)
                {
                    WorkDeptSalaryDto dto = new WorkDeptSalaryDto();
                    dto.Id = remote.Id.GetValueOrDefault();
                    // A missing Sex is set to 1, not 0, while every other missing number falls
                    // back to 0; e.g. Sex null and DeptId null give Sex 1 and DeptId 0.
                    dto.Sex = remote.Sex.HasValue ? remote.Sex.GetValueOrDefault() : 1;
                    dto.DeptId = remote.DeptId.GetValueOrDefault();
                    dto.DeptName = remote.DeptName;
                    // Salary and charge amounts default to 0 when the remote leaves them null, so
                    // a stored 0 and an unset amount look the same to callers.
                    dto.MorningShiftSalary = remote.MorningShiftSalary.GetValueOrDefault();
                    dto.HalfShiftSalary = remote.HalfShiftSalary.GetValueOrDefault();
                    dto.AllShiftSalary = remote.AllShiftSalary.GetValueOrDefault();
                    dto.LateCharge = remote.LateCharge.GetValueOrDefault();
                    dto.LeaveCharge = remote.LeaveCharge.GetValueOrDefault();
                    dto.AddTime = remote.AddTime;
                    dto.LastUpdateTime = remote.LastUpdateTime;

                    result.Add(dto);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取自定义部门工资
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkDeptSalaryDto GetWorkDeptSalary(long id) {
            // The returned DTO is both the record and the status carrier, so a failure comes back
            // as an otherwise empty WorkDeptSalaryDto with only Code and Mistake set.
            WorkDeptSalaryDto result = new WorkDeptSalaryDto();
            ResponseEntity<RemoteModel<WorkDeptSalaryRM>> response = workConfigRemote.GetWorkDeptSalary(id);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<WorkDeptSalaryRM> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            
            WorkDeptSalaryRM remote = remoteModel.Data;
            // When the call succeeds but Data is null, the caller gets code 1000 and a default DTO
            // whose Id is 0, so Id is what tells a missing record apart.
            if (remote!=null) {
                result.Id = remote.Id.GetValueOrDefault();
                // Same defaults as the list mapping: Sex falls back to 1, every other number to 0.
                result.Sex = remote.Sex.HasValue ? remote.Sex.GetValueOrDefault() : 1;
                result.DeptId = remote.DeptId.GetValueOrDefault();
                result.DeptName = remote.DeptName;
                result.MorningShiftSalary = remote.MorningShiftSalary.GetValueOrDefault();
                result.HalfShiftSalary = remote.HalfShiftSalary.GetValueOrDefault();
                result.AllShiftSalary = remote.AllShiftSalary.GetValueOrDefault();
                result.LateCharge = remote.LateCharge.GetValueOrDefault();
                result.LeaveCharge = remote.LeaveCharge.GetValueOrDefault();
                result.AddTime = remote.AddTime;
                result.LastUpdateTime = remote.LastUpdateTime;
            }
            return result;
        }

        /// <summary>
        /// 创建自定义部门工资
        /// </summary>
        /// <param name="deptId"></param>
        /// <param name="sex"></param>
        /// <param name="morningShiftSalary"></param>
        /// <param name="halfShiftSalary"></param>
        /// <param name="allShiftSalary"></param>
        /// <param name="lateCharge"></param>
        /// <param name="leaveCharge"></param>
        /// <returns></returns>
        public BaseDto CreateWorkDeptSalary(long deptId, int sex, Double morningShiftSalary, Double halfShiftSalary, Double allShiftSalary, Double lateCharge, Double leaveCharge) {
            BaseDto result = new BaseDto();
            // All seven values go to the remote in one call; no range or sign check happens here,
            // so any double, negative ones included, reaches the remote as is.
            ResponseEntity<RemoteModel<object>> response = this.workConfigRemote.CreateWorkDeptSalary(deptId, sex, morningShiftSalary, halfShiftSalary, allShiftSalary, lateCharge, leaveCharge);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// 修改自定义部门工资
        /// </summary>
        /// <param name="id"></param>
        /// <param name="deptId"></param>
        /// <param name="morningShiftSalary"></param>
        /// <param name="halfShiftSalary"></param>
        /// <param name="allShiftSalary"></param>
        /// <param name="lateCharge"></param>
        /// <param name="leaveCharge"></param>
        /// <returns></returns>
        public BaseDto ModifyWorkDeptSalary(long id, long deptId, int sex, Double morningShiftSalary, Double halfShiftSalary, Double allShiftSalary, Double lateCharge, Double leaveCharge) {
            BaseDto result = new BaseDto();
            // id, deptId, sex and the five amounts are forwarded in parameter order to the remote
            // method ModifyWorkDeptSalay.
            ResponseEntity<RemoteModel<object>> response = this.workConfigRemote.ModifyWorkDeptSalay(id, deptId, sex, morningShiftSalary, halfShiftSalary, allShiftSalary, lateCharge, leaveCharge);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// 删除自定义工资
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BaseDto RemoveWorkDeptSalary(long id) {
            BaseDto result = new BaseDto();
            // Only the id is sent, and the outcome is reported the same way as the other write
            // methods: code 1000 alone on success.
            ResponseEntity<RemoteModel<object>> response = this.workConfigRemote.RemoveWorkDeptSalay(id);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            result.Code = remoteModel.Code;
            return result;
        }
    }
}
