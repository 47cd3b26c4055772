using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IAccountClientService
    {
        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<AccountClientDto> getAll();

        /// <summary>
        /// 获取客户列表，不包含余额，欠款信息
        /// </summary>
        /// <returns></returns>
        RemoteCollection<AccountClientDto> getSimpleAll();

        /// <summary>
        /// 获取客户资金明细报表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<AccountClientReportDto> getReportInfo(string name, string phone, int payType);

        /// <summary>
        /// 删除客户
        /// </summary>
        /// <param name="clientName">客户名称</param>
        /// <param name="phone">手机号</param>
        /// <returns></returns>
        BaseDto RemoveAccountClient(string clientName, string phone);
    }
}
