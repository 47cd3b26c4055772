/*
 * Wraps the storage remote calls that list, create, modify and remove storage records, turning
 * each response envelope into a DTO. Every method uses the same screen: a null response or body,
 * or HTTP status RequestTimeout or ExpectationFailed, returns code 1500 with a fixed
 * network-failure message. Otherwise the remote Code is used, and data is read only when that code
 * equals 1000. The only state is the remote client passed to the constructor.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageService))]
    public class StorageService : IStorageService
    {
        private IStorageRemote storageRemote;
        public StorageService(IStorageRemote storageRemote)
        {
            this.storageRemote = storageRemote;
        }

        /// <summary>
        /// Lists storages matching keyword, which is passed unchanged to the remote getAll. Code
        /// and Mistake are copied before the success test, so a failed call still reports the
        /// remote message. A null or empty list gives an empty collection. A null Id becomes 0, and
        /// the name, location, description and AddTime are copied as given.
        /// </summary>
        public RemoteCollection<StorageDto> GetAll(string keyword)
        {
            RemoteCollection<StorageDto> jsonResult = new RemoteCollection<StorageDto>();
            ResponseEntity<RemoteModel<List<StorageRM>>> rspEntity = storageRemote.getAll(keyword);
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<List<StorageRM>> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            jsonResult.Mistake = rm.Mistake;
            if (rm != null && rm.Code == 1000)
            {
                List<StorageRM> rmList = rm.Data;
                if (rmList != null)
                {
                    foreach (StorageRM item in rmList)
                    {
                        StorageDto dto = new StorageDto();
                        dto.Id = item.Id.GetValueOrDefault();
                        dto.Name = item.Name;
                        dto.Location = item.Location;
                        dto.Description = item.Description;
                        dto.AddTime = item.AddTime;
                        jsonResult.Add(dto);
                    }
                }
            }
            return jsonResult;
        }

        /// <summary>
        /// Sends the name, location and description and reports only the outcome, discarding the
        /// remote data payload. On code 1000 Mistake is left unset, so success shows only in Code.
        /// </summary>
        public BaseDto createStorage(string storageName, string location, string description)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageRemote.CreateStorage(storageName, location, description);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }

        /// <summary>
        /// Sends storageId with the three text fields; the status handling matches createStorage.
        /// </summary>
        public BaseDto modifyStorage(long storageId, string storageName, string location, string description)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageRemote.ModifyStorage(storageId, storageName, location, description);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }

        /// <summary>
        /// Sends only storageId. A non-1000 code returns with the remote Mistake, while code 1000
        /// sets Code alone.
        /// </summary>
        public BaseDto removeStorage(long storageId)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageRemote.RemoveStorage(storageId);
            if (rpsEntity == null || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rpsEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rpsEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<object> rm = rpsEntity.Body;
            if (rm == null || rm.Code != 1000)
            {
                jsonResult.Code = rm.Code;
                jsonResult.Mistake = rm.Mistake;
                return jsonResult;
            }
            jsonResult.Code = rm.Code;
            return jsonResult;
        }
    }
}
