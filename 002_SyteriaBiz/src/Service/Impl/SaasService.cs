/*
 * Wraps the remote SaaS feature calls: listing the SMS features and opening one feature as a paid
 * order. Both methods make one call on the injected remote. A missing response or a 408/417 status
 * returns code 1500 with a network-failure message. Otherwise the server's Code and Mistake are
 * copied, and the payload is copied only when the code is 1000.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Saas功能服务
    /// </summary>
    [ServiceAttribute(typeof(ISaasService))]
    public class SaasService : ISaasService
    {


        /// <summary>
        /// Set once by the constructor and shared by both methods.
        /// </summary>
        private ISaasRemote saasRemote;

        /// <summary>
		/// 构造函数
		/// </summary>
		public SaasService(ISaasRemote saasRemote)
        {
            this.saasRemote = saasRemote;
        }

        /// <summary>
        /// 查询全部短信saas功能
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<SaasDto> GetSmsAll()
        {
            RemoteCollection<SaasDto> remoteCollection = new RemoteCollection<SaasDto>();
            ResponseEntity<RemoteModel<List<SaasRM>>> responseEntity = saasRemote.GetSmsAll();
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<SaasRM>> remoteModel = responseEntity.Body;
            // A null body skips this copy, leaving Code and Mistake at the collection's defaults,
            // and also skips the success branch below, so the caller receives an empty collection.
            if (remoteModel != null)
            {
                remoteCollection.Code = remoteModel.Code;
                remoteCollection.Mistake = remoteModel.Mistake;
            }
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                List<SaasRM> saasRMList = remoteModel.Data;
                if (saasRMList != null && saasRMList.Count > 0)
                {
                    foreach (SaasRM saasRM in saasRMList)
                    {
                        SaasDto saasDto = new SaasDto();
                        // Nullable fields are collapsed with GetValueOrDefault, so a missing Id,
                        // SaasMoney, Enabled, SaasTypeId or EffectiveTime becomes its type's
                        // default, such as 0 for a number.
                        saasDto.Id = saasRM.Id.GetValueOrDefault();
                        saasDto.Name = saasRM.Name;
                        saasDto.SaasCode = saasRM.SaasCode;
                        saasDto.SaasMoney = saasRM.SaasMoney.GetValueOrDefault();
                        saasDto.Enabled = saasRM.Enabled.GetValueOrDefault();
                        saasDto.AddTime = saasRM.AddTime;
                        saasDto.SaasConfigValue = saasRM.SaasConfigValue;
                        saasDto.SaasTypeId = saasRM.SaasTypeId.GetValueOrDefault();
                        saasDto.EffectiveTime = saasRM.EffectiveTime.GetValueOrDefault();
                        remoteCollection.Add(saasDto);
                    }
                }
            }
            return remoteCollection;
        }


        /// <summary>
        /// 开通Saas功能
        /// </summary>
        /// <param name="id">saas长id eg:429193656498944、429193620750337   code:30-007</param>
        /// <param name="payType">支付类型 eg:1 支付宝  2微信支付    code:30-010</param>
        /// <returns></returns>
        public OpenSaasOrderDto OpenSaas(long id, int payType)
        {
            OpenSaasOrderDto openSaasOrderDto = new OpenSaasOrderDto();
            // id and payType are forwarded as given, with no validation in this method.
            ResponseEntity<RemoteModel<OpenSaasOrderRM>> responseEntity = saasRemote.OpenSaas(id, payType);
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                openSaasOrderDto.Code = 1500;
                openSaasOrderDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return openSaasOrderDto;
            }
            RemoteModel<OpenSaasOrderRM> remoteModel = responseEntity.Body;
            openSaasOrderDto.Code = remoteModel.Code;
            openSaasOrderDto.Mistake = remoteModel.Mistake;
            // On any code other than 1000 the order fields stay unset and only the server's Code
            // and Mistake are returned.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                OpenSaasOrderRM oso = remoteModel.Data;
                if (oso != null)
                {
                    // A missing order id becomes 0, so 0 here means the server sent none.
                    openSaasOrderDto.SaasOrderId = oso.SaasOrderId.GetValueOrDefault();
                    openSaasOrderDto.SaasOrderNumber = oso.SaasOrderNumber;
                    openSaasOrderDto.SaasPayUrl = oso.SaasPayUrl;
                }
            }
            return openSaasOrderDto;
        }




    }
}
