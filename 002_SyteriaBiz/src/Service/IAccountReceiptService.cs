using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 收入管理Service
    /// </summary>
    public interface IAccountReceiptService
    {
        /// <summary>
        /// 获取收入款项列表
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="payees">查询条件，收款方，userID集合</param>
        /// <param name="receiptTypes">查询条件，收款类型集合</param>
        /// <returns></returns>
        RemoteCollection<AccountReceiptDto> GetAll(string sTime, string eTime, string payees, string receiptTypes);

        /// <summary>
        /// 获取单条款项
        /// </summary>
        /// <param name="id">款项Id</param>
        /// <returns></returns>
        AccountReceiptDto GetAccountReceipt(long id);
               
        /// <summary>
        /// 创建款项
        /// </summary>
        /// <param name="payee"></param>
        /// <param name="phone"></param>    
        /// <param name="receiptType"></param>        
        /// <param name="money"></param>
        /// <param name="receiptTime"></param>
        /// <param name="description"></param>
        /// <returns></returns>   
        BaseDto CreateReceipt(string payee, string phone, int receiptType, double money, string receiptTime, string description);

        /// <summary>
        /// 修改款项
        /// </summary>
        /// <param name="id">款项Id</param>  
        /// <param name="payee"></param>
        /// <param name="phone">手机号</param>    
        /// <param name="receiptType">收款类型</param>        
        /// <param name="money">金额</param>
        /// <param name="receiptTime">收款时间</param>
        /// <param name="description">备注</param>
        /// <returns></returns>  
        BaseDto ModifyReceipt(long id, string payee, string phone, int receiptType, double money, string receiptTime, string description);

        /// <summary>
        /// 删除收款
        /// </summary>
        /// <param name="id">款项Id</param>
        /// <returns></returns>      
        BaseDto RemoveReceipt(long id);
    }
}
