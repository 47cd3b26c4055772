using Syteria.Biz.Dto;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;


namespace Syteria.Biz.Service
{
    public interface IMemberCenterService 
    {
        /// <summary>
        ///  获取账号会员情况
        /// </summary>
        /// <returns></returns>
        CheckMemberDto Check();

        /// <summary>
        /// 获取会员产品列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SysMemberProductDto> MemberProdctList();

        /// <summary>
        /// 会员支付-创建会员支付订单
        /// </summary>
        /// <param name="memberProductId">会员Id</param>
        /// <returns></returns>
        PurchaserMemberProductPayOrderDto Create(string memberProductId);

        /// <summary>
        /// 支付状态
        /// </summary>
        /// <param name="orderId">会员支付订单Id</param>
        /// <returns></returns>
        DataDto<int> OrderStatus(string orderId);
    }
}
