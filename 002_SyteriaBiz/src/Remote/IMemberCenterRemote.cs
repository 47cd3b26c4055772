/*
 * Declares the membership calls as an HTTP client under /api/MemberCenter, and all of them are
 * GETs. MemberProductList lists SysMemberProductRM products. Create takes a product id and returns
 * a pay order record. OrderStatus takes an order id and returns an Int32 status, which is the step
 * the caller polls after Create.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/MemberCenter")]
    public interface IMemberCenterRemote
    {
        /// <summary>
        /// Takes no arguments and returns a CheckMemberRM record.
        /// </summary>
        [GetMapping(RouteName = "check")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<CheckMemberRM>> Check();

        /// <summary>
        /// 创建支付订单
        /// </summary>
        /// <param name="memberProductId"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "create")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<PurchaserMemberProductPayOrderRM>> Create(String memberProductId);

        /// <summary>
        /// 支付轮询
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "orderStatus")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Int32>> OrderStatus(String orderId);

        /// <summary>
        /// 获取开通会员产品
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "memberProductList")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SysMemberProductRM>>> MemberProductList();
    }
}
