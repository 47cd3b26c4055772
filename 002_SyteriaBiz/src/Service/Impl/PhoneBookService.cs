/*
 * Forwards address-book operations to the injected remote: two list reads (groups, and entries
 * filtered by keyword and group) plus create, modify and remove for both groups and entries. Every
 * method makes exactly one remote call and runs the same transport gate: a null response, a
 * RequestTimeout or ExpectationFailed status, or a null body becomes code 1500 with a fixed
 * network message. After that, the remote's Code is passed through, and Mistake is passed through
 * when the code is not 1000. The two list methods map nullable remote records into DTOs only on
 * code 1000. The command methods return a BaseDto that holds just the outcome. No state is kept
 * beyond the remote.
 */
using System.Collections.Generic;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto.Remote;
using System.Net;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Registered through the Service attribute as the implementation of IPhoneBookService; it
    /// caches nothing, so every call reaches the remote.
    /// </summary>
    [Service(typeof(IPhoneBookService))]
    public class PhoneBookService : IPhoneBookService
    {

        #region Autowired
        /// <summary>
        /// Set once in the constructor and used by every method.
        /// </summary>
        IPhoneBookRemote phoneBookRemote;
        public PhoneBookService(IPhoneBookRemote phoneBookRemote)
        {
            this.phoneBookRemote = phoneBookRemote;
        }
        #endregion Autowired

        #region 获取通讯录分组列表
        /// <summary>
        /// 获取通讯录分组列表
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<PhoneBookGroupDto> GetPhoneBookGroups()
        {
            // Starts empty, so each failure path returns a collection with no groups and only Code
            // and Mistake set.
            RemoteCollection<PhoneBookGroupDto> remoteData = new RemoteCollection<PhoneBookGroupDto>();
            ResponseEntity<RemoteModel<List<PhoneBookGroupRM>>> responseEntity = phoneBookRemote.GetPhoneBookGroups();
            // Only these cases count as a transport failure; other HTTP statuses that come with a
            // body are judged by the body's Code.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                remoteData.Code = 1500;
                remoteData.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteData;
            }

            RemoteModel<List<PhoneBookGroupRM>> remoteModel = responseEntity.Body;
           
            // Copied before the success check, so the caller sees the remote's code on both paths.
            remoteData.Code = remoteModel.Code;
            // Any code other than 1000 returns no groups, with the remote's message as Mistake.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                remoteData.Mistake = remoteModel.Mistake;
                return remoteData;
            }

            List<PhoneBookGroupRM> phoneBookGroupRMList = remoteModel.Data;

            // A null or empty list under code 1000 yields a successful, empty collection.
            if (phoneBookGroupRMList != null && phoneBookGroupRMList.Count > 0)
            {

                foreach (PhoneBookGroupRM phoneBookGroupRM in phoneBookGroupRMList)
                {

                    PhoneBookGroupDto phoneBookGroupDto = new PhoneBookGroupDto();
                    // A missing Id becomes 0 through GetValueOrDefault, so a caller cannot tell it
                    // apart from a real Id of 0.
                    phoneBookGroupDto.Id = phoneBookGroupRM.Id.GetValueOrDefault();
                    phoneBookGroupDto.GroupName = phoneBookGroupRM.GroupName;
                    // AddTime is copied as is, without the defaulting used for Id.
                    phoneBookGroupDto.AddTime = phoneBookGroupRM.AddTime;

                    remoteData.Add(phoneBookGroupDto);

                }

            }

            return remoteData;

        }
        #endregion 获取通讯录分组列表

        #region 新建分组
        /// <summary>
        /// 新建分组
        /// </summary>
        /// <param name="groupName">分类名称</param>
        /// <returns></returns>
        public BaseDto CreatePhoneBookGroup(string groupName)
        {
            // Only Code and Mistake are filled; the remote's Data payload is not read by any of
            // the command methods.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.CreatePhoneBookGroup(groupName);
            // Transport failures give code 1500, the same as in the list methods.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // On failure the remote's code and message are returned together; on success only the
            // code is set and Mistake stays at its default.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // Reached only when the code is 1000, so a successful result always carries 1000.
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 新建分组

        #region 编辑分组
        /// <summary>
        /// 编辑分组
        /// </summary>
        /// <param name="id">分组自增ID</param>
        /// <param name="groupName">分组名称</param>
        /// <returns></returns>
        public BaseDto ModifyPhoneBookGroup(long id, string groupName)
        {
            // Same flow as CreatePhoneBookGroup; id and groupName are forwarded unchanged.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.ModifyPhoneBookGroup(id, groupName);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // The remote decides whether the id exists; any rejection comes back as its own code
            // and message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 编辑分组

        #region 删除通讯录分组
        /// <summary>
        /// 删除通讯录分组
        /// </summary>
        /// <param name="id">供应商通讯录分组自增ID</param>
        /// <returns></returns>
        public BaseDto RemovePhoneBookGroup(long id)
        {
            // Same flow as the other group commands, with only the id sent to the remote.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.RemovePhoneBookGroup(id);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // Any non-1000 code, for example a remote refusal to remove the group, is returned
            // with the remote's message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 删除通讯录分组

        #region 获取通讯录用户信息列表
        /// <summary>
        /// 获取通讯录用户信息列表
        /// PhoneBookGroupId = 0，表示用户通讯录
        /// Keyword  = "" 搜索关键词
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<PhoneBookDto> GetPhoneBooks(string keyword, long phoneBookGroupId)
        {
            // Mirrors GetPhoneBookGroups: an empty collection is returned on any failure and
            // filled only on code 1000.
            RemoteCollection<PhoneBookDto> remoteData = new RemoteCollection<PhoneBookDto>();
            // The keyword and group id go to the remote unchanged; any filtering happens there.
            ResponseEntity<RemoteModel<List<PhoneBookRM>>> responseEntity = phoneBookRemote.GetPhoneBooks(keyword, phoneBookGroupId);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                remoteData.Code = 1500;
                remoteData.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteData;
            }

            RemoteModel<List<PhoneBookRM>> remoteModel = responseEntity.Body;

            // Copied before the check so that failure and success both report the remote's code.
            remoteData.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                remoteData.Mistake = remoteModel.Mistake;
                return remoteData;
            }

            List<PhoneBookRM> phoneBookRMList = remoteModel.Data;

            // A null or empty list gives a successful, empty collection.
            if (phoneBookRMList != null && phoneBookRMList.Count > 0)
            {

                foreach (PhoneBookRM phoneBookRM in phoneBookRMList)
                {

                    PhoneBookDto phoneBookDto = new PhoneBookDto();
                    phoneBookDto.Id = phoneBookRM.Id.GetValueOrDefault();
                    phoneBookDto.Name = phoneBookRM.Name;
                    phoneBookDto.PhoneNumber = phoneBookRM.PhoneNumber;
                    // A missing group id becomes 0; the group name is copied separately and is not
                    // looked up here.
                    phoneBookDto.PhoneBookGroupId = phoneBookRM.PhoneBookGroupId.GetValueOrDefault();
                    phoneBookDto.PhoneBookGroupName = phoneBookRM.PhoneBookGroupName;
                    // Both timestamps are copied without defaulting, so they keep whatever the
                    // remote sent, including missing values.
                    phoneBookDto.LastUpdateTime = phoneBookRM.LastUpdateTime;
                    phoneBookDto.AddTime = phoneBookRM.AddTime;



                    remoteData.Add(phoneBookDto);

                }

            }
            return remoteData;
        }
        #endregion 获取通讯录用户信息列表

        #region 新建通讯录用户 
        /// <summary>
        /// 新建通讯录用户 
        /// </summary>
        /// <param name="username">用户名称</param>
        /// <param name="phone">用户电话</param>
        /// <param name="groupId">分组ID</param>
        /// <returns></returns>
        public BaseDto CreatePhoneBookUser(string username, string phone, long groupId)
        {
            // Forwards the name, phone and group id unchanged; any checking of them is left to the
            // remote.
            BaseDto baseDto = new BaseDto();
            // The remote method is named CreatePhoneBook; this service exposes it as
            // CreatePhoneBookUser.
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.CreatePhoneBook(username, phone, groupId);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // Same result rules as the group commands: 1500 for transport failure, the remote's
            // code and message for a rejection, 1000 alone for success.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 新建通讯录用户 

        #region 编辑通讯录用户 
        /// <summary>
        /// 编辑通讯录用户 
        /// </summary>
        /// <param name="id">通讯录自增ID</param>
        /// <param name="username">用户名称</param>
        /// <param name="phone">用户电话</param>
        /// <param name="groupId">分组ID</param>
        /// <returns></returns>
        public BaseDto ModifyPhoneBookUser(long id, string username, string phone, long groupId)
        {
            BaseDto baseDto = new BaseDto();
            // Forwards all four values unchanged to ModifyPhoneBook on the remote.
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.ModifyPhoneBook(id, username, phone, groupId);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 编辑通讯录用户 

        #region 删除通讯录用户
        /// <summary>
        /// 删除通讯录用户
        /// </summary>
        /// <param name="id">通讯录自增ID</param>
        /// <returns></returns>
        public BaseDto RemovePhoneBookUser(long id)
        {
            BaseDto baseDto = new BaseDto();
            // Calls DeletedPhoneBook on the remote; the result is built the same way as in the
            // other commands.
            ResponseEntity<RemoteModel<object>> responseEntity = phoneBookRemote.DeletedPhoneBook(id);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // Set only after the 1000 check, so this path always returns 1000.
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 删除通讯录用户

    }
}
