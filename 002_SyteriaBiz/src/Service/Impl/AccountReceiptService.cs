/*
 * Wraps the receipt-record remote calls in the same way the payment service handles payments: a
 * filtered list, a single record by id, and create, modify and remove. Each method makes one call
 * through the injected IAccountReceiptRemote. A null result, a RequestTimeout or ExpectationFailed
 * status, or a missing body becomes code 1500 with a fixed network-failure message. Otherwise the
 * remote Code, and in most methods the Mistake, are copied, and receipt fields are mapped only
 * when the code is 1000. Callers judge success by comparing Code with 1000.
 */
using System.Collections.Generic;

using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto.Remote;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IAccountReceiptService))]
    public class AccountReceiptService : IAccountReceiptService
    {
        private IAccountReceiptRemote accountReceiptRemote;
        public AccountReceiptService(IAccountReceiptRemote accountReceiptRemote)
        {
            this.accountReceiptRemote = accountReceiptRemote;
        }

        /// <summary>
        /// payees and receiptTypes are filter strings forwarded unchanged, like the sTime and eTime
        /// bounds.
        /// </summary>
        public RemoteCollection<Entity.Remote.AccountReceiptDto> GetAll(string sTime, string eTime, string payees, string receiptTypes)
        {
            var collectionDto = new RemoteCollection<Entity.Remote.AccountReceiptDto>();
            var httpResult = accountReceiptRemote.GetAll(sTime, eTime, payees, receiptTypes);

            // A timeout, an expectation failure, no result and an empty body all produce the same
            // 1500 result, so the caller cannot tell them apart.
            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                collectionDto.Code = 1500;
                collectionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return collectionDto;
            }
            var remoteModel = httpResult.Body;
            // Code and Mistake are copied before the success test, so a failed query returns an
            // empty collection that still carries the remote's reason.
            collectionDto.Code = remoteModel.Code;
            collectionDto.Mistake = remoteModel.Mistake;

            if (remoteModel != null && remoteModel.Code == 1000)
            {
                var ls = remoteModel.Data;
                // This null check has no braces, so it guards the whole foreach that follows; with
                // code 1000 and no Data the collection is simply empty.
                if (ls != null)
                foreach (var item in ls)
                {
                    var dto = new Entity.Remote.AccountReceiptDto();
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Payee = item.Payee;
                    dto.PayeePhoneNumber = item.PayeePhoneNumber;
                    // Nullable money, type and id values become 0 here; a receipt sent with
                    // ReceiptMoney null is listed with ReceiptMoney 0.
                    dto.ReceiptMoney = item.ReceiptMoney.GetValueOrDefault();
                    dto.Description = item.Description;
                    dto.ReceiptType = item.ReceiptType.GetValueOrDefault();
                    // ReceiptTypeText is taken from the remote next to ReceiptType; no mapping
                    // from number to text is done here.
                    dto.ReceiptTypeText = item.ReceiptTypeText;
                    dto.PlusMoney = item.PlusMoney.GetValueOrDefault();
                    dto.ReceiptTime = item.ReceiptTime;
                    collectionDto.Add(dto);
                }
            }

            return collectionDto;
        }
        /// <summary>
        /// The returned DTO holds both the status fields and the receipt fields, so callers check
        /// Code before reading the record.
        /// </summary>
        public Entity.Remote.AccountReceiptDto GetAccountReceipt(long id)
        {
            // Created before the call so that every failure path returns it with only Code and
            // Mistake filled in.
            var dto = new Entity.Remote.AccountReceiptDto();
            var httpResult = accountReceiptRemote.GetAccountReceipt(id);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var remoteModel = httpResult.Body;

            dto.Code = remoteModel.Code;
            dto.Mistake = remoteModel.Mistake;

            if (remoteModel != null && remoteModel.Code == 1000)
            {
                var item = remoteModel.Data;
                // When the code is 1000 but Data is null, a success code is returned on a DTO
                // whose receipt fields were never filled in.
                if (item != null)
                {
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Payee = item.Payee;
                    dto.PayeePhoneNumber = item.PayeePhoneNumber;
                    dto.ReceiptMoney = item.ReceiptMoney.GetValueOrDefault();
                    dto.Description = item.Description;
                    dto.ReceiptType = item.ReceiptType.GetValueOrDefault();
                    dto.ReceiptTypeText = item.ReceiptTypeText;
                    dto.PlusMoney = item.PlusMoney.GetValueOrDefault();
                    dto.ReceiptTime = item.ReceiptTime;
                }
            }

            return dto;
        }

        /// <summary>
        /// money is a double and receiptTime a string, both sent without checks here; any
        /// validation is left to the remote.
        /// </summary>
        public BaseDto CreateReceipt(string payee, string phone, int receiptType, double money, string receiptTime, string description)
        {
            var resultDto = new BaseDto();
            var httpResult = accountReceiptRemote.CreateReceipt(payee, phone, receiptType, money, receiptTime, description);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            // Both outcomes copy the same Code and Mistake; the branch only separates the two
            // cases.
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

        /// <summary>
        /// id picks the receipt to change, and every other field is sent again in full.
        /// </summary>
        public BaseDto ModifyReceipt(long id, string payee, string phone, int receiptType, double money, string receiptTime, string description)
        {
            var resultDto = new BaseDto();
            var httpResult = accountReceiptRemote.ModifyReceipt(id, payee, phone, receiptType, money, receiptTime, description);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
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


        /// <summary>
        /// Removes by id alone and returns only the status.
        /// </summary>
        public BaseDto RemoveReceipt(long id)
        {
            var resultDto = new BaseDto();
            var httpResult = accountReceiptRemote.RemoveReceipt(id);
            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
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
                // On success only Code is copied, unlike the other write methods here, so a
                // success message from the remote is not passed on.
                resultDto.Code = httpResultBody.Code;
                return resultDto;
            }
        }
    }
}
