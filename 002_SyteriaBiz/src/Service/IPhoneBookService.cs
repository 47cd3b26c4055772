using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    public interface IPhoneBookService
    {
        #region 组信息

        /// <summary>
        /// 获取电话本组信息
        /// </summary>
        /// <returns></returns>
        RemoteCollection<PhoneBookGroupDto> GetPhoneBookGroups();

        /// <summary>
        /// 创建电话本组
        /// </summary>
        /// <param name="groupName">组名</param>
        /// <returns></returns>
        BaseDto CreatePhoneBookGroup(string groupName);

        /// <summary>
        /// 修改电话本组
        /// </summary>
        /// <param name="id">主键Id</param>
        /// <param name="groupName">组名</param>
        /// <returns></returns>
        BaseDto ModifyPhoneBookGroup(long id, string groupName);

        /// <summary>
        /// 删除电话本组
        /// </summary>
        /// <param name="id">主键Id</param>       
        /// <returns></returns>
        BaseDto RemovePhoneBookGroup(long id);

        #endregion

        #region 用户信息

        /// <summary>
        /// 获取电话本用户信息
        /// </summary>
        /// <returns></returns>
        RemoteCollection<PhoneBookDto> GetPhoneBooks(string keyword,long phoneBookGroupId);

        /// <summary>
        /// 创建电话本用户
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="phone">手机号</param>
        /// <param name="groupId">组Id</param>
        /// <returns></returns>
        BaseDto CreatePhoneBookUser(string username,string phone,long groupId);

        /// <summary>
        /// 修改电话本用户
        /// </summary>
        /// <param name="id">主键Id</param>
        /// <param name="username">用户名</param>
        /// <param name="phone">手机号</param>
        /// <param name="groupId">组Id</param>
        /// <returns></returns>
        BaseDto ModifyPhoneBookUser(long id,string username, string phone, long groupId);

        /// <summary>
        /// 删除电话本用户
        /// </summary>
        /// <param name="id">主键Id</param>       
        /// <returns></returns>
        BaseDto RemovePhoneBookUser(long id);

        #endregion
    }
}
