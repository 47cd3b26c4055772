using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 往来付款远程服务
    /// </summary>
    [HttpMapping("", "/api/AccountPayment")]
    public interface IAccountPaymentRemote
    {
        /// <summary>
        /// 返回往来付款列表
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountPaymentRM>>> GetAll(
            [ParamMapping("sTime")] string sTime,
            [ParamMapping("eTime")] string eTime,
            [ParamMapping("payers")] string payers,
            [ParamMapping("payTypes")] string payTypes);

        /// <summary>
        /// 获取往来付款详情
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getAccountPayment")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<AccountPaymentRM>> GetAccountPayment([ParamMapping("id")] long id);

        /// <summary>
        /// 创建往来付款
        /// </summary>
        /// <returns></returns>
        [PostMapping(RouteName = "createPayment")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreatePayment(
            [ParamMapping("payer")] string payer,
            [ParamMapping("phone")] string phone,
            [ParamMapping("payType")] int payType,
            [ParamMapping("money")] double money,
            [ParamMapping("payTime")] string payTime,
            [ParamMapping("description")] string description);

        /// <summary>
        /// 修改往来付款
        /// </summary>
        /// <returns></returns>
        [PostMapping(RouteName = "modifyPayment")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyPayment(
            [ParamMapping("id")] long id,
            [ParamMapping("payer")] string payer,
            [ParamMapping("phone")] string phone,
            [ParamMapping("payType")] int payType,
            [ParamMapping("money")] double money,
            [ParamMapping("payTime")] string payTime,
            [ParamMapping("description")] string description);

        /// <summary>
        /// 删除往来付款
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "removePayment")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePayment([ParamMapping("id")] long id);
    }
}
