using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 往来收款远程服务
    /// </summary>
    [HttpMapping("", "/api/AccountReceipt")]
    public interface IAccountReceiptRemote
    {
        /// <summary>
        /// 返回往来收款列表
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountReceiptRM>>> GetAll(
            [ParamMapping("sTime")] string sTime,
            [ParamMapping("eTime")] string eTime,
            [ParamMapping("payees")] string payees,
            [ParamMapping("receiptTypes")] string receiptTypes);

        /// <summary>
        /// 获取往来收款详情
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getAccountReceipt")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<AccountReceiptRM>> GetAccountReceipt([ParamMapping("id")] long id);

        /// <summary>
        /// 创建往来收款
        /// </summary>
        /// <returns></returns>
        [PostMapping(RouteName = "createReceipt")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateReceipt(
            [ParamMapping("payee")] string payee,
            [ParamMapping("phone")] string phone,
            [ParamMapping("receiptType")] int receiptType,
            [ParamMapping("money")] double money,
            [ParamMapping("receiptTime")] string receiptTime,
            [ParamMapping("description")] string description);

        /// <summary>
        /// 修改往来收款
        /// </summary>
        /// <returns></returns>
        [PostMapping(RouteName = "modifyReceipt")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyReceipt(
            [ParamMapping("id")] long id,
            [ParamMapping("payee")] string payee,
            [ParamMapping("phone")] string phone,
            [ParamMapping("receiptType")] int receiptType,
            [ParamMapping("money")] double money,
            [ParamMapping("receiptTime")] string receiptTime,
            [ParamMapping("description")] string description);

        /// <summary>
        /// 删除往来收款
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "removeReceipt")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveReceipt([ParamMapping("id")] long id);
    }
}
