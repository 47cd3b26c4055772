/*
 * Fetches per-employee salary details for a time range from the injected remote and maps them into
 * a DTO collection whose Code and Mistake report the outcome. A null response, a null body or a
 * 408/417 status gives code 1500. A body code other than 1000 comes back with its Mistake and no
 * items, and only code 1000 leads to mapping.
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
    [ServiceAttribute(typeof(IWorkEmployeeSalaryService))]
    public class WorkEmployeeSalaryService : IWorkEmployeeSalaryService
    {
        IWorkEmployeeSalaryRemote workEmployeeSalaryRemote;

        public WorkEmployeeSalaryService(IWorkEmployeeSalaryRemote workEmployeeSalaryRemote)
        {
            this.workEmployeeSalaryRemote = workEmployeeSalaryRemote;
        }
        /// <summary>
        /// 获取工资明细
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <returns></returns>
        public RemoteCollection<WorkEmployeeSalaryDto> GetEmployeeSalary(String sTime,String eTime)
        {
            RemoteCollection<WorkEmployeeSalaryDto> result = new RemoteCollection<WorkEmployeeSalaryDto>();

            // sTime and eTime are forwarded as strings without parsing or an order check, so their
            // format and meaning are set by the remote.
            ResponseEntity<RemoteModel<List<WorkEmployeeSalaryRM>>> response = this.workEmployeeSalaryRemote.GetEmployeeSalary(sTime, eTime);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkEmployeeSalaryRM>> remoteModel = response.Body;
            // The remote code is copied first, so it is what callers see on both the failure and
            // the success path.
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkEmployeeSalaryRM> remoteList = remoteModel.Data;
            // Null or empty data returns code 1000 with no rows.
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkEmployeeSalaryRM remote in remoteList)
                {
                    WorkEmployeeSalaryDto dto = new WorkEmployeeSalaryDto();
                    dto.EmployeeId = remote.EmployeeId.GetValueOrDefault();
                    dto.EmployeeName = remote.EmployeeName;
                    dto.EmployeeCode = remote.EmployeeCode;
                    dto.DeptId = remote.DeptId.GetValueOrDefault();
                    dto.DeptName = remote.DeptName;
                    // A missing Sex becomes 1; every other missing id, day count or amount becomes
                    // 0.
                    dto.Sex = remote.Sex.HasValue ? remote.Sex.GetValueOrDefault() : 1;
                    dto.WorkTime = remote.WorkTime;
                    dto.MorningShiftDay = remote.MorningShiftDay.GetValueOrDefault();
                    dto.MorningShiftSalary = remote.MorningShiftSalary.GetValueOrDefault();
                    dto.HalfShiftDay = remote.HalfShiftDay.GetValueOrDefault();
                    dto.HalfShiftSalary = remote.HalfShiftSalary.GetValueOrDefault();
                    dto.AllShiftDay = remote.AllShiftDay.GetValueOrDefault();
                    dto.AllShiftSalary = remote.AllShiftSalary.GetValueOrDefault();
                    // EmployeeSalary is copied from the remote, not computed here from the day
                    // counts and shift salaries above.
                    dto.EmployeeSalary = remote.EmployeeSalary.GetValueOrDefault();

                    result.Add(dto);
                }
            }
            return result;
        }
    }
}
