/*
 * Adapts the product-sample remote client into service results. Each method makes one remote call.
 * A null response, a 408 or 417 status, or a null body becomes Code 1500 with a fixed
 * network-failure message; otherwise the remote Code and Mistake pass through. The listing methods
 * copy records into DTOs only when the remote Code is 1000, and GetDetailAll also copies each
 * sample's type and spec lists. Create and Remove report only a status.
 */
using System.Collections.Generic;
using System.Net;

using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Remote;
using Syteria.Biz.Entity.Remote;


namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageProductSampleService))]
    public class StorageProductSampleService : IStorageProductSampleService
    {
        /// <summary>
        /// Remote client supplied by the constructor; each method makes exactly one call on it, and
        /// the service keeps no other state between calls.
        /// </summary>
        private IStorageProductSampleRemote storageProductSampleRemote;

        public StorageProductSampleService(IStorageProductSampleRemote storageProductSampleRemote)
        {
            this.storageProductSampleRemote = storageProductSampleRemote;
        }

        /// <summary>
        /// Lists samples matching productName. On transport failure the collection is empty with
        /// Code 1500. Otherwise Code and Mistake mirror the remote body, and items are added only
        /// when that Code is 1000 and Data is not null, so a remote error yields an empty
        /// collection that carries the remote message.
        /// </summary>
        public RemoteCollection<StorageProductSampleDto> getAll(string productName)
        {
            RemoteCollection<StorageProductSampleDto> result = new RemoteCollection<StorageProductSampleDto>();
            // getData
            var responseEntity = storageProductSampleRemote.GetAll(productName);
            // Only a null response, 408, 417 or a null Body count as transport failure here; any
            // other status that comes with a body, such as 500, falls through and is judged by the
            // body's own Code.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            // Copied before the success check, so callers see the remote code and message even
            // when nothing gets mapped.
            result.Code = remoteData.Code;
            result.Mistake = remoteData.Mistake;
            if (remoteData != null && remoteData.Code == 1000)
            {
                var dataDto = remoteData.Data;
                if (dataDto != null)
                foreach (StorageProductSampleRM rm in dataDto)
                {
                    StorageProductSampleDto dto = new StorageProductSampleDto();
                    // A missing remote Id becomes the default value of the DTO's Id type instead
                    // of throwing.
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
        /// Same flow as getAll but against the detail endpoint, and it also maps each sample's
        /// nested type and spec lists.
        /// </summary>
        public RemoteCollection<StorageProductSampleDto> GetDetailAll(string productName)
        {
            RemoteCollection<StorageProductSampleDto> result = new RemoteCollection<StorageProductSampleDto>();
            // getData
            var responseEntity = storageProductSampleRemote.GetDetailAll(productName);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            result.Code = remoteData.Code;
            result.Mistake = remoteData.Mistake;
            if (remoteData != null && remoteData.Code == 1000)
            {
                var dataDto = remoteData.Data;
                if (dataDto != null)
                foreach (StorageProductSampleRM productSample in dataDto)
                {
                    StorageProductSampleDto dto = new StorageProductSampleDto();
                    dto.Id = productSample.Id.GetValueOrDefault();
                    dto.Name = productSample.Name;
                    dto.Description = productSample.Description;
                    dto.Tag = productSample.Tag;
                    dto.AddTime = productSample.AddTime;
                    dto.LastUpdateTime = productSample.LastUpdateTime;
                    // 品种
                    var productTypeList = productSample.StorageProductTypeList;
                    // A fresh list is assigned even when the remote list is null or empty, so
                    // StorageProductTypeList on the DTO is never null.
                    List<StorageProductTypeDto> productTypeDtoList = new List<StorageProductTypeDto>();
                    if (productTypeList != null && productTypeList.Count > 0)
                    {
                        foreach (StorageProductTypeRM productType in productTypeList)
                        {
                            StorageProductTypeDto productTypeDto = new StorageProductTypeDto();
                            // Only Id, Name and Description are copied for types, unlike the spec
                            // mapping below, which also carries Tag and both timestamps.
                            productTypeDto.Id = productType.Id.GetValueOrDefault();
                            productTypeDto.Name = productType.Name;
                            productTypeDto.Description = productType.Description;
                            productTypeDtoList.Add(productTypeDto);
                        }
                    }
                    dto.StorageProductTypeList = productTypeDtoList;
                    // 规格
                    var productSpecList = productSample.StorageProductSpecList;
                    // Same null-or-empty handling as the type list: the DTO always receives a
                    // list, possibly with zero items.
                    List<StorageProductSpecDto> productSpecDtoList = new List<StorageProductSpecDto>();
                    if (productSpecList != null && productSpecList.Count > 0)
                    {
                        foreach (StorageProductSpecRM productSpec in productSpecList)
                        {
                            StorageProductSpecDto productSpecDto = new StorageProductSpecDto();
                            productSpecDto.Id = productSpec.Id.GetValueOrDefault();
                            productSpecDto.Name = productSpec.Name;
                            productSpecDto.Description = productSpec.Description;
                            productSpecDto.Tag = productSpec.Tag;
                            productSpecDto.AddTime = productSpec.AddTime;
                            productSpecDto.LastUpdateTime = productSpec.LastUpdateTime;
                            productSpecDtoList.Add(productSpecDto);
                        }
                    }
                    dto.StorageProductSpecList = productSpecDtoList;

                    result.Add(dto);
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the remote side to create a sample and reports only the outcome. It returns Code
        /// 1500 on transport failure and the remote Code with its Mistake when that Code is not
        /// 1000. On success it returns just the Code, leaving Mistake unset.
        /// </summary>
        public BaseDto Create(string productName, string description)
        {
            BaseDto result = new BaseDto();
            // getData
            var responseEntity = storageProductSampleRemote.Create(productName, description);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            // A null Body already returned above, so this branch is reached through a non-1000
            // Code.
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
        /// Removes the sample with the given id, reporting the outcome under the same rules as
        /// Create.
        /// </summary>
        public BaseDto Remove(long id)
        {
            BaseDto result = new BaseDto();
            // getData
            var responseEntity = storageProductSampleRemote.Remove(id);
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
