/*
 * Handles department create, read, update and delete over IWorkDeptRemote, translating the remote
 * envelope into DTOs that carry a Code and a Mistake. Each method first checks for a missing
 * response or body, or a 408/417 status, and returns code 1500 with a network-failure message.
 * Otherwise the body's code is copied, and only 1000 counts as success. The list and single reads
 * map DeptRM into DeptDto, turning a null Id or EmployeeCount into 0; create, modify and remove
 * return only the code.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using System.Net;
using System.Collections.Generic;
using Syteria.Biz.Utils;

namespace Syteria.Biz.Service.Impl
{
	[Service(typeof(IWorkDeptService))]
	public class WorkDeptService : IWorkDeptService
	{
        private IWorkDeptRemote workDeptRemote;
        public WorkDeptService(IWorkDeptRemote workDeptRemote)
        {
            this.workDeptRemote = workDeptRemote;
        }
        /// <summary>
        /// The three filter arguments go to the remote call unchanged. A success with a null or
        /// empty list returns code 1000 with no items.
        /// </summary>
        public RemoteCollection<DeptDto> GetAll(long deptId, string deptName, string addTime)
        {
            RemoteCollection<DeptDto> result = new RemoteCollection<DeptDto>();
            ResponseEntity<RemoteModel<List<DeptRM>>> response = workDeptRemote.GetAll(deptId,deptName,addTime);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<DeptRM>> remoteModel = response.Body;
            // The code is copied before the success check, so a failing body reports its own code
            // alongside its Mistake.
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            };
            List<DeptRM> deptRMList = remoteModel.Data;
            if (deptRMList!=null && deptRMList.Count>0)
            {
                foreach(DeptRM deptRM in deptRMList)
                {
                    DeptDto deptDto = new DeptDto();
                    // Id and EmployeeCount are nullable on the remote model and map null to 0, so
                    // a department reported without a count shows 0 employees; a count of 7 stays
                    // 7.
                    deptDto.Id = deptRM.Id == null ? 0 : deptRM.Id.GetValueOrDefault();
                    deptDto.DeptName = deptRM.DeptName;
                    deptDto.EmployeeCount = deptRM.EmployeeCount == null ? 0 : deptRM.EmployeeCount.GetValueOrDefault();
                    // The times are copied as the server sent them, with no parsing or conversion.
                    deptDto.AddTime = deptRM.AddTime;
                    deptDto.LastUpdateTime = deptRM.LastUpdateTime;
                    result.Add(deptDto);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the other methods, Mistake is copied even on success. A 1000 response with null
        /// Data returns a DTO whose fields stay at their defaults.
        /// </summary>
        public DeptDto GetDept(long deptId)
        {
            DeptDto result = new DeptDto();
            ResponseEntity<RemoteModel<DeptRM>> response = workDeptRemote.GetDept(deptId);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<DeptRM> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            result.Mistake = remoteModel.Mistake;
            if (remoteModel!=null && remoteModel.Code == 1000)
            {
                DeptRM deptRM = remoteModel.Data;
                if (deptRM!=null)
                {
                    result.Id = deptRM.Id == null ? 0 :deptRM.Id.GetValueOrDefault();
                    result.DeptName = deptRM.DeptName;
                    result.EmployeeCount = deptRM.EmployeeCount == null ? 0 : deptRM.EmployeeCount.GetValueOrDefault();
                    result.AddTime = deptRM.AddTime;
                    result.LastUpdateTime = deptRM.LastUpdateTime;
                }
            };
            return result;
        }

        /// <summary>
        /// Returns only the outcome code; any data in the body is ignored.
        /// </summary>
        public BaseDto CreateDept(string deptName)
        {
            BaseDto result = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = workDeptRemote.CreateDept(deptName);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body==null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            };
            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// Same flow as CreateDept, renaming the department with the given id.
        /// </summary>
        public BaseDto ModifyDept(long id, string deptName)
        {
            BaseDto result = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = workDeptRemote.ModifyDept(id,deptName);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            };
            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// Same flow as CreateDept, removing the department with the given id; only the code and
        /// Mistake come back.
        /// </summary>
        public BaseDto RemoveDept(long id)
        {
            BaseDto result = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = workDeptRemote.RemoveDept(id);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            };
            result.Code = remoteModel.Code;
            return result;
        }
    }
}
