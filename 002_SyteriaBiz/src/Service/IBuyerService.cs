using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IBuyerService
    {
        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>        
        /// <param name="sName">买家名称</param> 
        /// <param name="sBizCount">开始交易量</param>
        /// <param name="eBizCount">结束交易量</param>
        /// <returns></returns>
        RemoteCollection<BuyerDto> GetAll(string sTime, string eTime, string sName, long sBizCount, long eBizCount);

        /// <summary>
        /// 获取买家下拉列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<BuyerSimpleDto> GetBuyerAll();

        /// <summary>
        /// 获取客户
        /// </summary>
        /// <param name="id">客户Id</param>
        /// <returns></returns>
        BuyerDto GetBuyer(long id);

        /// <summary>
        /// 创建客户
        /// </summary>
        /// <param name="buyerName">客户名称</param>
        /// <param name="phone">手机号</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        BaseDto CreateBuyer(string buyerName, string phone, string description);

        /// <summary>
        /// 修改客户
        /// </summary>
        /// <param name="id">客户Id</param>
        /// <param name="buyerName">客户名称</param>
        /// <param name="phone">手机号</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        BaseDto ModifyBuyer(long id, string buyerName, string phone, string description);

        /// <summary>
        /// 删除买家
        /// </summary>
        /// <param name="id">买家Id</param>
        /// <returns></returns>      
        BaseDto RemoveBuyer(long id);
    }
}
