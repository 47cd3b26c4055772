/*
 * Adapts the storage-customer remote calls into DTOs for callers. Each method makes one call on
 * the injected IStorageCustomerRemote, screens the response envelope, then copies the remote code,
 * message and data into a new result object. A null response, a null body, or HTTP status
 * RequestTimeout or ExpectationFailed gives code 1500 with a fixed network-failure message, so
 * these failures return a result object and not null. Data is mapped only when the remote code is
 * 1000, and nullable numbers become 0 through GetValueOrDefault.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageCustomerService))]
    public class StorageCustomerService : IStorageCustomerService
    {
        /// <summary>
        /// Set once in the constructor and used by every method; no other state is kept, so calls
        /// do not depend on each other.
        /// </summary>
        private IStorageCustomerRemote storageCustomerRemote;
        public StorageCustomerService(IStorageCustomerRemote storageCustomerRemote)
        {
            this.storageCustomerRemote = storageCustomerRemote;
        }

        /// <summary>
        /// Fetches one page of customers filtered by a time range, a name and a business-count
        /// range, passing every argument to the remote unchanged. With code 1000 and a non-null
        /// page, each item is mapped and the paging fields are copied as sent. For example, a page
        /// whose Data is null still gives an empty Data list with its TotalCount, while a non-1000
        /// code gives only Code and Mistake.
        /// </summary>
        public ListPageDto<StorageCustomerDto> GetAllByPage(string sTime, string eTime, string sName, long sBizCount, long eBizCount, int pageIndex, int pageSize)
        {
            ListPageDto<StorageCustomerDto> jsonResult = new ListPageDto<StorageCustomerDto>();
            List<StorageCustomerDto> dataList = new List<StorageCustomerDto>();
            ResponseEntity<RemoteModel<ListPageRM<StorageCustomerRM>>> rspEntity = storageCustomerRemote.GetAllByPage(sTime, eTime, sName, sBizCount, eBizCount, pageIndex, pageSize);
            // Only these two HTTP statuses count as transport failure; any other status with a
            // non-null body, such as 500, is read as a normal envelope.
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            // Code and Mistake are copied before the success test, so a business error reaches the
            // caller with the remote message.
            RemoteModel<ListPageRM<StorageCustomerRM>> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            jsonResult.Mistake = rm.Mistake;
            if (rm != null && rm.Code == 1000)
            {
                ListPageRM<StorageCustomerRM> listPageRM = rm.Data;
                if (listPageRM != null)
                {
                    List<StorageCustomerRM> rmList = listPageRM.Data;
                    // An empty or null item list maps nothing. Description is not carried into
                    // list items, and a null Id or count becomes 0.
                    if (rmList != null && rmList.Count > 0)
                    {
                        foreach (StorageCustomerRM item in rmList)
                        {
                            StorageCustomerDto dto = new StorageCustomerDto();
                            dto.Id = item.Id.GetValueOrDefault();
                            dto.CustomName = item.CustomName;
                            dto.CustomPhone = item.CustomPhone;
                            dto.ObtainCount = item.ObtainCount.GetValueOrDefault();
                            dto.ObtainVolume = item.ObtainVolume.GetValueOrDefault();
                            dto.ObtainTunnage = item.ObtainTunnage.GetValueOrDefault();
                            dto.ObtainLastTime = item.ObtainLastTime;
                            dataList.Add(dto);
                        }
                    }
                    // Assigned even when no items were mapped, so a successful page always carries
                    // a list, possibly empty.
                    jsonResult.Data = dataList;
                    jsonResult.HasNext = listPageRM.HasNext;
                    jsonResult.HasPrevious = listPageRM.HasPrevious;
                    jsonResult.TotalCount = listPageRM.TotalCount;
                    jsonResult.TotalPage = listPageRM.TotalPage;
                    jsonResult.PrePage = listPageRM.PrePage;
                    jsonResult.NowPage = listPageRM.NowPage;
                    jsonResult.PageSize = listPageRM.PageSize;
                }
            }
            return jsonResult;
        }

        /// <summary>
        /// Uses the same filters as GetAllByPage but without paging, adding each returned item
        /// straight to the collection. A null or empty list gives an empty collection that still
        /// holds the remote code.
        /// </summary>
        public RemoteCollection<StorageCustomerDto> GetAll(string sTime, string eTime, string sName, long sBizCount, long eBizCount)
        {
            RemoteCollection<StorageCustomerDto> jsonResult = new RemoteCollection<StorageCustomerDto>();
            ResponseEntity<RemoteModel<List<StorageCustomerRM>>> rspEntity = storageCustomerRemote.GetAll(sTime, eTime, sName, sBizCount, eBizCount);
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<List<StorageCustomerRM>> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            jsonResult.Mistake = rm.Mistake;
            if (rm != null && rm.Code == 1000)
            {
                List<StorageCustomerRM> rmList = rm.Data;
                if (rmList != null)
                {
                    foreach (StorageCustomerRM item in rmList)
                    {
                        StorageCustomerDto dto = new StorageCustomerDto();
                        dto.Id = item.Id.GetValueOrDefault();
                        dto.CustomName = item.CustomName;
                        dto.CustomPhone = item.CustomPhone;
                        dto.ObtainCount = item.ObtainCount.GetValueOrDefault();
                        dto.ObtainVolume = item.ObtainVolume.GetValueOrDefault();
                        dto.ObtainTunnage = item.ObtainTunnage.GetValueOrDefault();
                        dto.ObtainLastTime = item.ObtainLastTime;
                        jsonResult.Add(dto);
                    }
                }
            }
            return jsonResult;
        }

        /// <summary>
        /// Returns the customer DTO itself as the result, so the status fields and the customer
        /// fields share one object. Mapping depends on Flag, which is read only after Code and
        /// Mistake are set. A null Data leaves the customer fields at their defaults, such as Id 0.
        /// </summary>
        public StorageCustomerDto GetStorageCustomer(long id)
        {
            StorageCustomerDto jsonResult = new StorageCustomerDto();
            ResponseEntity<RemoteModel<StorageCustomerRM>> rspEntity = storageCustomerRemote.GetStorageCustomer(id);
            if (rspEntity == null || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || rspEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || rspEntity.Body == null)
            {
                jsonResult.Code = 1500;
                jsonResult.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return jsonResult;
            }
            RemoteModel<StorageCustomerRM> rm = rspEntity.Body;
            jsonResult.Code = rm.Code;
            jsonResult.Mistake = rm.Mistake;
            if (jsonResult.Flag)
            {
                StorageCustomerRM modelRM = rm.Data;
                if (modelRM != null)
                {
                    jsonResult.Id = modelRM.Id.GetValueOrDefault();
                    jsonResult.CustomName = modelRM.CustomName;
                    // Of the methods here, only this single-customer lookup copies Description.
                    jsonResult.Description = modelRM.Description;
                    jsonResult.CustomPhone = modelRM.CustomPhone;
                    jsonResult.ObtainCount = modelRM.ObtainCount.GetValueOrDefault();
                    jsonResult.ObtainVolume = modelRM.ObtainVolume.GetValueOrDefault();
                    jsonResult.ObtainTunnage = modelRM.ObtainTunnage.GetValueOrDefault();
                    jsonResult.ObtainLastTime = modelRM.ObtainLastTime;
                }
            }
            return jsonResult;
        }

        /// <summary>
        /// Sends the name, phone and description, then reports only the status; the remote data
        /// payload is ignored. On code 1000 only Code is set and Mistake keeps its initial value.
        /// Any other code passes both Code and Mistake through.
        /// </summary>
        public BaseDto CreateStorageCustomer(string farmerName, string phone, string description)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageCustomerRemote.CreateStorageCustomer(farmerName, phone, description);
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
        /// Sends the id with the three text fields; the status handling is the same as in
        /// CreateStorageCustomer.
        /// </summary>
        public BaseDto ModifyStorageCustomer(long id, string farmerName, string phone, string description)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageCustomerRemote.ModifyStorageCustomer(id, farmerName, phone, description);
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
        /// Sends only the id and returns the remote code, adding the remote message only when the
        /// code is not 1000.
        /// </summary>
        public BaseDto RemoveStorageCustomer(long id)
        {
            BaseDto jsonResult = new BaseDto();
            ResponseEntity<RemoteModel<object>> rpsEntity = storageCustomerRemote.RemoveStorageCustomer(id);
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
