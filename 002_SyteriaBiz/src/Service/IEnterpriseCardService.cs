using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IEnterpriseCardService
    {
        /// <summary>
        /// 获取企业名片信息
        /// </summary>
        /// <returns></returns>
        EnterpriseCardDto GetEnterpriseCard();

        /// <summary>
        /// 修改企业名片信息
        /// </summary>
        /// <param name="qrCode">二维码信息</param>
        /// <param name="companyName">公司名称</param>
        /// <param name="address">公司地址</param>
        /// <param name="phone">公司电话</param>
        /// <param name="configValue">配置值</param>
        /// <returns></returns>
        BaseDto SaveEnterpriseCard(string qrCode, string companyName, string address, string phone, string configValue);
    }
}
