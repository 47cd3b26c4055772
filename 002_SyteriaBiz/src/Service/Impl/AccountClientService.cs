/*
 * Adapts the account-client remote calls into local result objects. Each public method makes one
 * call through the injected IAccountClientRemote and then sorts the outcome. A null result, a
 * RequestTimeout or ExpectationFailed status, or a missing body becomes code 1500 with a fixed
 * message saying the HTTP request failed, possibly because the network is unstable. Otherwise the
 * remote body's Code is copied, and only when that code is 1000 are the rows mapped field by field
 * into local DTOs. No state is kept besides the remote client, so the methods can be called in any
 * order.
 */
using System.Collections.Generic;
using Syteria.Biz.Service;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto.Remote;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IAccountClientService))]
    public class AccountClientService : IAccountClientService
    {
        /// <summary>
        /// Set once by the constructor and used by every method; each call goes to the remote
        /// directly, with nothing cached between calls.
        /// </summary>
        private IAccountClientRemote accountClientRemote;
        public AccountClientService(IAccountClientRemote accountClientRemote)
        {
            this.accountClientRemote = accountClientRemote;
        }

        /// <summary>
        /// 获取全部客户
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<Entity.Remote.AccountClientDto> getAll()
        {
            // Created before the remote call so that every exit, success or failure, returns this
            // one collection with its Code set.
            var collectionDto = new RemoteCollection<Entity.Remote.AccountClientDto>();
            var httpResult = this.accountClientRemote.GetAll();

            // Three different transport problems are reduced to one case, so a caller sees only
            // Code 1500 and the fixed message, never the actual HTTP status.
            if (httpResult==null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                collectionDto.Code = 1500;
                collectionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return collectionDto;
            }
            var remoteModel = httpResult.Body;

            // Code is copied before the success test, so a caller can tell a rejection reported by
            // the remote (any code other than 1000) from the local 1500.
            collectionDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                collectionDto.Mistake = remoteModel.Mistake;
                return collectionDto;
            }
            var ls = remoteModel.Data;
            // A null or empty Data list is not treated as an error; the collection comes back with
            // the remote code and no items.
            if (ls != null && ls.Count > 0)
            {
                foreach (var item in ls)
                {
                    var dto = new Entity.Remote.AccountClientDto();
                    // A missing remote Id becomes 0 through GetValueOrDefault, so such a row is
                    // still added rather than skipped.
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Name = item.Name;
                    dto.Phone = item.Phone;
                    dto.AddTime = item.AddTime;
                    collectionDto.Add(dto);
                }
            }
            return collectionDto;
        }

        /// <summary>
        /// 获取简单客户信息
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<Entity.Remote.AccountClientDto> getSimpleAll()
        {
            var collectionDto = new RemoteCollection<Entity.Remote.AccountClientDto>();
            // Follows the same steps as getAll and fills the same four fields; only the remote
            // endpoint differs.
            var httpResult = this.accountClientRemote.GetSimpleAll();

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                collectionDto.Code = 1500;
                collectionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return collectionDto;
            }
            var remoteModel = httpResult.Body;

            collectionDto.Code = remoteModel.Code;
            // Unlike getAll, Mistake is copied before the success test, so a message the remote
            // sends together with code 1000 also reaches the caller.
            collectionDto.Mistake = remoteModel.Mistake;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                collectionDto.Mistake = remoteModel.Mistake;
                return collectionDto;
            }
            var ls = remoteModel.Data;
            if (ls != null && ls.Count > 0)
            {
                foreach (var item in ls)
                {
                    var dto = new Entity.Remote.AccountClientDto();
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Name = item.Name;
                    dto.Phone = item.Phone;
                    dto.AddTime = item.AddTime;
                    collectionDto.Add(dto);
                }
            }
            return collectionDto;
        }

        /// <summary>
        /// 获取收付款报表
        /// </summary>
        /// <param name="clientName"></param>
        /// <param name="clientPhone"></param>
        /// <param name="payTypeId"></param>
        /// <returns></returns>
        public RemoteCollection<Entity.Remote.AccountClientReportDto> getReportInfo(string clientName, string clientPhone, int payTypeId)
        {
            var collectionDto = new RemoteCollection<Entity.Remote.AccountClientReportDto>();
            // The three filters are forwarded unchanged; nothing here checks them or fills in
            // defaults.
            var httpResult = this.accountClientRemote.getReportInfo(clientName, clientPhone, payTypeId);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                collectionDto.Code = 1500;
                collectionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return collectionDto;
            }
            var remoteModel = httpResult.Body;

            collectionDto.Code = remoteModel.Code;
            collectionDto.Mistake = remoteModel.Mistake;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                collectionDto.Mistake = remoteModel.Mistake;
                return collectionDto;
            }
            var ls = remoteModel.Data;
            if (ls != null && ls.Count > 0)
            {
                foreach (var item in ls)
                {
                    var dto = new Entity.Remote.AccountClientReportDto();
                    dto.ClientId = item.ClientId.GetValueOrDefault();
                    dto.ClientName = item.ClientName;
                    dto.ClientPhone = item.ClientPhone;
                    // Each nullable count and amount is flattened with GetValueOrDefault, so a
                    // missing value reads as 0 and looks the same as a real zero; a client with no
                    // receipts gets ReceiptOrderCount 0 and TotalReceiptMoney 0.
                    dto.PaymentOrderCount = item.PaymentOrderCount.GetValueOrDefault();
                    dto.TotalPaymentMoney = item.TotalPaymentMoney.GetValueOrDefault();
                    dto.ReceiptOrderCount = item.ReceiptOrderCount.GetValueOrDefault();
                    dto.TotalReceiptMoney = item.TotalReceiptMoney.GetValueOrDefault();
                    // DiffMoney is taken from the remote as sent; it is not recomputed here from
                    // the payment and receipt totals.
                    dto.DiffMoney = item.DiffMoney.GetValueOrDefault();

                    collectionDto.Add(dto);
                }
            }
            return collectionDto;
        }
        /// <summary>
        /// Returns only a status. The success and failure branches both copy the body's Code and
        /// Mistake, so callers must compare Code with 1000 to know whether the client was removed.
        /// </summary>
        public BaseDto RemoveAccountClient(string clientName,string clientPhone)
        {
            var resultDto = new BaseDto(); var httpResult = this.accountClientRemote.RemoveAccountClient(clientName, clientPhone);
            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout ||
                httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            if (httpResultBody == null || httpResultBody.Code != 1000)
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Mistake = httpResultBody.Mistake;
                return resultDto;
            }
            else
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Mistake = httpResultBody.Mistake;
                return resultDto;
            }        
        }
    }
}
