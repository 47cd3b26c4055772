/*
 * Wraps the payment-record remote calls: a filtered list, a single record by id, and create,
 * modify and remove. Every method calls the injected IAccountPaymentRemote once. A null result, a
 * RequestTimeout or ExpectationFailed status, or a missing body is reduced to code 1500 with a
 * fixed network-failure message. Otherwise the remote Code and Mistake are copied onto the result,
 * and payment fields are mapped only when the code is 1000. The write methods return a bare
 * BaseDto that carries this status, so callers decide success by comparing Code with 1000.
 */
using System.Collections.Generic;
using Syteria.Biz.Service;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto.Remote;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IAccountPaymentService))]
    public class AccountPaymentService : IAccountPaymentService
    {
        private IAccountPaymentRemote accountPaymentRemote;
        public AccountPaymentService(IAccountPaymentRemote accountPaymentRemote)
        {
            this.accountPaymentRemote = accountPaymentRemote;
        }

        /// <summary>
        /// sTime, eTime, payers and payTypes are forwarded as plain strings; their format is
        /// whatever the remote accepts, and nothing is parsed or checked here.
        /// </summary>
        public RemoteCollection<Entity.Remote.AccountPaymentDto> GetAll(string sTime, string eTime, string payers, string payTypes)
        {
            var collectionDto = new RemoteCollection<Entity.Remote.AccountPaymentDto>();
            var httpResult = accountPaymentRemote.GetAll(sTime, eTime, payers, payTypes);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                collectionDto.Code = 1500;
                collectionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return collectionDto;
            }
            var remoteModel = httpResult.Body;

            // The remote code and message are copied before the success test, so a rejected query
            // still tells the caller why it failed.
            collectionDto.Code = remoteModel.Code;
            collectionDto.Mistake = remoteModel.Mistake;

            // Rows are mapped only when the code is 1000; any other code returns an empty
            // collection that carries the remote code and message.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                var ls = remoteModel.Data;
                // When Data is null on success, the result is an empty collection with code 1000.
                if (ls != null)
                foreach (var item in ls)
                {
                    var dto = new Entity.Remote.AccountPaymentDto();
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Payer = item.Payer;
                    dto.PayerPhoneNumber = item.PayerPhoneNumber;
                    // Nullable ids, amounts and types become 0 through GetValueOrDefault; a row
                    // whose PlusMoney is null comes back with PlusMoney 0.
                    dto.PayMoney = item.PayMoney.GetValueOrDefault();
                    dto.Description = item.Description;
                    dto.PayType = item.PayType.GetValueOrDefault();
                    // PayTypeText is taken from the remote next to the numeric PayType; no lookup
                    // from number to text happens here.
                    dto.PayTypeText = item.PayTypeText;
                    dto.PlusMoney = item.PlusMoney.GetValueOrDefault();
                    dto.PayTime = item.PayTime;

                    collectionDto.Add(dto);
                }
            }

            return collectionDto;
        }
        /// <summary>
        /// Returns the record DTO itself rather than a wrapper, so the status Code and Mistake
        /// travel on the same object as the payment fields.
        /// </summary>
        public Entity.Remote.AccountPaymentDto GetAccountPayment(long id)
        {
            // Created up front, so the failure paths return it with only Code and Mistake set and
            // no payment fields filled in.
            var dto = new Entity.Remote.AccountPaymentDto();
            var httpResult = accountPaymentRemote.GetAccountPayment(id);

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
                // With code 1000 but no Data, the caller gets a success code on a DTO whose
                // payment fields were never filled in.
                if (item != null)
                {
                    dto.Id = item.Id.GetValueOrDefault();
                    dto.Payer = item.Payer;
                    dto.PayerPhoneNumber = item.PayerPhoneNumber;
                    dto.PayMoney = item.PayMoney.GetValueOrDefault();
                    dto.Description = item.Description;
                    dto.PayType = item.PayType.GetValueOrDefault();
                    dto.PayTypeText = item.PayTypeText;
                    dto.PlusMoney = item.PlusMoney.GetValueOrDefault();
                    dto.PayTime = item.PayTime;
                }
            }

            return dto;
        }
        /// <summary>
        /// money is sent as a double and payTime as a string, both without checks here; any
        /// validation is left to the remote.
        /// </summary>
        public BaseDto CreatePayment(string payer, string phone, int payType, double money, string payTime, string description)
        {
            var resultDto = new BaseDto();
            var httpResult = accountPaymentRemote.CreatePayment(payer, phone, payType, money, payTime, description);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            // Both branches copy the same Code and Mistake; the branch only marks which outcome
            // occurred.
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
        /// id selects the record to change, and every other field is sent in full, in the same way
        /// as CreatePayment.
        /// </summary>
        public BaseDto ModifyPayment(long id, string payer, string phone, int payType, double money, string payTime, string description)
        {
            var resultDto = new BaseDto();
            var httpResult = accountPaymentRemote.ModifyPayment(id, payer, phone, payType, money, payTime, description);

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
        /// Removal is by id alone, and only the remote status is returned.
        /// </summary>
        public BaseDto RemovePayment(long id)
        {
            var resultDto = new BaseDto();
            var httpResult = accountPaymentRemote.RemovePayment(id);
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
    }
}
