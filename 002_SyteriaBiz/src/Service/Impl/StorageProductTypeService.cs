/*
 * Wraps the product-type remote client to list the types of a sample filtered by name and to
 * create or remove a single type. Every method issues one remote call and turns a null response, a
 * 408 or 417 status, or a missing body into Code 1500 with a fixed network-failure message.
 * Otherwise it relays the remote Code and Mistake, and it maps type records to DTOs only when the
 * remote Code is 1000.
 */
using System.Collections.Generic;
using System.Net;

using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageProductTypeService))]
    public class StorageProductTypeService : IStorageProductTypeService
    {
        /// <summary>
        /// Injected client and the service's only state; there is no required call order.
        /// </summary>
        private IStorageProductTypeRemote storageProductTypeRemote;

        public StorageProductTypeService(IStorageProductTypeRemote storageProductTypeRemote)
        {
            this.storageProductTypeRemote = storageProductTypeRemote;
        }

        /// <summary>
        /// Lists types under productSampleId whose names match productTypeName. The collection
        /// stays empty unless the remote Code is 1000 and Data is present, but it always carries
        /// the remote Code and Mistake once a body arrived.
        /// </summary>
        public RemoteCollection<StorageProductTypeDto> getAll(long productSampleId, string productTypeName)
        {
            RemoteCollection<StorageProductTypeDto> result = new RemoteCollection<StorageProductTypeDto>();
            // getData
            var responseEntity = storageProductTypeRemote.GetAll(productSampleId, productTypeName);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            // Copied ahead of the 1000 check so a remote failure is visible to the caller.
            result.Code = remoteData.Code;
            result.Mistake = remoteData.Mistake;
            if (remoteData != null && remoteData.Code == 1000)
            {
                var dataDto = remoteData.Data;
                if (dataDto != null)
                foreach (StorageProductTypeRM rm in dataDto)
                {
                    StorageProductTypeDto dto = new StorageProductTypeDto();
                    // A null remote Id maps to the Id type's default value rather than failing.
                    dto.Id = rm.Id.GetValueOrDefault();
                    dto.Name = rm.Name;
                    dto.Description = rm.Description;
                    dto.Tag = rm.Tag;
                    dto.AddTime = rm.AddTime;
                    dto.LastUpdateTime = rm.LastUpdateTime;
                    result.Add(dto);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a type under productSampleId. It returns 1500 on transport failure, the remote
        /// Code plus Mistake on a non-1000 result, and only the Code on success.
        /// </summary>
        public BaseDto Create(long productSampleId, string productTypeName, string description)
        {
            BaseDto result = new BaseDto();
            // getData
            var responseEntity = storageProductTypeRemote.Create(productSampleId, productTypeName, description);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            // Body is known to be non-null at this point, so the first branch is entered only for
            // a non-1000 Code.
            if (remoteData == null || remoteData.Code != 1000)
            {
                result.Code = remoteData.Code;
                result.Mistake = remoteData.Mistake;
            }
            else
            {
                result.Code = remoteData.Code;
            }
            return result;
        }


        /// <summary>
        /// Deletes the type by id and reports the outcome under the same rules as Create.
        /// </summary>
        public BaseDto Remove(long id)
        {
            BaseDto result = new BaseDto();
            // getData
            var responseEntity = storageProductTypeRemote.Remove(id);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            if (remoteData == null || remoteData.Code != 1000)
            {
                result.Code = remoteData.Code;
                result.Mistake = remoteData.Mistake;
            }
            else
            {
                result.Code = remoteData.Code;
            }
            return result;
        }
    }
}
