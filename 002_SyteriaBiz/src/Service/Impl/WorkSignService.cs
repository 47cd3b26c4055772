/*
 * Wraps the sign-in remote for three operations: listing sign records by filter, listing
 * attendance statistics for a work time, and repairing one employee's sign. Each call goes to the
 * one injected IWorkSignRemote and reports through Code and Mistake. The code is 1500 for a null
 * response or body or a 408/417 status, the remote's own code and Mistake when that code is not
 * 1000, and 1000 with mapped data otherwise. Attendance statistics are mapped two levels deep,
 * each employee row carrying its own list of per-day entries.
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
    [ServiceAttribute(typeof(IWorkSignService))]
    public class WorkSignService : IWorkSignService
    {
        IWorkSignRemote workSignRemote;

        public WorkSignService(IWorkSignRemote workSignRemote)
        {
            this.workSignRemote = workSignRemote;
        }
        /// <summary>
        /// 获取签到明细
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="employeeName"></param>
        /// <param name="deptId"></param>
        /// <param name="workStatus"></param>
        /// <returns></returns>
        public RemoteCollection<WorkEmployeeSignDto> GetSignDetail(String sTime, String eTime, String employeeName, long deptId, int workStatus)
        {
            RemoteCollection<WorkEmployeeSignDto> result = new RemoteCollection<WorkEmployeeSignDto>();

            // All five filters are forwarded unchanged; deptId and workStatus are non-nullable, so
            // a caller can't leave them out and must pass a value the remote accepts.
            ResponseEntity<RemoteModel<List<WorkEmployeeSignRM>>> response = this.workSignRemote.GetSignDetail(sTime, eTime, employeeName, deptId, workStatus);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkEmployeeSignRM>> remoteModel = response.Body;
            // The remote code is copied before the check, so failures keep the remote's code
            // alongside its Mistake.
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkEmployeeSignRM> remoteList = remoteModel.Data;
            // Null or empty data gives code 1000 with no records.
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkEmployeeSignRM remote in remoteList)
                {
                    WorkEmployeeSignDto dto = new WorkEmployeeSignDto();
                    dto.Id = remote.Id.GetValueOrDefault();
                    // Sex falls back to 1 when missing; LateTime, LeaveTime, SignMode and the ids
                    // fall back to 0.
                    dto.Sex = remote.Sex.HasValue ? remote.Sex.GetValueOrDefault() : 1;
                    dto.DeptId = remote.DeptId.GetValueOrDefault();
                    dto.DeptName = remote.DeptName;
                    dto.LateTime = remote.LateTime.GetValueOrDefault();
                    dto.LeaveTime = remote.LeaveTime.GetValueOrDefault();
                    dto.EmployeeId = remote.EmployeeId.GetValueOrDefault();
                    dto.EmployeeName = remote.EmployeeName;
                    dto.EmployeeCode = remote.EmployeeCode;
                    dto.SignMode = remote.SignMode.GetValueOrDefault();
                    // The work, sign and shift times are copied without conversion, in whatever
                    // form the remote sends.
                    dto.WorkTime = remote.WorkTime;
                    dto.SignEndTime = remote.SignEndTime;
                    dto.SignStartTime = remote.SignStartTime;
                    dto.ShiftEndTime = remote.ShiftEndTime;
                    dto.ShiftStartTime = remote.ShiftStartTime;
                    dto.WorkShiftCode = remote.WorkShiftCode;
                    dto.WorkShiftId = remote.WorkShiftId.GetValueOrDefault();
                    dto.WorkShiftName = remote.WorkShiftName;

                    result.Add(dto);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取考勤统计
        /// </summary>
        /// <param name="workTime"></param>
        /// <returns></returns>
        public RemoteCollection<WorkAttendanceDto> GetWorkAttendance(String workTime) {
            RemoteCollection<WorkAttendanceDto> result = new RemoteCollection<WorkAttendanceDto>();

            // workTime is forwarded as given; its format is set by the remote.
            ResponseEntity<RemoteModel<List<WorkAttendanceRM>>> response = this.workSignRemote.GetWorkAttendance(workTime);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkAttendanceRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkAttendanceRM> remoteList = remoteModel.Data;
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkAttendanceRM remote in remoteList)
                {
                    WorkAttendanceDto dto = new WorkAttendanceDto();
                    dto.EmployeeId = remote.EmployeeId.GetValueOrDefault();
                    dto.EmployeeName = remote.EmployeeName;
                    dto.AbsentDayCount = remote.AbsentDayCount.GetValueOrDefault();
                    dto.AttendanceDayCount = remote.AttendanceDayCount.GetValueOrDefault();
                    dto.LateDayCount = remote.LateDayCount.GetValueOrDefault();
                    dto.LeaveDayCount = remote.LeaveDayCount.GetValueOrDefault();
                    dto.WorkDate = remote.WorkDate;
                    List<WorkAttendanceDayRM> lastList = remote.WorkAttendanceDayList;
                    // The day list is created for each row before the check, so callers get an
                    // empty list rather than null when the remote sends no days.
                    dto.WorkAttendanceDayList = new List<WorkAttendanceDayDto>();
                    if (lastList != null && lastList.Count > 0)
                    {
                        foreach (WorkAttendanceDayRM last in lastList)
                        {
                            WorkAttendanceDayDto i = new WorkAttendanceDayDto();
                            // A missing Day or Status becomes 0.
                            i.Day = last.Day.GetValueOrDefault();
                            i.Status = last.Status.GetValueOrDefault();
                            // Days keep the remote's order; nothing sorts or removes duplicates
                            // here.
                            dto.WorkAttendanceDayList.Add(i);
                        }
                    }

                    result.Add(dto);
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the remote to repair the sign record of employeeId for workTime and returns only
        /// the outcome: 1500 on transport failure, the remote code and Mistake when that code is
        /// not 1000, or 1000 alone.
        /// </summary>
        public BaseDto RepairEmployeeSign(long employeeId,String workTime){
            BaseDto result = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = this.workSignRemote.RepairEmployeeSign(employeeId, workTime);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<object> remoteModel = response.Body;
            // Code is set in each branch, so success and failure both carry the remote's code, and
            // nothing from the body's data is kept.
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
