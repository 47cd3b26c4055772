/*
 * Wraps the remote enterprise card calls for the service layer. Each method calls the injected
 * IEnterpriseCardRemote once and treats a missing response, a request-timeout status, an
 * expectation-failed status or an absent body as a transport failure. Such a failure returns local
 * code 1500 with a fixed message. Otherwise the method copies the remote code, message and, for
 * reads, the card payload into a DTO. GetEnterpriseCard reads the card and SaveEnterpriseCard
 * writes it; the two share only the remote field.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
    [ServiceAttribute(typeof(IEnterpriseCardService))]
    public class EnterpriseCardService : IEnterpriseCardService
    {
        /// <summary>
        /// Set once by the constructor and used by both methods for every call.
        /// </summary>
        private IEnterpriseCardRemote enterpriseCardRemote;

        public EnterpriseCardService(IEnterpriseCardRemote enterpriseCardRemote)
        {
            this.enterpriseCardRemote = enterpriseCardRemote;
        }

        public EnterpriseCardDto GetEnterpriseCard()
        {
            var dto = new EnterpriseCardDto();

            var response = this.enterpriseCardRemote.GetEnterpriseCard();

            // These four conditions end the method before Body is read, so the caller sees code
            // 1500 rather than an exception. Any other HTTP status that still carries a body falls
            // through and reports the remote code instead.
            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            // Code and Mistake are copied whatever the outcome, so a failed remote call still
            // passes its own code and message to the caller.
            dto.Code = remoteModel.Code;
            dto.Mistake = remoteModel.Mistake;

            // Card fields are filled only when Flag holds and the remote Data is present.
            // Otherwise the DTO keeps its default fields beside the copied code.
            if (dto.Flag)
            {
                var remoteContact = remoteModel.Data;

                if(remoteContact != null)
                {
                    dto.Id = remoteContact.Id;
                    dto.CompanyName = remoteContact.CompanyName;
                    dto.PhoneNumber = remoteContact.PhoneNumber;
                    dto.Address = remoteContact.Address;
                    dto.ConfigValue = remoteContact.ConfigValue;
                    dto.QrCode = remoteContact.QrCode;
                    dto.QrCodeUrl = remoteContact.QrCodeUrl;
                    dto.AddTime = remoteContact.AddTime;
                    dto.Targets = remoteContact.Targets;
                }
            }

            return dto;
        }

        public BaseDto SaveEnterpriseCard(string qrCode, string companyName, string address, string phone, string configValue)
        {
            var dto = new BaseDto();

            var response = this.enterpriseCardRemote.SaveEnterpriseCard(qrCode, companyName, address, phone, configValue);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            // Only code 1000 is treated as success here: it is returned without a message, while
            // any other code comes back together with the remote Mistake text.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                dto.Code = remoteModel.Code;
                dto.Mistake = remoteModel.Mistake;
                return dto;
            }
            else
            {
                dto.Code = remoteModel.Code;
                return dto;
            }
        }
    }
}
