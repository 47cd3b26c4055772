/*
 * Fetches operation-log entries for one addTime value from the injected remote and maps them into
 * a DTO collection whose Code and Mistake report the outcome. Transport failures (a null response
 * or body, 408 or 417) give code 1500. A body code other than 1000 returns with its Mistake, and
 * only code 1000 fills the collection.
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
    [ServiceAttribute(typeof(IWorkOperationLogService))]
    public class WorkOperationLogService : IWorkOperationLogService
    {
        IWorkOperationLogRemote workOperationLogRemote;

        public WorkOperationLogService(IWorkOperationLogRemote workOperationLogRemote)
        {
            this.workOperationLogRemote = workOperationLogRemote;
        }
        /// <summary>
        /// 获取操作日志
        /// </summary>
        /// <param name="addTime"></param>
        /// <returns></returns>
        public RemoteCollection<WorkOperationLogDto> GetAll(String addTime)
        {
            RemoteCollection<WorkOperationLogDto> result = new RemoteCollection<WorkOperationLogDto>();

            // addTime is passed through as a string filter; no parsing happens here.
            ResponseEntity<RemoteModel<List<WorkOperationLogRM>>> response = this.workOperationLogRemote.GetAll(addTime);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }

            ///数据加载完； 访问数据库成功
            RemoteModel<List<WorkOperationLogRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Mistake = remoteModel.Mistake;
                return result;
            }

            List<WorkOperationLogRM> remoteList = remoteModel.Data;
            // Null or empty data gives code 1000 and an empty collection.
            if (remoteList != null && remoteList.Count > 0)
            {
                foreach (WorkOperationLogRM remote in remoteList)
                {
                    WorkOperationLogDto dto = new WorkOperationLogDto();
                    dto.Id = remote.Id.GetValueOrDefault();
                    // EmployeeId and DeptId are passed through unchanged, unlike Id, where a
                    // missing value becomes 0.
                    dto.EmployeeId = remote.EmployeeId;
                    dto.EmployeeCode = remote.EmployeeCode;
                    dto.EmployeeName = remote.EmployeeName;
                    dto.AddTime = remote.AddTime;
                    dto.Description = remote.Description;
                    dto.DeptId = remote.DeptId;
                    dto.DeptName = remote.DeptName;

                    result.Add(dto);
                }
            }
            return result;
        }

    }
}
