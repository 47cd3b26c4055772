/*
 * Bridges employee operations to the work-employee remote: listing with filters, fetching one
 * employee, and creating, modifying or removing one. Each method calls the injected
 * IWorkEmployeeRemote once. It returns code 1500 with a fixed network-failure message when the
 * response or body is null, or when the HTTP status is RequestTimeout or ExpectationFailed;
 * otherwise it copies the remote Code. Here the query methods copy Mistake only when the code is
 * not 1000, so a successful result keeps its initial Mistake. Nullable numbers become 0 through
 * GetValueOrDefault.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IWorkEmployeeService))]
    public class WorkEmployeeService : IWorkEmployeeService
    {
        /// <summary>
        /// The only dependency, supplied by the constructor; nothing else is shared between calls.
        /// </summary>
        private IWorkEmployeeRemote workEmployeeRemote;
        public WorkEmployeeService(IWorkEmployeeRemote workEmployeeRemote)
        {
            this.workEmployeeRemote = workEmployeeRemote;
        }

        /// <summary>
        /// Filters by employee code, name and creation time, all passed through as strings. Each
        /// EmployeeRM is mapped field by field. Deleted is never copied, so it stays false in every
        /// returned DTO.
        /// </summary>
        public RemoteCollection<EmployeeDto> GetAll(string employeeCode, string employeeName, string createTime)
        {
            RemoteCollection<EmployeeDto> jsonResult = new RemoteCollection<EmployeeDto>();
            ResponseEntity<RemoteModel<List<EmployeeRM>>> rspEntity = workEmployeeRemote.GetAll(employeeCode, employeeName, createTime);
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<List<EmployeeRM>> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            // Returns early on any code other than 1000, leaving the collection empty; only this
            // branch takes the message from the remote.
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            List<EmployeeRM> rmList = rm.Data;
            // A null or empty list is not an error: the result keeps code 1000 and holds no items.
            if (rmList != null && rmList.Count > 0)
            {
                foreach (EmployeeRM item in rmList)
                {
                    EmployeeDto dto = new EmployeeDto();
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.EmployeeCode = item.EmployeeCode;
                    dto.EmployeeName = item.EmployeeName;
                    dto.Nickname = item.Nickname;
                    // A missing Sex, DeptId, FingerCount, Identity or WorkShiftId becomes 0, which
                    // callers cannot tell apart from a real 0.
                    dto.Sex = item.Sex.GetValueOrDefault();
                    dto.DeptId = item.DeptId.GetValueOrDefault();
                    dto.DeptName = item.DeptName;
                    dto.FingerCount = item.FingerCount.GetValueOrDefault();
                    // The fingerprint strings are copied as received, with no check against
                    // FingerCount.
                    dto.Fingerprint1 = item.Fingerprint1;
                    dto.Fingerprint2 = item.Fingerprint2;
                    dto.Fingerprint3 = item.Fingerprint3;
                    dto.Identity = item.Identity.GetValueOrDefault();
                    dto.WorkShiftId = item.WorkShiftId.GetValueOrDefault();
                    dto.WorkShiftCode = item.WorkShiftCode;
                    dto.WorkShiftName = item.WorkShiftName;
                    dto.LastUpdateTime = item.LastUpdateTime;
                    dto.AddTime = item.AddTime;
                    jsonResult.Add(dto);
                }
            }
            return jsonResult;
        }

        /// <summary>
        /// Returns the employee DTO itself as the result, so Code and the employee fields sit on
        /// one object. With code 1000 but null Data, the fields stay at their defaults, for example
        /// Id 0 and null names.
        /// </summary>
        public EmployeeDto GetEmployee(long id)
        {
            EmployeeDto jsonResult = new EmployeeDto();
            ResponseEntity<RemoteModel<EmployeeRM>> rspEntity = workEmployeeRemote.GetEmployee(id);
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<EmployeeRM> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            EmployeeRM modelRM = rm.Data;
            if (modelRM != null)
            {
                jsonResult.Id = modelRM.Id.GetValueOrDefault();
                jsonResult.EmployeeName = modelRM.EmployeeName;
                jsonResult.EmployeeCode = modelRM.EmployeeCode;
                jsonResult.Nickname = modelRM.Nickname;
                jsonResult.Sex = modelRM.Sex.GetValueOrDefault();
                jsonResult.DeptId = modelRM.DeptId.GetValueOrDefault();
                jsonResult.DeptName = modelRM.DeptName;
                jsonResult.FingerCount = modelRM.FingerCount.GetValueOrDefault();
                jsonResult.Fingerprint1 = modelRM.Fingerprint1;
                jsonResult.Fingerprint2 = modelRM.Fingerprint2;
                jsonResult.Fingerprint3 = modelRM.Fingerprint3;
                jsonResult.Identity = modelRM.Identity.GetValueOrDefault();
                jsonResult.WorkShiftId = modelRM.WorkShiftId.GetValueOrDefault();
                jsonResult.WorkShiftCode = modelRM.WorkShiftCode;
                jsonResult.WorkShiftName = modelRM.WorkShiftName;
                jsonResult.LastUpdateTime = modelRM.LastUpdateTime;
                jsonResult.AddTime = modelRM.AddTime;
            }
            return jsonResult;
        }

        /// <summary>
        /// Passes the name, code, sex, work-shift code, department id and identity through
        /// unchanged and reports only the status; on code 1000 only Code is set.
        /// </summary>
        public BaseDto CreateEmployee(string employeeName, string employeeCode, int sex, string workShiftCode, long deptId, int identity)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = workEmployeeRemote.CreateEmployee(employeeName, employeeCode, sex, workShiftCode, deptId, identity);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }

        /// <summary>
        /// Takes no employee code, so none reaches the remote. The record's id is sent with the
        /// other fields, and the status handling matches CreateEmployee.
        /// </summary>
        public BaseDto ModifyEmployee(long id, string employeeName, int sex, string workShiftCode, long deptId, int identity)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = workEmployeeRemote.ModifyEmployee(id, employeeName, sex, workShiftCode, deptId, identity);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }

        /// <summary>
        /// Sends only the id and returns the remote code, adding the remote message only when the
        /// code is not 1000.
        /// </summary>
        public BaseDto RemoveEmployee(long id)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = workEmployeeRemote.RemoveEmployee(id);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }
    }
}
