/*
 * Wraps the remote operation-log calls and turns their replies into caller-side DTOs, so callers
 * never handle HTTP responses themselves. Each of the two methods makes one call on the injected
 * remote. A missing response, a missing body, a 408 RequestTimeout or a 417 ExpectationFailed
 * becomes the local code 1500 with a network-failure message. Otherwise the server's Code and
 * Mistake are copied through. Only when that code is 1000 are the log records copied into
 * HandleLogDto items, and GetAllByPage then also carries the server's paging fields over.
 */
using Syteria.Biz.Dto;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Factory;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// 操作日志-Service
    /// </summary>
    [ServiceAttribute(typeof(IHandleLogService))]
    public class HandleLogService : IHandleLogService
    {


        /// <summary>
        /// Injected by the constructor and used by both methods; the service keeps no other state,
        /// so each call is independent of the last.
        /// </summary>
        private IHandleLogRemote handleLogRemote;

        /// <summary>
		/// 构造函数
		/// </summary>
		public HandleLogService(IHandleLogRemote handleLogRemote)
        {
            this.handleLogRemote = handleLogRemote;
        }


        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<HandleLogDto> GetAll(string dayTime, string typeCode)
        {
            RemoteCollection<HandleLogDto> remoteCollection = new RemoteCollection<HandleLogDto>();
            // dayTime and typeCode go to the remote unchanged; this class does no filtering or
            // validation of its own.
            ResponseEntity<RemoteModel<List<HandleLogRM>>> responseEntity = handleLogRemote.GetAll(dayTime, typeCode);
            // Any one of these four conditions returns early with code 1500, so the lines below
            // read Body only when a response with a body arrived.
            if (responseEntity == null || responseEntity.Body == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<HandleLogRM>> remoteModel = responseEntity.Body;
            // The server's Code and Mistake are copied even when the code is not 1000, so a
            // business error reaches the caller with its message and an empty collection.
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                List<HandleLogRM> handleLogRMList = remoteModel.Data;
                if (handleLogRMList != null)
                foreach (HandleLogRM item in handleLogRMList)
                {
                    HandleLogDto handleLogDto = new HandleLogDto();
                    // A null Id becomes 0 instead of failing, so a record without an id still
                    // appears in the result.
                    handleLogDto.Id = item.Id.GetValueOrDefault();
                    handleLogDto.TypeCode = item.TypeCode;
                    handleLogDto.TypeName = item.TypeName;
                    handleLogDto.Description = item.Description;
                    handleLogDto.AddTime = item.AddTime;
                    remoteCollection.Add(handleLogDto);
                }
            }
            return remoteCollection;
        }



        /// <summary>
        /// 分页获取
        /// </summary>
        /// <param name="pageIndex">分页索引 eg:1，默认是1</param>
        /// <param name="pageSize">分页大小 eg:10</param>
        /// <returns></returns>
        public ListPageDto<HandleLogDto> GetAllByPage(string dayTime, string typeCode, int pageIndex, int pageSize)
        {
            ListPageDto<HandleLogDto> remoteListPage = new ListPageDto<HandleLogDto>();
            // Built up front but attached to the page only on success; on the 1500 path the page's
            // Data is left unset.
            RemoteCollection<HandleLogDto> remoteCollection = new RemoteCollection<HandleLogDto>();
            ResponseEntity<RemoteModel<ListPageRM<HandleLogRM>>> responseEntity = handleLogRemote.GetAllByPage(dayTime, typeCode, pageIndex, pageSize);
            if (responseEntity == null || responseEntity.Body == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                remoteListPage.Code = 1500;
                remoteListPage.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteListPage;
            }
            RemoteModel<ListPageRM<HandleLogRM>> remoteModel = responseEntity.Body;
            remoteListPage.Code = remoteModel.Code;
            remoteListPage.Mistake = remoteModel.Mistake;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                ListPageRM<HandleLogRM> handleLogRMListPage = remoteModel.Data;
                if (handleLogRMListPage != null)
                {
                    List<HandleLogRM> handleLogRMList = handleLogRMListPage.Data;
                    if (handleLogRMList != null)
                    foreach (HandleLogRM item in handleLogRMList)
                    {
                        HandleLogDto handleLogDto = new HandleLogDto();
                        handleLogDto.Id = item.Id.GetValueOrDefault();
                        handleLogDto.TypeCode = item.TypeCode;
                        handleLogDto.TypeName = item.TypeName;
                        handleLogDto.Description = item.Description;
                        handleLogDto.AddTime = item.AddTime;
                        remoteCollection.Add(handleLogDto);
                    }
                }
                // Assigned whenever the code is 1000, even when the page object is null, in which
                // case the caller gets an empty collection and default paging fields.
                remoteListPage.Data = remoteCollection;
                if (handleLogRMListPage != null)
                {
                    // Paging values are copied exactly as the server reports them; nothing is
                    // recalculated from pageIndex, pageSize or the number of items mapped.
                    remoteListPage.HasNext = handleLogRMListPage.HasNext;
                    remoteListPage.HasPrevious = handleLogRMListPage.HasPrevious;
                    remoteListPage.TotalCount = handleLogRMListPage.TotalCount;
                    remoteListPage.TotalPage = handleLogRMListPage.TotalPage;
                    remoteListPage.PrePage = handleLogRMListPage.PrePage;
                    remoteListPage.NowPage = handleLogRMListPage.NowPage;
                    remoteListPage.PageSize = handleLogRMListPage.PageSize;
                }
            }
            return remoteListPage;
        }







    }
}
