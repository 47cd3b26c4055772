/*
 * Adapts a remote storage-take API for the business layer. Each public method passes its arguments
 * to the injected IStorageTakeRemote and turns the returned RemoteModel wrapper into the DTO type
 * its callers receive. Every call first checks the transport result. A null response, a 408 or 417
 * status, or a null body yields the local code 1500 with a fixed network-failure message and no
 * data. Otherwise the server's Code and Mistake are copied over, and data is mapped only when Code
 * equals 1000. The class keeps no state besides the remote client, so its methods have no required
 * call order.
 */
using System.Collections.Generic;
using Syteria.Biz.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Dto.Remote;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Declared with the framework's Service attribute naming IStorageTakeService. An instance
    /// holds only the remote client, so one instance serves every method without per-call setup.
    /// </summary>
    [Service(typeof(IStorageTakeService))]
    public class StorageTakeService : IStorageTakeService
    {
        /// <summary>
        /// Remote client for every endpoint this class uses. It is set once in the constructor,
        /// read by every method and never reassigned.
        /// </summary>
        private IStorageTakeRemote storageTakeRemote;

        /// <summary>
        /// Stores the client exactly as given. Passing null here leads to a NullReferenceException
        /// on the first method call, because every method calls through this field before doing
        /// anything else.
        /// </summary>
        public StorageTakeService(IStorageTakeRemote storageTakeRemote) {
            this.storageTakeRemote = storageTakeRemote;
        }


        /// <summary>
        /// Returns one page of take orders plus aggregate totals. Unlike GetAllByPage, the result
        /// carries page metadata in ListPage and the four Sum fields from the remote root. The
        /// filter strings go through untouched, and pageSize is 30 when a caller leaves it out.
        /// </summary>
        public StorageTakeRootDto GetAll(string sTime, string eTime, string customName, string customPhone, string storageIds,
            string productSampleIds, string productTypeIds, string productSpecIds, string signleVolumes, int pageIndex, int pageSize = 30)
        {
            // The result and its page wrapper are created before the call, so ListPage can still
            // be assigned when the remote sends rows but no page object.
            StorageTakeRootDto stakeRootDto = new StorageTakeRootDto();
            ListPageDto<StorageOrderTakeDto> listPageDto = new ListPageDto<StorageOrderTakeDto>();
            List<StorageOrderTakeDto> stakeDtoList = new List<StorageOrderTakeDto>();
            // Arguments are forwarded in the order they arrive, with no trimming, parsing or
            // validation in this layer.
            var resp = storageTakeRemote.GetAll(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, signleVolumes, pageIndex, pageSize);
            // Only these four conditions count as transport failure. A reply with any other
            // status, such as 500, and a non-null body falls through and is judged by its Code.
            // For example, a 408 reply returns Code 1500 immediately with ListPage left null.
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                // 1500 is produced locally and marks transport failure, kept apart from whatever
                // codes the server itself sends.
                stakeRootDto.Code = 1500;
                stakeRootDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return stakeRootDto;
            }
            RemoteModel<StorageTakeRootRM> root = resp.Body;
            // Code and Mistake are copied before the success test. A rejected request therefore
            // still reaches the caller with the server's explanation, while ListPage stays null
            // and the sums stay zero.
            stakeRootDto.Code = root.Code;
            stakeRootDto.Mistake = root.Mistake;

            // Only Code 1000 is treated as success; any other value skips all mapping below.
            if (root != null && root.Code == 1000)
            {
                StorageTakeRootRM storageTakeRootRM = root.Data;
                // When the server reports 1000 with no Data, the caller gets Code 1000, a null
                // ListPage and zero sums.
                if (storageTakeRootRM != null)
                {
                    ListPageRM<StorageOrderTakeRM> listPageRM = storageTakeRootRM.ListPage;
                    if (listPageRM != null)
                    {
                        // When Data is null, stakeDtoList stays empty, but the page fields below
                        // are still copied. Callers can therefore see a nonzero TotalCount with no
                        // rows.
                        List<StorageOrderTakeRM> dataList = listPageRM.Data;
                        if (dataList != null)
                        foreach (StorageOrderTakeRM dto in dataList)
                        {
                            StorageOrderTakeDto storageOrderTakeDto = new StorageOrderTakeDto();
                            // GetValueOrDefault turns a missing nullable number into 0. For
                            // example, a null Id becomes 0 and a null TakeTotalVolume becomes 0.0.
                            // The same rule applies to every numeric field mapped below.
                            storageOrderTakeDto.Id = dto.Id.GetValueOrDefault();
                            storageOrderTakeDto.Source = dto.Source.GetValueOrDefault();
                            storageOrderTakeDto.Status = dto.Status.GetValueOrDefault();
                            // Fields assigned without GetValueOrDefault are copied as they are, so
                            // a null from the remote stays null in the DTO.
                            storageOrderTakeDto.AddTime = dto.AddTime;
                            storageOrderTakeDto.StorageCustomName = dto.StorageCustomName;
                            storageOrderTakeDto.StorageCustomPhone = dto.StorageCustomPhone;
                            storageOrderTakeDto.OrderNumber = dto.OrderNumber;
                            storageOrderTakeDto.TakeTime = dto.TakeTime;
                            storageOrderTakeDto.StorageId = dto.StorageId.GetValueOrDefault();
                            storageOrderTakeDto.StorageName = dto.StorageName;
                            storageOrderTakeDto.LastUpdateTime = dto.LastUpdateTime;
                            storageOrderTakeDto.ProductSampleId = dto.ProductSampleId.GetValueOrDefault();
                            storageOrderTakeDto.ProductSampleName = dto.ProductSampleName;
                            storageOrderTakeDto.ProductTypeId = dto.ProductTypeId.GetValueOrDefault();
                            storageOrderTakeDto.ProductTypeName = dto.ProductTypeName;
                            storageOrderTakeDto.TakeTotalAmount = dto.TakeTotalAmount.GetValueOrDefault();
                            storageOrderTakeDto.TakeTotalVolume = dto.TakeTotalVolume.GetValueOrDefault();
                            // The nested item list is mapped one-to-one into new
                            // StorageOrderTakeItemDto objects, keeping the order in which the
                            // remote listed them.
                            List<StorageOrderTakeItemRM> orderTakeItemDtoRMList = dto.StorageOrderTakeItemDtoList;
                            List<StorageOrderTakeItemDto> stakeItemDtoList = new List<StorageOrderTakeItemDto>();
                            // Each remote item becomes one DTO. As with the order fields, a
                            // missing numeric item field such as TakeSingleVolume becomes 0.
                            foreach (StorageOrderTakeItemRM itemRM in orderTakeItemDtoRMList)
                            {
                                StorageOrderTakeItemDto storageOrderTakeItemDto = new StorageOrderTakeItemDto();
                                storageOrderTakeItemDto.Id = itemRM.Id.GetValueOrDefault();
                                storageOrderTakeItemDto.AddTime = itemRM.AddTime;
                                storageOrderTakeItemDto.TakeAmount = itemRM.TakeAmount.GetValueOrDefault();
                                storageOrderTakeItemDto.TakeVolume = itemRM.TakeVolume.GetValueOrDefault();
                                storageOrderTakeItemDto.ProductUnit = itemRM.ProductUnit;
                                storageOrderTakeItemDto.StorageId = itemRM.StorageId.GetValueOrDefault();
                                storageOrderTakeItemDto.StorageName = itemRM.StorageName;
                                storageOrderTakeItemDto.LastUpdateTime = itemRM.LastUpdateTime;
                                storageOrderTakeItemDto.ProductSpecId = itemRM.ProductSpecId.GetValueOrDefault();
                                storageOrderTakeItemDto.ProductSpecName = itemRM.ProductSpecName;
                                storageOrderTakeItemDto.TakeSingleVolume = itemRM.TakeSingleVolume.GetValueOrDefault();
                                stakeItemDtoList.Add(storageOrderTakeItemDto);
                            }
                            // The order receives a freshly built list, so the DTO never holds the
                            // remote model's item list.
                            storageOrderTakeDto.StorageOrderTakeItemDtoList = stakeItemDtoList;
                            stakeDtoList.Add(storageOrderTakeDto);
                            
                        }
                        // Page metadata is copied field by field with no recomputation. HasNext,
                        // TotalPage and NowPage are exactly what the server reported, even if they
                        // disagree with the number of mapped rows.
                        listPageDto.Data = stakeDtoList;
                        listPageDto.HasNext = listPageRM.HasNext;
                        listPageDto.HasPrevious = listPageRM.HasPrevious;
                        listPageDto.TotalCount = listPageRM.TotalCount;
                        listPageDto.TotalPage = listPageRM.TotalPage;
                        listPageDto.PrePage = listPageRM.PrePage;
                        listPageDto.NowPage = listPageRM.NowPage;
                        listPageDto.PageSize = listPageRM.PageSize;
                    }
                    // This assignment sits outside the page null check. Whenever Data is present,
                    // ListPage is non-null, and it may be an empty page whose metadata fields keep
                    // their defaults.
                    stakeRootDto.ListPage = listPageDto;

                    // Sums come from the root model rather than from the rows on this page. For
                    // example, a page of 30 rows can carry a SumOrderCount of 120, and a missing
                    // sum becomes 0.
                    stakeRootDto.SumAmount = storageTakeRootRM.SumAmount.GetValueOrDefault();
                    stakeRootDto.SumTunnage = storageTakeRootRM.SumTunnage.GetValueOrDefault();
                    stakeRootDto.SumVolume = storageTakeRootRM.SumVolume.GetValueOrDefault();
                    stakeRootDto.SumOrderCount = storageTakeRootRM.SumOrderCount.GetValueOrDefault();
                }
            }

            return stakeRootDto;
        }



        /// <summary>
        /// Takes the same filters and paging arguments as GetAll but returns a flat collection of
        /// orders, without page metadata or sums. The collection itself carries Code and Mistake.
        /// </summary>
        public RemoteCollection<StorageOrderTakeDto> GetAllByPage(string sTime, string eTime, string customName, string customPhone, string storageIds
            , string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30)
        {
            // The collection carries both status and items, so callers read Code on the same
            // object they iterate.
            RemoteCollection<StorageOrderTakeDto> rdc = new RemoteCollection<StorageOrderTakeDto>();
            var resp = storageTakeRemote.GetAllByPage(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, pageSize);
            // On transport failure the collection is returned empty with Code 1500 and the fixed
            // network message.
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<StorageOrderTakeRM>> body = resp.Body;
            // Status is copied before the success test. A rejected request therefore yields an
            // empty collection tagged with the server's code and Mistake.
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<StorageOrderTakeRM> dataList = body.Data;
                // A null Data list leaves the collection empty even though Code can be 1000.
                if (dataList != null)
                foreach (StorageOrderTakeRM dto in dataList)
                {
                    StorageOrderTakeDto storageOrderTakeDto = new StorageOrderTakeDto();
                    // Order fields map exactly as in GetAll. StorageCustomId and Description are
                    // not copied here, so in list results they keep the DTO's defaults.
                    storageOrderTakeDto.Id = dto.Id.GetValueOrDefault();
                    storageOrderTakeDto.Source = dto.Source.GetValueOrDefault();
                    storageOrderTakeDto.Status = dto.Status.GetValueOrDefault();
                    storageOrderTakeDto.AddTime = dto.AddTime;
                    storageOrderTakeDto.StorageCustomName = dto.StorageCustomName;
                    storageOrderTakeDto.StorageCustomPhone = dto.StorageCustomPhone;
                    storageOrderTakeDto.OrderNumber = dto.OrderNumber;
                    storageOrderTakeDto.TakeTime = dto.TakeTime;
                    storageOrderTakeDto.StorageId = dto.StorageId.GetValueOrDefault();
                    storageOrderTakeDto.StorageName = dto.StorageName;
                    storageOrderTakeDto.LastUpdateTime = dto.LastUpdateTime;
                    storageOrderTakeDto.ProductSampleId = dto.ProductSampleId.GetValueOrDefault();
                    storageOrderTakeDto.ProductSampleName = dto.ProductSampleName;
                    storageOrderTakeDto.ProductTypeId = dto.ProductTypeId.GetValueOrDefault();
                    storageOrderTakeDto.ProductTypeName = dto.ProductTypeName;
                    storageOrderTakeDto.TakeTotalAmount = dto.TakeTotalAmount.GetValueOrDefault();
                    storageOrderTakeDto.TakeTotalVolume = dto.TakeTotalVolume.GetValueOrDefault();
                    List<StorageOrderTakeItemRM> orderTakeItemDtoRMList = dto.StorageOrderTakeItemDtoList;
                    List<StorageOrderTakeItemDto> stakeItemDtoList = new List<StorageOrderTakeItemDto>();
                    // Items are converted with the same field rules as in GetAll, including 0 for
                    // missing numbers.
                    foreach (StorageOrderTakeItemRM itemRM in orderTakeItemDtoRMList)
                    {
                        StorageOrderTakeItemDto storageOrderTakeItemDto = new StorageOrderTakeItemDto();
                        storageOrderTakeItemDto.Id = itemRM.Id.GetValueOrDefault();
                        storageOrderTakeItemDto.AddTime = itemRM.AddTime;
                        storageOrderTakeItemDto.TakeAmount = itemRM.TakeAmount.GetValueOrDefault();
                        storageOrderTakeItemDto.TakeVolume = itemRM.TakeVolume.GetValueOrDefault();
                        storageOrderTakeItemDto.ProductUnit = itemRM.ProductUnit;
                        storageOrderTakeItemDto.StorageId = itemRM.StorageId.GetValueOrDefault();
                        storageOrderTakeItemDto.StorageName = itemRM.StorageName;
                        storageOrderTakeItemDto.LastUpdateTime = itemRM.LastUpdateTime;
                        storageOrderTakeItemDto.ProductSpecId = itemRM.ProductSpecId.GetValueOrDefault();
                        storageOrderTakeItemDto.ProductSpecName = itemRM.ProductSpecName;
                        storageOrderTakeItemDto.TakeSingleVolume = itemRM.TakeSingleVolume.GetValueOrDefault();
                        stakeItemDtoList.Add(storageOrderTakeItemDto);
                    }
                    storageOrderTakeDto.StorageOrderTakeItemDtoList = stakeItemDtoList;
                    // Orders are added in the order the remote returned them, and no deduplication
                    // or sorting happens here.
                    rdc.Add(storageOrderTakeDto); 
                }
            }
            return rdc;
        }

        /// <summary>
        /// Fetches one take order by id and returns it as a single DTO that also carries Code and
        /// Mistake. The same object therefore reports both the outcome and the content.
        /// </summary>
        public StorageOrderTakeDto GetStorageTake(long storageTakeId)
        {
            StorageOrderTakeDto dto = new StorageOrderTakeDto();
            var resp = storageTakeRemote.GetStorageTake(storageTakeId);
            // On transport failure the returned DTO has Code 1500 and every data field at its
            // default, for example Id 0.
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            RemoteModel<StorageOrderTakeRM> body = resp.Body;
            // The server's status is copied first, so a rejection is visible even though no fields
            // get mapped.
            dto.Code = body.Code;
            dto.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                StorageOrderTakeRM orderTakeRM = body.Data;
                // If the server reports success with no Data, the caller gets Code 1000 and an
                // all-default DTO. Code alone does not guarantee that an order was found.
                if (orderTakeRM != null)
                {
                    dto.Id = orderTakeRM.Id.GetValueOrDefault();
                    dto.Source = orderTakeRM.Source.GetValueOrDefault();
                    dto.Status = orderTakeRM.Status.GetValueOrDefault();
                    dto.AddTime = orderTakeRM.AddTime;
                    // Unlike the two list mappings, this detail mapping also fills StorageCustomId
                    // and Description.
                    dto.StorageCustomId = orderTakeRM.StorageCustomId.GetValueOrDefault();
                    dto.StorageCustomName = orderTakeRM.StorageCustomName;
                    dto.StorageCustomPhone = orderTakeRM.StorageCustomPhone;
                    dto.OrderNumber = orderTakeRM.OrderNumber;
                    dto.TakeTime = orderTakeRM.TakeTime;
                    dto.StorageId = orderTakeRM.StorageId.GetValueOrDefault();
                    dto.StorageName = orderTakeRM.StorageName;
                    dto.LastUpdateTime = orderTakeRM.LastUpdateTime;
                    dto.ProductSampleId = orderTakeRM.ProductSampleId.GetValueOrDefault();
                    dto.ProductSampleName = orderTakeRM.ProductSampleName;
                    dto.ProductTypeId = orderTakeRM.ProductTypeId.GetValueOrDefault();
                    dto.ProductTypeName = orderTakeRM.ProductTypeName;
                    dto.TakeTotalAmount = orderTakeRM.TakeTotalAmount.GetValueOrDefault();
                    dto.TakeTotalVolume = orderTakeRM.TakeTotalVolume.GetValueOrDefault();
                    dto.Description = orderTakeRM.Description;

                    // The order's items are mapped the same way as in the list methods and
                    // attached as a new list.
                    List<StorageOrderTakeItemRM> orderTakeItemDtoRMList = orderTakeRM.StorageOrderTakeItemDtoList;
                    List<StorageOrderTakeItemDto> stakeItemDtoList = new List<StorageOrderTakeItemDto>();
                    foreach (StorageOrderTakeItemRM itemRM in orderTakeItemDtoRMList)
                    {
                        StorageOrderTakeItemDto storageOrderTakeItemDto = new StorageOrderTakeItemDto();
                        storageOrderTakeItemDto.Id = itemRM.Id.GetValueOrDefault();
                        storageOrderTakeItemDto.AddTime = itemRM.AddTime;
                        storageOrderTakeItemDto.TakeAmount = itemRM.TakeAmount.GetValueOrDefault();
                        storageOrderTakeItemDto.TakeVolume = itemRM.TakeVolume.GetValueOrDefault();
                        storageOrderTakeItemDto.ProductUnit = itemRM.ProductUnit;
                        storageOrderTakeItemDto.StorageId = itemRM.StorageId.GetValueOrDefault();
                        storageOrderTakeItemDto.StorageName = itemRM.StorageName;
                        storageOrderTakeItemDto.LastUpdateTime = itemRM.LastUpdateTime;
                        storageOrderTakeItemDto.ProductSpecId = itemRM.ProductSpecId.GetValueOrDefault();
                        storageOrderTakeItemDto.ProductSpecName = itemRM.ProductSpecName;
                        storageOrderTakeItemDto.TakeSingleVolume = itemRM.TakeSingleVolume.GetValueOrDefault();
                        stakeItemDtoList.Add(storageOrderTakeItemDto);
                    }
                    dto.StorageOrderTakeItemDtoList = stakeItemDtoList;
                     
                }
            }

            return dto;
        }

        /// <summary>
        /// Converts the create DTO into the remote request model, sends it and reports only the
        /// outcome. No created id or record comes back to the caller.
        /// </summary>
        public BaseDto CreateStorageTake(CreateStorageOrderTakeDto createStorageOrderTakeDto)
        {
            BaseDto dto = new BaseDto();
            // Header fields are copied straight across, with no defaulting or validation in this
            // layer.
            CreateStorageOrderTakeRM createStorageOrderTakeRM = new CreateStorageOrderTakeRM();
            createStorageOrderTakeRM.StorageCustomId = createStorageOrderTakeDto.StorageCustomId;
            createStorageOrderTakeRM.TakeTime = createStorageOrderTakeDto.TakeTime;
            createStorageOrderTakeRM.ProductSampleId = createStorageOrderTakeDto.ProductSampleId;
            createStorageOrderTakeRM.ProductSampleName = createStorageOrderTakeDto.ProductSampleName;
            createStorageOrderTakeRM.ProductTypeName = createStorageOrderTakeDto.ProductTypeName;
            createStorageOrderTakeRM.ProductTypeId = createStorageOrderTakeDto.ProductTypeId;
            createStorageOrderTakeRM.StorageCustomName = createStorageOrderTakeDto.StorageCustomName;
            createStorageOrderTakeRM.Description = createStorageOrderTakeDto.Description;

            // Each line item becomes a CreateStorageOrderTakeItemRM. Unlike the modify path,
            // create items carry no Id.
            List<CreateStorageOrderTakeItemDto> stakeItemDtoList = createStorageOrderTakeDto.StorageOrderTakeItemDtoList;
            List<CreateStorageOrderTakeItemRM> stakeItemRMList = new List<CreateStorageOrderTakeItemRM>();
            // The whole item list is built before the remote call, so nothing is sent until every
            // item has been converted.
            foreach (CreateStorageOrderTakeItemDto itemDto in stakeItemDtoList) {
                CreateStorageOrderTakeItemRM createStorageOrderTakeItemRM = new CreateStorageOrderTakeItemRM();
                createStorageOrderTakeItemRM.StorageId = itemDto.StorageId;
                createStorageOrderTakeItemRM.StorageName = itemDto.StorageName;
                createStorageOrderTakeItemRM.ProductSpecId = itemDto.ProductSpecId;
                createStorageOrderTakeItemRM.ProductSpecName = itemDto.ProductSpecName;
                createStorageOrderTakeItemRM.ProductUnit = itemDto.ProductUnit;
                createStorageOrderTakeItemRM.TakeAmount = itemDto.TakeAmount;
                createStorageOrderTakeItemRM.TakeSingleVolume = itemDto.TakeSingleVolume;
                stakeItemRMList.Add(createStorageOrderTakeItemRM);
            }
            createStorageOrderTakeRM.StorageOrderTakeItemDtoList = stakeItemRMList;

            // One remote call sends the header and all items together.
            var resp = storageTakeRemote.CreateStorageTake(createStorageOrderTakeRM);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            RemoteModel<object> body = resp.Body;
            // Any Code other than 1000 is returned along with the server's Mistake text.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            // On success only Code is set, and Mistake keeps whatever default BaseDto gives it.
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Follows the same steps as CreateStorageTake, but also sends the order Id and each item's
        /// Id alongside the editable fields.
        /// </summary>
        public BaseDto ModifyStorageTake(ModifyStorageOrderTakeDto modifyStorageOrderTakeDto)
        {
            BaseDto dto = new BaseDto();
            ModifyStorageOrderTakeRM modifyStorageOrderTakeRM = new ModifyStorageOrderTakeRM();
            modifyStorageOrderTakeRM.Id = modifyStorageOrderTakeDto.Id;
            modifyStorageOrderTakeRM.TakeTime = modifyStorageOrderTakeDto.TakeTime;
            modifyStorageOrderTakeRM.ProductSampleId = modifyStorageOrderTakeDto.ProductSampleId;
            modifyStorageOrderTakeRM.ProductSampleName = modifyStorageOrderTakeDto.ProductSampleName;
            modifyStorageOrderTakeRM.ProductTypeName = modifyStorageOrderTakeDto.ProductTypeName;
            modifyStorageOrderTakeRM.ProductTypeId = modifyStorageOrderTakeDto.ProductTypeId;
            modifyStorageOrderTakeRM.StorageCustomName = modifyStorageOrderTakeDto.StorageCustomName;
            modifyStorageOrderTakeRM.Description = modifyStorageOrderTakeDto.Description;
            // The placement of this assignment has no effect, because every header field lands in
            // the same request model before the call.
            modifyStorageOrderTakeRM.StorageCustomId = modifyStorageOrderTakeDto.StorageCustomId;

            List<ModifyStorageOrderTakeItemDto> stakeItemDtoList = modifyStorageOrderTakeDto.StorageOrderTakeItemDtoList;
            List<ModifyStorageOrderTakeItemRM> stakeItemRMList = new List<ModifyStorageOrderTakeItemRM>();
            foreach (ModifyStorageOrderTakeItemDto itemDto in stakeItemDtoList)
            {
                ModifyStorageOrderTakeItemRM modifyStorageOrderTakeItemRM = new ModifyStorageOrderTakeItemRM();
                // Each item's Id is copied as given. This method does not check it against the
                // stored order.
                modifyStorageOrderTakeItemRM.Id = itemDto.Id;
                modifyStorageOrderTakeItemRM.StorageId = itemDto.StorageId;
                modifyStorageOrderTakeItemRM.StorageName = itemDto.StorageName;
                modifyStorageOrderTakeItemRM.ProductSpecId = itemDto.ProductSpecId;
                modifyStorageOrderTakeItemRM.ProductSpecName = itemDto.ProductSpecName;
                modifyStorageOrderTakeItemRM.ProductUnit = itemDto.ProductUnit;
                modifyStorageOrderTakeItemRM.TakeAmount = itemDto.TakeAmount;
                modifyStorageOrderTakeItemRM.TakeSingleVolume = itemDto.TakeSingleVolume;

                stakeItemRMList.Add(modifyStorageOrderTakeItemRM);
            }
            modifyStorageOrderTakeRM.StorageOrderTakeItemDtoList = stakeItemRMList;

            // Header and items go to the remote in one call, as in the create path.
            var resp = storageTakeRemote.ModifyStorageTake(modifyStorageOrderTakeRM);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            RemoteModel<object> body = resp.Body;
            // A non-1000 reply is passed back with the server's Mistake, and the caller sees no
            // partial result.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            // Success returns Code 1000 only, with no updated data.
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Deletes a whole take order by id. The result carries only the outcome code, plus the
        /// server's Mistake when the request is rejected.
        /// </summary>
        public BaseDto RemoveStorageOrderTake(long id)
        {
            BaseDto dto = new BaseDto();

            var resp = storageTakeRemote.RemoveStorageOrderTake(id);
            // Transport failure is detected the same way as in every other method in this class,
            // and produces Code 1500.
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout
                || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            RemoteModel<object> body = resp.Body;
            // A reply with any code other than 1000 returns that code and its Mistake.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Follows the same flow as RemoveStorageOrderTake, but sends a single line-item id instead
        /// of an order id.
        /// </summary>
        public BaseDto RemoveStorageOrderTakeItem(long id)
        {
            BaseDto dto = new BaseDto();

            var resp = storageTakeRemote.RemoveStorageOrderTakeItem(id);
            // Transport failure yields Code 1500 with the fixed message.
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout
                || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            RemoteModel<object> body = resp.Body;
            // A reply with any code other than 1000 returns that code and its Mistake, and success
            // returns Code alone.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Looks up single-volume values matching the given customer, product, spec, storage and
        /// unit. This method and the three lookups further down (GetStorageCodeBy,
        /// GetStorageProductSpecBy, getStorageProductUnitBy) each leave out of their parameters the
        /// one value they return.
        /// </summary>
        public RemoteCollection<double> GetSingleVolumes(long customId, string customName, string customPhone,
                long productSampleId, long productTypeId, long productSpecId, long storageId,string productUnit) {
            RemoteCollection<double> rdc = new RemoteCollection<double>();
            var resp = storageTakeRemote.GetSingleVolumes(customId, customName, customPhone, productSampleId, productTypeId, productSpecId, storageId, productUnit);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            // The remote returns plain doubles, so no per-item conversion is needed.
            RemoteModel<List<double>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<double> dataList = body.Data;
                // A null Data list gives an empty collection with the server's code.
                if (dataList != null)
                foreach (double dto in dataList)
                {
                    // Values are added as received, and duplicates from the remote are kept.
                    rdc.Add(dto);
                }
            }
            return rdc;
        }



        /// <summary>
        /// Returns product samples for a customer, each with its own type and spec lists, filtered
        /// by customer fields and a product name.
        /// </summary>
        public RemoteCollection<StorageProductSampleDto> GetStorageProductSampleBy(long customId, string customName, string customPhone, string productName)
        {
            RemoteCollection<StorageProductSampleDto> rdc = new RemoteCollection<StorageProductSampleDto>();
            var resp = storageTakeRemote.GetStorageProductSampleBy(customId, customName, customPhone, productName);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<StorageProductSampleRM>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<StorageProductSampleRM> dataList = body.Data;
                if (dataList != null)
                foreach (StorageProductSampleRM dto in dataList)
                {
                   // Each sample gets an Id, with 0 when missing, and its Name before its two
                   // child lists are built.
                   StorageProductSampleDto storageProductSampleDto = new StorageProductSampleDto();
                   storageProductSampleDto.Id = dto.Id.GetValueOrDefault();
                   storageProductSampleDto.Name = dto.Name;
                   List<StorageProductTypeRM> typeRMList = dto.StorageProductTypeList;
                   List<StorageProductTypeDto> typeDtoList = new List<StorageProductTypeDto>();
                  
                   // A null or empty type list yields an empty list, never null. Callers can
                   // therefore iterate StorageProductTypeList without a null test.
                   if (typeRMList != null && typeRMList.Count > 0)
                   {
                       foreach (StorageProductTypeRM typeRM in typeRMList)
                       {
                           StorageProductTypeDto storageProductTypeDto = new StorageProductTypeDto();
                           // Only Id and Name are copied for each type, and a missing Id becomes
                           // 0.
                           storageProductTypeDto.Id = typeRM.Id.GetValueOrDefault();
                           storageProductTypeDto.Name = typeRM.Name;
                           typeDtoList.Add(storageProductTypeDto);
                       }
                   }
                   storageProductSampleDto.StorageProductTypeList = typeDtoList;


                   List<StorageProductSpecRM> specRMList = dto.StorageProductSpecList;
                   List<StorageProductSpecDto> specDtoList = new List<StorageProductSpecDto>();
                   // The spec list follows the same rule: null or empty becomes an empty list.
                   if (specRMList != null && specRMList.Count > 0)
                   {
                       foreach (StorageProductSpecRM specRM in specRMList)
                       {
                           StorageProductSpecDto storageProductSpecDto = new StorageProductSpecDto();
                           // Only Id and Name are copied here. The fuller spec mapping with
                           // Description, Tag and times appears only in GetStorageProductSpecBy.
                           storageProductSpecDto.Id = specRM.Id.GetValueOrDefault();
                           storageProductSpecDto.Name = specRM.Name;
                           specDtoList.Add(storageProductSpecDto);
                       }
                   }
                   storageProductSampleDto.StorageProductSpecList = specDtoList;

                   // Samples are added in the order the remote returned them.
                   rdc.Add(storageProductSampleDto);
                }
            }
            return rdc;
        }


        /// <summary>
        /// Searches customers by name alone and maps each match into StorageCustomerDto with its
        /// obtain statistics.
        /// </summary>
        public RemoteCollection<StorageCustomerDto> GetStorageCustomerBy(string customName) {

            RemoteCollection<StorageCustomerDto> rdc = new RemoteCollection<StorageCustomerDto>();
            // The remote method called here is spelled getStorageCustomerBy. Transport failure
            // still yields Code 1500.
            var resp = storageTakeRemote.getStorageCustomerBy(customName);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<StorageCustomerRM>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<StorageCustomerRM> dataList = body.Data;
                if (dataList != null)
                foreach (StorageCustomerRM dto in dataList)
                {
                    StorageCustomerDto storageCustomerDto = new StorageCustomerDto();
                    storageCustomerDto.Id = dto.Id.GetValueOrDefault();
                    storageCustomerDto.CustomName = dto.CustomName;
                    storageCustomerDto.CustomPhone = dto.CustomPhone;
                    // Obtain count, volume and tonnage become 0 when absent, while ObtainLastTime
                    // passes through unchanged, including null.
                    storageCustomerDto.ObtainCount = dto.ObtainCount.GetValueOrDefault();
                    storageCustomerDto.ObtainVolume = dto.ObtainVolume.GetValueOrDefault();
                    storageCustomerDto.ObtainTunnage = dto.ObtainTunnage.GetValueOrDefault();
                    storageCustomerDto.ObtainLastTime = dto.ObtainLastTime;
                    rdc.Add(storageCustomerDto);
                }
            }
            return rdc;
        }


        /// <summary>
        /// Returns the storages the remote finds for the given customer, product, spec, unit and
        /// single-volume filters plus a storage name.
        /// </summary>
        public RemoteCollection<StorageDto> GetStorageCodeBy(long customId, string customName, string customPhone,
                                long productSampleId, long productTypeId, long productSpecId, string productUnit, double singleVolume,string storageName) {
            RemoteCollection<StorageDto> rdc = new RemoteCollection<StorageDto>();
            // The arguments are forwarded in signature order. The remote receives singleVolume as
            // a double, so the exact value the caller holds is what gets matched.
            var resp = storageTakeRemote.GetStorageCodeBy(customId, customName, customPhone, productSampleId, productTypeId, productSpecId, productUnit, singleVolume,storageName);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<StorageRM>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<StorageRM> dataList = body.Data;
                if (dataList != null)
                foreach (StorageRM dto in dataList)
                {
                    StorageDto storageDto = new StorageDto();
                    // A missing storage Id becomes 0, and Name, Location, Description and AddTime
                    // are copied as they are.
                    storageDto.Id = dto.Id.GetValueOrDefault();
                    storageDto.Name = dto.Name;
                    storageDto.Location = dto.Location;
                    storageDto.Description = dto.Description;
                    storageDto.AddTime = dto.AddTime;
                    rdc.Add(storageDto);
                }
            }
            return rdc;
        }


        /// <summary>
        /// Returns specs matching the customer, product, storage, unit and single-volume filters,
        /// with the fuller spec fields included.
        /// </summary>
        public RemoteCollection<StorageProductSpecDto> GetStorageProductSpecBy(long customId, string customName, string customPhone, long productSampleId, long productTypeId, long storageId, string productUnit,
            double singleVolume) {
            RemoteCollection<StorageProductSpecDto> rdc = new RemoteCollection<StorageProductSpecDto>();
            var resp = storageTakeRemote.GetStorageProductSpecBy(customId, customName, customPhone, productSampleId, productTypeId, storageId, productUnit, singleVolume);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<StorageProductSpecRM>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<StorageProductSpecRM> dataList = body.Data;
                if (dataList != null)
                foreach (StorageProductSpecRM dto in dataList)
                {
                    StorageProductSpecDto storageProductSpecDto = new StorageProductSpecDto();
                    // Id defaults to 0. Description, Tag and both timestamps come across as they
                    // are, unlike the Id-and-Name spec mapping in GetStorageProductSampleBy.
                    storageProductSpecDto.Id = dto.Id.GetValueOrDefault();
                    storageProductSpecDto.Name = dto.Name;
                    storageProductSpecDto.Description = dto.Description;
                    storageProductSpecDto.Tag = dto.Tag;
                    storageProductSpecDto.AddTime = dto.AddTime;
                    storageProductSpecDto.LastUpdateTime = dto.LastUpdateTime;
                    rdc.Add(storageProductSpecDto);
                }
            }
            return rdc;
        }


        /// <summary>
        /// Returns the product units available for the given filters. Each result holds only a Unit
        /// string.
        /// </summary>
        public RemoteCollection<ProductUnitDto> getStorageProductUnitBy(long customId, string customName, string customPhone, long productSampleId, long productTypeId, long productSpecId, long storageId, double singleVolume) {

            RemoteCollection<ProductUnitDto> rdc = new RemoteCollection<ProductUnitDto>();
            // The remote method here is GetStorageProductUnitBy. Only the service method's name
            // begins with a lower-case letter.
            var resp = storageTakeRemote.GetStorageProductUnitBy(customId, customName, customPhone, productSampleId, productTypeId, productSpecId, storageId, singleVolume);
            if (resp == null || resp.HttpStatusCode == HttpStatusCode.RequestTimeout || resp.HttpStatusCode == HttpStatusCode.ExpectationFailed || resp.Body == null)
            {
                rdc.Code = 1500;
                rdc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rdc;
            }
            RemoteModel<List<ProductUnitRM>> body = resp.Body;
            rdc.Code = body.Code;
            rdc.Mistake = body.Mistake;
            if (body != null && body.Code == 1000)
            {
                List<ProductUnitRM> dataList = body.Data;
                // A null Data list gives an empty collection. Otherwise each remote unit becomes
                // one ProductUnitDto, duplicates included.
                if (dataList != null)
                foreach (ProductUnitRM dto in dataList)
                {
                    ProductUnitDto sProductUnitDto = new ProductUnitDto();
                    // Unit is the only field mapped, and a null unit stays null.
                    sProductUnitDto.Unit = dto.Unit;
                    rdc.Add(sProductUnitDto);
                }
            }
            return rdc;
        }

    }
}
