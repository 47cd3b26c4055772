using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 赠险开通
    /// </summary>
    public interface ISaasService
    {
        /// <summary>
        /// 获取可用赠险的列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SaasDto> GetSmsAll();

        /// <summary>
        /// 开通赠险
        /// </summary>
        /// <param name="id">赠险Id</param>
        /// <param name="payType">支付方式</param>
        /// <returns></returns>
        OpenSaasOrderDto OpenSaas(long id, int payType);
    }
}
