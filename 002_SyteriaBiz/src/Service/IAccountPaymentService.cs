using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 支出管理Service
    /// </summary>
    public interface IAccountPaymentService
    {
        /// <summary>
        /// 获取支出款项列表
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="payers">收款方，userID集合</param>
        /// <param name="payTypes">收款类型集合</param>
        /// <returns></returns>
        RemoteCollection<AccountPaymentDto> GetAll(string sTime, string eTime, string payers,string payTypes);

        /// <summary>
        /// 获取单条款项
        /// </summary>
        /// <param name="id">款项Id</param>
        /// <returns></returns>
        AccountPaymentDto GetAccountPayment(long id);

        /// <summary>
        /// 创建款项
        /// </summary>
        /// <param name="payer"></param>
        /// <param name="phone"></param>    
        /// <param name="payType"></param>        
        /// <param name="money"></param>
        /// <param name="payTime"></param>
        /// <param name="description"></param>
        /// <returns></returns>   
        BaseDto CreatePayment(string payer, string phone, int payType, double money, string payTime, string description);

        /// <summary>
        /// 修改款项
        /// </summary>
        /// <param name="id">款项Id</param>  
        /// <param name="payer"></param>
        /// <param name="phone">手机号</param>    
        /// <param name="payType">支出类型</param>        
        /// <param name="money">金额</param>
        /// <param name="payTime">付款时间</param>
        /// <param name="description">备注</param>
        /// <returns></returns>  
        BaseDto ModifyPayment(long id, string payer, string phone, int payType, double money, string payTime, string description);

        /// <summary>
        /// 删除付款
        /// </summary>
        /// <param name="id">款项Id</param>
        /// <returns></returns>      
        BaseDto RemovePayment(long id);
    }
}
