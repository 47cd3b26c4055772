using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IFarmerService
    {
        /// <summary>
        /// 获取农户列表
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>        
        /// <param name="sName">农户名称</param> 
        /// <param name="sBizCount">开始交易量</param>
        /// <param name="eBizCount">结束交易量</param>
        /// <returns></returns>
        RemoteCollection<FarmerDto> GetAll(string sTime, string eTime, string sName, long sBizCount, long eBizCount);

        /// <summary>
        /// 获取农户列表-分页
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>        
        /// <param name="sName">农户名称</param> 
        /// <param name="sBizCount">开始交易量</param>
        /// <param name="eBizCount">结束交易量</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="pageSize">每页条数</param>
        /// <returns></returns>
        ListPageDto<FarmerDto> GetAllByPage(string sTime, string eTime, string sName, long sBizCount, long eBizCount, int pageIndex,int pageSize);

        /// <summary>
        /// 获取农户
        /// </summary>
        /// <param name="id">农户Id</param>
        /// <returns></returns>
        FarmerDto GetFarmer(long id);

        /// <summary>
        /// 创建农户
        /// </summary>
        /// <param name="farmerName">农户名称</param>
        /// <param name="phone">手机号</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        BaseDto CreateFarmer(string farmerName, string phone, string description);

        /// <summary>
        /// 修改农户
        /// </summary>
        /// <param name="id">农户Id</param>
        /// <param name="farmerName">农户名称</param>
        /// <param name="phone">手机号</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        BaseDto ModifyFarmer(long id, string farmerName, string phone, string description);

        /// <summary>
        /// 删除农户
        /// </summary>
        /// <param name="id">农户Id</param>
        /// <returns></returns>      
        BaseDto RemoveFarmer(long id);
    }
}
