/*
 * Wraps the remote obtain-order client behind IStorageObtainService. It turns the remote models
 * (RM types) it receives into DTOs for callers, and turns DTOs into RM objects before create and
 * modify requests. Each method makes exactly one remote call. If the ResponseEntity is null,
 * reports RequestTimeout or ExpectationFailed, or has no body, the method stops and returns a
 * result with Code 1500 and a fixed message. Otherwise the remote Code and Mistake are passed on,
 * and payload data is mapped only when Code is 1000. The injected client is the only state, and no
 * call depends on another having run first.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageObtainService))]
    public class StorageObtainService : IStorageObtainService
    {
        /// <summary>
        /// The only dependency. It is set once in the constructor and every method sends its
        /// request through it.
        /// </summary>
        private IStorageObtainRemote storageObtainRemote { get; set; }

        /// <summary>
        /// The client is stored as given. Each method calls it directly, with no lookup of its own.
        /// </summary>
        public StorageObtainService(IStorageObtainRemote storageObtainRemote)
        {
            this.storageObtainRemote = storageObtainRemote;
        }

        /// <summary>
        /// Returns one page of obtain orders as a flat collection, without page metadata or totals;
        /// GetAll returns those. All nine filter strings and the paging values go to the remote
        /// call unchanged, so their format is whatever the remote side accepts. pageSize is 30 when
        /// the caller leaves it out.
        /// </summary>
        public RemoteCollection<StorageOrderObtainDto> GetAllByPage(string sTime,string eTime, string customName,string customPhone, string storageIds, string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30)
        {
            // The collection is created before the call so the failure branch has an object to
            // return, with Code set and no items.
            RemoteCollection<StorageOrderObtainDto> remoteCollection = new RemoteCollection<StorageOrderObtainDto>();
            ResponseEntity<RemoteModel<List<StorageOrderObtainRM>>> result = this.storageObtainRemote.GetAllByPage(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, pageSize);
            // Only these four conditions count as transport failure. A response with another error
            // status but a non-null body falls through and is judged by the Code in that body.
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                // 1500 is set locally, never copied from the remote side. Callers can use it to
                // tell a failed request apart from a remote rejection.
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }


            RemoteModel<List<StorageOrderObtainRM>> remoteModel = result.Body;
            // Code and Mistake are copied before the success test, so a non-1000 code reaches the
            // caller together with the remote message and an empty collection.
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            // Code 1000 is the only value that leads to any items being mapped. Any other code
            // returns the collection empty.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                List<StorageOrderObtainRM> remoteDtoList = remoteModel.Data;
                // A success response with null Data gives an empty collection that still carries
                // Code 1000.
                if (remoteDtoList != null)
                foreach (StorageOrderObtainRM remoteDto in remoteDtoList)
                {

                    StorageOrderObtainDto storageObtainDto = new StorageOrderObtainDto();
                    // GetValueOrDefault turns a missing nullable value into the default of its
                    // type. For example, a null Id becomes 0 and a null ObtainTotalVolume becomes
                    // 0. Strings and times are copied as they arrive, nulls included.
                    storageObtainDto.Id = remoteDto.Id.GetValueOrDefault();
                    storageObtainDto.Source = remoteDto.Source.GetValueOrDefault();
                    storageObtainDto.Status = remoteDto.Status.GetValueOrDefault();
                    storageObtainDto.AddTime = remoteDto.AddTime;
                    storageObtainDto.StorageCustomName = remoteDto.StorageCustomName;
                    storageObtainDto.StorageCustomPhone = remoteDto.StorageCustomPhone;
                    storageObtainDto.OrderNumber = remoteDto.OrderNumber;
                    storageObtainDto.ObtainTime = remoteDto.ObtainTime;
                    storageObtainDto.StorageId = remoteDto.StorageId.GetValueOrDefault();
                    storageObtainDto.StorageName = remoteDto.StorageName;
                    storageObtainDto.LastUpdateTime = remoteDto.LastUpdateTime;
                    storageObtainDto.ProductSampleId = remoteDto.ProductSampleId.GetValueOrDefault();
                    storageObtainDto.ProductSampleName = remoteDto.ProductSampleName;
                    storageObtainDto.ProductTypeId = remoteDto.ProductTypeId.GetValueOrDefault();
                    storageObtainDto.ProductTypeName = remoteDto.ProductTypeName;
                    storageObtainDto.ObtainTotalAmount = remoteDto.ObtainTotalAmount.GetValueOrDefault();
                    storageObtainDto.ObtainTotalVolume = remoteDto.ObtainTotalVolume.GetValueOrDefault();

                    // Each order gets a new item list built from its own remote items, so no DTO
                    // list is shared between orders or with the remote model.
                    List<StorageOrderObtainItemRM> itemDtoList = remoteDto.StorageOrderObtainItemDtoList;
                    List<StorageOrderObtainItemDto> itemDtos = new List<StorageOrderObtainItemDto>();
                    foreach (StorageOrderObtainItemRM item in itemDtoList)
                    {
                        StorageOrderObtainItemDto storageOrderObtainItemDto = new StorageOrderObtainItemDto();
                        // Item numbers follow the same rule as the order fields: a null
                        // ObtainAmount or ObtainSingleVolume maps to 0, while text and time fields
                        // keep null.
                        storageOrderObtainItemDto.Id = item.Id.GetValueOrDefault();
                        storageOrderObtainItemDto.AddTime = item.AddTime;
                        storageOrderObtainItemDto.ObtainAmount = item.ObtainAmount.GetValueOrDefault();
                        storageOrderObtainItemDto.ObtainVolume = item.ObtainVolume.GetValueOrDefault();
                        storageOrderObtainItemDto.ProductUnit = item.ProductUnit;
                        storageOrderObtainItemDto.StorageId = item.StorageId.GetValueOrDefault();
                        storageOrderObtainItemDto.StorageName = item.StorageName;
                        storageOrderObtainItemDto.LastUpdateTime = item.LastUpdateTime;
                        storageOrderObtainItemDto.ProductSpecId = item.ProductSpecId.GetValueOrDefault();
                        storageOrderObtainItemDto.ProductSpecName = item.ProductSpecName;
                        storageOrderObtainItemDto.ObtainSingleVolume = item.ObtainSingleVolume.GetValueOrDefault();
                        itemDtos.Add(storageOrderObtainItemDto);
                    }
                    // Each order is added only after its items are attached. Orders keep the
                    // sequence the remote list gave them.
                    storageObtainDto.StorageOrderObtainItemDtoList = itemDtos;
                    remoteCollection.Add(storageObtainDto);
                }
            }

            return remoteCollection;
        }

        /// <summary>
        /// Takes the same filters as GetAllByPage but returns a root object. The root holds the
        /// mapped page, its paging metadata, and four totals: amount, tunnage, volume and order
        /// count.
        /// </summary>
        public StorageObtainRootDto GetAll(string sTime, string eTime, string customName,string customPhone, string storageIds, string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30)
        {
            // The root DTO is both the payload and the status carrier. Failure and non-1000 paths
            // return it with only Code and Mistake filled in.
            StorageObtainRootDto storageObtainRoot = new StorageObtainRootDto();

            // Page and list objects are created up front, so the list is simply empty when the
            // remote page has no data.
            ListPageDto<StorageOrderObtainDto> listPageDto = new ListPageDto<StorageOrderObtainDto>();
            List<StorageOrderObtainDto> storageObtainDtoList = new List<StorageOrderObtainDto>();
            ResponseEntity<RemoteModel<StorageObtainRootRM>> result = this.storageObtainRemote.GetAll(sTime, eTime, customName, customPhone, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                storageObtainRoot.Code = 1500;
                storageObtainRoot.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return storageObtainRoot;
            }

            RemoteModel<StorageObtainRootRM> remoteModel = result.Body;
            // As in the other read methods, the remote status is copied whether or not the data
            // gets mapped.
            storageObtainRoot.Code = remoteModel.Code;
            storageObtainRoot.Mistake = remoteModel.Mistake;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                StorageObtainRootRM storageObtainRootDto = remoteModel.Data;
                // When Data is null, the method assigns neither ListPage nor the totals. They keep
                // whatever StorageObtainRootDto gives them by default.
                if (storageObtainRootDto != null)
                {
                    // The remote page object is read directly. Its Data and metadata fill both the
                    // order list and the paging fields below.
                    ListPageRM<StorageOrderObtainRM> listPageRM = storageObtainRootDto.ListPage;

                    // A null page Data skips only the order mapping. The page metadata and totals
                    // below are still copied, alongside an empty list.
                    if (listPageRM.Data != null)
                    {
                        List<StorageOrderObtainRM> remoteDtoList = listPageRM.Data;

                        foreach (StorageOrderObtainRM remoteDto in remoteDtoList)
                        {

                            // Order and item mapping here matches GetAllByPage field for field.
                            // Description is left unmapped on this path as well.
                            StorageOrderObtainDto storageObtainDto = new StorageOrderObtainDto();
                            storageObtainDto.Id = remoteDto.Id.GetValueOrDefault();
                            storageObtainDto.Source = remoteDto.Source.GetValueOrDefault();
                            storageObtainDto.Status = remoteDto.Status.GetValueOrDefault();
                            storageObtainDto.AddTime = remoteDto.AddTime;
                            storageObtainDto.StorageCustomName = remoteDto.StorageCustomName;
                            storageObtainDto.StorageCustomPhone = remoteDto.StorageCustomPhone;
                            storageObtainDto.OrderNumber = remoteDto.OrderNumber;
                            storageObtainDto.ObtainTime = remoteDto.ObtainTime;
                            storageObtainDto.StorageId = remoteDto.StorageId.GetValueOrDefault();
                            storageObtainDto.StorageName = remoteDto.StorageName;
                            storageObtainDto.LastUpdateTime = remoteDto.LastUpdateTime;
                            storageObtainDto.ProductSampleId = remoteDto.ProductSampleId.GetValueOrDefault();
                            storageObtainDto.ProductSampleName = remoteDto.ProductSampleName;
                            storageObtainDto.ProductTypeId = remoteDto.ProductTypeId.GetValueOrDefault();
                            storageObtainDto.ProductTypeName = remoteDto.ProductTypeName;
                            storageObtainDto.ObtainTotalAmount = remoteDto.ObtainTotalAmount.GetValueOrDefault();
                            storageObtainDto.ObtainTotalVolume = remoteDto.ObtainTotalVolume.GetValueOrDefault();

                            List<StorageOrderObtainItemRM> itemDtoList = remoteDto.StorageOrderObtainItemDtoList;
                            List<StorageOrderObtainItemDto> itemDtos = new List<StorageOrderObtainItemDto>();
                            foreach (StorageOrderObtainItemRM item in itemDtoList)
                            {
                                StorageOrderObtainItemDto storageOrderObtainItemDto = new StorageOrderObtainItemDto();
                                storageOrderObtainItemDto.Id = item.Id.GetValueOrDefault();
                                storageOrderObtainItemDto.AddTime = item.AddTime;
                                storageOrderObtainItemDto.ObtainAmount = item.ObtainAmount.GetValueOrDefault();
                                storageOrderObtainItemDto.ObtainVolume = item.ObtainVolume.GetValueOrDefault();
                                storageOrderObtainItemDto.ProductUnit = item.ProductUnit;
                                storageOrderObtainItemDto.StorageId = item.StorageId.GetValueOrDefault();
                                storageOrderObtainItemDto.StorageName = item.StorageName;
                                storageOrderObtainItemDto.LastUpdateTime = item.LastUpdateTime;
                                storageOrderObtainItemDto.ProductSpecId = item.ProductSpecId.GetValueOrDefault();
                                storageOrderObtainItemDto.ProductSpecName = item.ProductSpecName;
                                storageOrderObtainItemDto.ObtainSingleVolume = item.ObtainSingleVolume.GetValueOrDefault();
                                itemDtos.Add(storageOrderObtainItemDto);
                            }
                            storageObtainDto.StorageOrderObtainItemDtoList = itemDtos;
                            storageObtainDtoList.Add(storageObtainDto);
                        }
                    }

                    // Paging values are copied unchanged, so NowPage, TotalPage and HasNext
                    // reflect the remote paging, not the size of the mapped list.
                    listPageDto.Data = storageObtainDtoList;
                    listPageDto.HasNext = listPageRM.HasNext;
                    listPageDto.HasPrevious = listPageRM.HasPrevious;
                    listPageDto.TotalCount = listPageRM.TotalCount;
                    listPageDto.TotalPage = listPageRM.TotalPage;
                    listPageDto.PrePage = listPageRM.PrePage;
                    listPageDto.NowPage = listPageRM.NowPage;
                    listPageDto.PageSize = listPageRM.PageSize;

                    storageObtainRoot.ListPage = listPageDto;
                    // The totals come from the root model, not from summing the mapped rows. A
                    // null total becomes 0; for example, a missing SumOrderCount reads as 0
                    // orders.
                    storageObtainRoot.SumAmount = storageObtainRootDto.SumAmount.GetValueOrDefault();
                    storageObtainRoot.SumTunnage = storageObtainRootDto.SumTunnage.GetValueOrDefault();
                    storageObtainRoot.SumVolume = storageObtainRootDto.SumVolume.GetValueOrDefault();
                    storageObtainRoot.SumOrderCount = storageObtainRootDto.SumOrderCount.GetValueOrDefault();
                }

            }

            return storageObtainRoot;
        }

        /// <summary>
        /// Loads a single obtain order by its id. It is the only read path here that also maps
        /// Description.
        /// </summary>
        public StorageOrderObtainDto GetStorageObtain(long storageObtainId)
        {
            // The DTO returned is the order itself, carrying Code and Mistake. On failure the
            // caller gets an order object whose fields are still at their defaults.
            StorageOrderObtainDto storageObtainDto = new StorageOrderObtainDto();

            ResponseEntity<RemoteModel<StorageOrderObtainRM>> result = this.storageObtainRemote.GetStorageObtain(storageObtainId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                storageObtainDto.Code = 1500;
                storageObtainDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return storageObtainDto;
            }

            RemoteModel<StorageOrderObtainRM> remoteModel = result.Body;
            storageObtainDto.Code = remoteModel.Code;
            storageObtainDto.Mistake = remoteModel.Mistake;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                // Data is the single order, not a list. Nothing beyond this one object is mapped.
                StorageOrderObtainRM remoteDto = remoteModel.Data;

                // A success code with no data returns Code 1000 on a DTO whose fields are still at
                // their defaults.
                if (remoteDto != null)
                {

                    storageObtainDto.Id = remoteDto.Id.GetValueOrDefault();
                    storageObtainDto.Source = remoteDto.Source.GetValueOrDefault();
                    storageObtainDto.Status = remoteDto.Status.GetValueOrDefault();
                    storageObtainDto.AddTime = remoteDto.AddTime;
                    storageObtainDto.StorageCustomName = remoteDto.StorageCustomName;
                    storageObtainDto.StorageCustomPhone = remoteDto.StorageCustomPhone;
                    storageObtainDto.OrderNumber = remoteDto.OrderNumber;
                    storageObtainDto.ObtainTime = remoteDto.ObtainTime;
                    storageObtainDto.StorageId = remoteDto.StorageId.GetValueOrDefault();
                    storageObtainDto.StorageName = remoteDto.StorageName;
                    storageObtainDto.LastUpdateTime = remoteDto.LastUpdateTime;
                    storageObtainDto.ProductSampleId = remoteDto.ProductSampleId.GetValueOrDefault();
                    storageObtainDto.ProductSampleName = remoteDto.ProductSampleName;
                    storageObtainDto.ProductTypeId = remoteDto.ProductTypeId.GetValueOrDefault();
                    storageObtainDto.ProductTypeName = remoteDto.ProductTypeName;
                    storageObtainDto.ObtainTotalAmount = remoteDto.ObtainTotalAmount.GetValueOrDefault();
                    storageObtainDto.ObtainTotalVolume = remoteDto.ObtainTotalVolume.GetValueOrDefault();
                    // Description is copied only in this single-order mapping. The list mappings
                    // above leave it out.
                    storageObtainDto.Description = remoteDto.Description;

                    List<StorageOrderObtainItemRM> itemDtoList = remoteDto.StorageOrderObtainItemDtoList;
                    List<StorageOrderObtainItemDto> itemDtos = new List<StorageOrderObtainItemDto>();
                    // Items are mapped the same way as in the list methods, into a new list owned
                    // by this DTO.
                    foreach (StorageOrderObtainItemRM item in itemDtoList)
                    {
                        StorageOrderObtainItemDto storageOrderObtainItemDto = new StorageOrderObtainItemDto();
                        storageOrderObtainItemDto.Id = item.Id.GetValueOrDefault();
                        storageOrderObtainItemDto.AddTime = item.AddTime;
                        storageOrderObtainItemDto.ObtainAmount = item.ObtainAmount.GetValueOrDefault();
                        storageOrderObtainItemDto.ObtainVolume = item.ObtainVolume.GetValueOrDefault();
                        storageOrderObtainItemDto.ProductUnit = item.ProductUnit;
                        storageOrderObtainItemDto.StorageId = item.StorageId.GetValueOrDefault();
                        storageOrderObtainItemDto.StorageName = item.StorageName;
                        storageOrderObtainItemDto.LastUpdateTime = item.LastUpdateTime;
                        storageOrderObtainItemDto.ProductSpecId = item.ProductSpecId.GetValueOrDefault();
                        storageOrderObtainItemDto.ProductSpecName = item.ProductSpecName;
                        storageOrderObtainItemDto.ObtainSingleVolume = item.ObtainSingleVolume.GetValueOrDefault();
                        itemDtos.Add(storageOrderObtainItemDto);
                    }
                    storageObtainDto.StorageOrderObtainItemDtoList = itemDtos;
                }
            }

            return storageObtainDto;
        }

        /// <summary>
        /// Builds a create request from the caller's DTO, sends it, and reduces the reply to a
        /// BaseDto holding only Code and Mistake.
        /// </summary>
        public BaseDto CreateStorageObtain(CreateStorageOrderObtainDto createStorageOrderObtainDto)
        {
            BaseDto baseDto = new BaseDto();

            // No Id, Status or Source is sent for a new order or its items. The request carries
            // only the descriptive and quantity fields copied here.
            CreateStorageOrderObtainRM createStorageOrderObtainRM = new CreateStorageOrderObtainRM();
            createStorageOrderObtainRM.ObtainTime = createStorageOrderObtainDto.ObtainTime;
            createStorageOrderObtainRM.ProductSampleId = createStorageOrderObtainDto.ProductSampleId;
            createStorageOrderObtainRM.ProductSampleName = createStorageOrderObtainDto.ProductSampleName;
            createStorageOrderObtainRM.ProductTypeName = createStorageOrderObtainDto.ProductTypeName;
            createStorageOrderObtainRM.ProductTypeId = createStorageOrderObtainDto.ProductTypeId;
            createStorageOrderObtainRM.StorageCustomName = createStorageOrderObtainDto.StorageCustomName;
            createStorageOrderObtainRM.StorageCustomPhone = createStorageOrderObtainDto.StorageCustomPhone;
            createStorageOrderObtainRM.Description = createStorageOrderObtainDto.Description;

            // Items are converted in the caller's order into a new list of request items. Each one
            // carries storage, spec, unit, amount and single-volume values.
            List<CreateStorageOrderObtainItemDto> itemDtoList = createStorageOrderObtainDto.StorageOrderObtainItemDtoList;
            List<CreateStorageOrderObtainItemRM> itemDtos = new List<CreateStorageOrderObtainItemRM>();
            foreach (CreateStorageOrderObtainItemDto item in itemDtoList)
            {
                CreateStorageOrderObtainItemRM createStorageOrderObtainItemRM = new CreateStorageOrderObtainItemRM();
                createStorageOrderObtainItemRM.StorageId = item.StorageId;
                createStorageOrderObtainItemRM.StorageName = item.StorageName;
                createStorageOrderObtainItemRM.ProductSpecId = item.ProductSpecId;
                createStorageOrderObtainItemRM.ProductSpecName = item.ProductSpecName;
                createStorageOrderObtainItemRM.ProductUnit = item.ProductUnit;
                createStorageOrderObtainItemRM.ObtainAmount = item.ObtainAmount;
                createStorageOrderObtainItemRM.ObtainSingleVolume = item.ObtainSingleVolume;
                itemDtos.Add(createStorageOrderObtainItemRM);
            }
            // The item list is attached before the call, so the remote side receives the head and
            // all its items in one request.
            createStorageOrderObtainRM.StorageOrderObtainItemDtoList = itemDtos;

            // The request goes out only after the whole RM is built. A failure after this point
            // leaves nothing in this service to undo.
            ResponseEntity<RemoteModel<object>> result = this.storageObtainRemote.CreateStorageObtain(createStorageOrderObtainRM);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }


            RemoteModel<object> remoteModel = result.Body;
            // On Code 1000 only Code is set and Mistake stays unassigned. Any other code copies
            // both fields, so the remote message reaches the caller.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                baseDto.Code = remoteModel.Code;
            }
            else
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
            }
            return baseDto;
        }

        /// <summary>
        /// Same shape as CreateStorageObtain. The difference is that the order Id and each item Id
        /// travel with the request, so the remote side receives the identifiers of the order and
        /// item rows being modified.
        /// </summary>
        public BaseDto ModifyStorageObtain(ModifyStorageOrderObtainDto modifyStorageOrderObtainDto)
        {
            BaseDto baseDto = new BaseDto();

            // Only the fields copied here are sent. Status, Source, order number and times are not
            // part of the modify request.
            ModifyStorageOrderObtainRM modifyStorageOrderObtainRM = new ModifyStorageOrderObtainRM();
            modifyStorageOrderObtainRM.Id = modifyStorageOrderObtainDto.Id;
            modifyStorageOrderObtainRM.ObtainTime = modifyStorageOrderObtainDto.ObtainTime;
            modifyStorageOrderObtainRM.ProductSampleId = modifyStorageOrderObtainDto.ProductSampleId;
            modifyStorageOrderObtainRM.ProductSampleName = modifyStorageOrderObtainDto.ProductSampleName;
            modifyStorageOrderObtainRM.ProductTypeName = modifyStorageOrderObtainDto.ProductTypeName;
            modifyStorageOrderObtainRM.ProductTypeId = modifyStorageOrderObtainDto.ProductTypeId;
            modifyStorageOrderObtainRM.StorageCustomName = modifyStorageOrderObtainDto.StorageCustomName;
            modifyStorageOrderObtainRM.StorageCustomPhone = modifyStorageOrderObtainDto.StorageCustomPhone;
            modifyStorageOrderObtainRM.Description = modifyStorageOrderObtainDto.Description;

            // Each request item keeps the Id from the caller's DTO next to its storage, spec and
            // quantity values.
            List<ModifyStorageOrderObtainItemDto> itemDtoList = modifyStorageOrderObtainDto.StorageOrderObtainItemDtoList;
            List<ModifyStorageOrderObtainItemRM> itemDtos = new List<ModifyStorageOrderObtainItemRM>();
            foreach (ModifyStorageOrderObtainItemDto item in itemDtoList)
            {
                ModifyStorageOrderObtainItemRM modifyStorageOrderObtainItemRM = new ModifyStorageOrderObtainItemRM();
                modifyStorageOrderObtainItemRM.Id = item.Id;
                modifyStorageOrderObtainItemRM.StorageId = item.StorageId;
                modifyStorageOrderObtainItemRM.StorageName = item.StorageName;
                modifyStorageOrderObtainItemRM.ProductSpecId = item.ProductSpecId;
                modifyStorageOrderObtainItemRM.ProductSpecName = item.ProductSpecName;
                modifyStorageOrderObtainItemRM.ProductUnit = item.ProductUnit;
                modifyStorageOrderObtainItemRM.ObtainAmount = item.ObtainAmount;
                modifyStorageOrderObtainItemRM.ObtainSingleVolume = item.ObtainSingleVolume;
                itemDtos.Add(modifyStorageOrderObtainItemRM);
            }
            // The full item list is attached before the single remote call, as in create.
            modifyStorageOrderObtainRM.StorageOrderObtainItemDtoList = itemDtos;


            // Result handling after this call is the same as in create: 1500 on transport failure,
            // otherwise the remote Code, plus Mistake when the code is not 1000.
            ResponseEntity<RemoteModel<object>> result = this.storageObtainRemote.ModifyStorageObtain(modifyStorageOrderObtainRM);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }

            RemoteModel<object> remoteModel = result.Body;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                baseDto.Code = remoteModel.Code;
            }
            else
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
            }
            return baseDto;
        }

        /// <summary>
        /// Asks the remote side to remove a whole obtain order by id. Only the status is returned;
        /// no data comes back.
        /// </summary>
        public BaseDto RemoveStorageOrderObtain(long id)
        {
            BaseDto baseDto = new BaseDto();

            // The id is passed unchanged. Any check that the order exists is left to the remote
            // side, which reports it through Code and Mistake.
            ResponseEntity<RemoteModel<object>> result = this.storageObtainRemote.RemoveStorageOrderObtain(id);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = result.Body;
            // Same result rule as the other writes: Code 1000 returns only the code, and any other
            // code also carries the remote Mistake.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                baseDto.Code = remoteModel.Code;
            }
            else
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
            }
            return baseDto;
        }

        /// <summary>
        /// Removes a single item of an obtain order by the item's own id, not the order id. It uses
        /// the same result handling as RemoveStorageOrderObtain.
        /// </summary>
        public BaseDto RemoveStorageOrderObtainItem(long id)
        {
            BaseDto baseDto = new BaseDto();

            // This goes to a separate remote operation from order removal, so the two ids must not
            // be mixed up by callers.
            ResponseEntity<RemoteModel<object>> result = this.storageObtainRemote.RemoveStorageOrderObtainItem(id);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = result.Body;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                baseDto.Code = remoteModel.Code;
            }
            else
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
            }
            return baseDto;
        }

        /// <summary>
        /// Returns the list of single-volume values for a given singleVolume and time range, as raw
        /// doubles with no DTO mapping.
        /// </summary>
        public RemoteCollection<double> getSingleVolumes(double singleVolume, string sTime, string eTime)
        {
            RemoteCollection<double> remoteCollection = new RemoteCollection<double>();
            // singleVolume, sTime and eTime go to the remote call unchanged. The time strings use
            // whatever format the remote side accepts.
            ResponseEntity<RemoteModel<List<double>>> result = this.storageObtainRemote.GetSingleVolumes(singleVolume, sTime, eTime);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }


            RemoteModel<List<double>> remoteModel = result.Body;
            // The remote status is copied before the success test, matching the other read
            // methods.
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                IEnumerable<double> remoteDto = remoteModel.Data;
                // A null Data under Code 1000 gives an empty collection. Otherwise each value is
                // added in the remote order, duplicates included.
                if (remoteDto != null)
                foreach (double storageObtainDto in remoteDto)
                {
                    remoteCollection.Add(storageObtainDto);
                }
            }

            return remoteCollection;
        }
    }
}
