/*
 * Fetches the newest software version record from the remote service and maps it to a
 * SoftwareVersionDto. A missing response or body, or a 408/417 status, yields code 1500 with a
 * network-failure message. Otherwise the server's Code and Mistake are copied and, when Flag is
 * set, the version fields are filled in. UpdateUtils reads this result to decide whether to launch
 * the upgrader.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// 软件更新Service
    /// </summary>
    [ServiceAttribute(typeof(ISoftwareService))]
    public class SoftwareService : ISoftwareService
    {

        /// <summary>
        /// Set once by the constructor; the only collaborator of this service.
        /// </summary>
        private ISoftwareRemote softwareRemote;

        /// <summary>
		/// 构造函数
		/// </summary>
		public SoftwareService(ISoftwareRemote softwareRemote)
        {
            this.softwareRemote = softwareRemote;
        }

        /// <summary>
        /// 获取SFE最新的一个版本
        /// </summary>
        /// <returns></returns>
        public SoftwareVersionDto getLatest()
        {
            SoftwareVersionDto softwareVersionDto = new SoftwareVersionDto();
            ResponseEntity<RemoteModel<SoftwareVersionRM>> responseEntity = softwareRemote.getLatest();
            if (responseEntity == null || responseEntity.Body == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                softwareVersionDto.Code = 1500;
                softwareVersionDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return softwareVersionDto;
            }
            RemoteModel<SoftwareVersionRM> remoteModel = responseEntity.Body;
            softwareVersionDto.Code = remoteModel.Code;
            softwareVersionDto.Mistake = remoteModel.Mistake;
            // Flag is read after Code is copied; a failed reply leaves Version empty, which keeps
            // the update check from acting on it.
            if (softwareVersionDto.Flag)
            {
                SoftwareVersionRM softwareVersionRM = remoteModel.Data;
                if (softwareVersionRM != null)
                {
                    // A null Id becomes 0; Version stays the server's raw string and is parsed
                    // only by the caller.
                    softwareVersionDto.Id = softwareVersionRM.Id.GetValueOrDefault();
                    softwareVersionDto.Title = softwareVersionRM.Title;
                    softwareVersionDto.Description = softwareVersionRM.Description;
                    softwareVersionDto.Version = softwareVersionRM.Version;
                    softwareVersionDto.FileUrl = softwareVersionRM.FileUrl;
                    softwareVersionDto.Addtime = softwareVersionRM.Addtime;
                }
            }
            return softwareVersionDto;
        }

    }
}
