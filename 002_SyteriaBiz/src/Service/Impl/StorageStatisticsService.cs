/*
 * Fetches storage statistics through an injected remote client and turns the responses into DTOs
 * for callers. Both query methods pass their filters and paging arguments straight to the remote.
 * They turn a null result, or a RequestTimeout or ExpectationFailed status, into Code 1500 with a
 * fixed message, and otherwise copy the remote Code and Mistake. Rows are mapped only when the
 * remote Code is 1000, and each nullable field falls back to its type's default value. GetAll also
 * copies paging metadata and grand totals, while GetAllByPage returns a flat collection of rows.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Remote;
using System.Net;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageStatisticsService))]
    public class StorageStatisticsService : IStorageStatisticsService
    {
        /// <summary>
        /// Set once by the constructor and shared by both methods; the class keeps no other state
        /// between calls.
        /// </summary>
        private IStorageStatisticsRemote storageStatisticsRemote;

        public StorageStatisticsService(IStorageStatisticsRemote storageStatisticsRemote)
        {
            this.storageStatisticsRemote = storageStatisticsRemote;
        }

        /// <summary>
        /// The returned Code tells the caller the outcome, and ListPage and the totals stay unset
        /// unless the remote answers with Code 1000. pageSize is 30 when the caller omits it.
        /// </summary>
        public StorageStatisticsRootDto GetAll(string sTime, string eTime, string storageIds, string productSampleIds,
            string productTypeIds, string productSpecIds, int pageIndex, int pageSize = 30)
        {
            StorageStatisticsRootDto storageStatisticsRootDto = new StorageStatisticsRootDto();

            ListPageDto<StorageStatisticsDto> listPageDto = new ListPageDto<StorageStatisticsDto>();
            List<StorageStatisticsDto> dataList = new List<StorageStatisticsDto>();
            // All filters, including the id lists held as strings, are forwarded unchanged; no
            // parsing or checking happens here.
            var serverResult = storageStatisticsRemote.GetAll(sTime, eTime, storageIds, productSampleIds, productTypeIds, productSpecIds, pageIndex, pageSize);//远程servier返回的数据

            // Only a null result and these two statuses count as a transport failure. Any other
            // status falls through and is judged by the Code inside Body.
            if (serverResult == null || serverResult.HttpStatusCode == HttpStatusCode.RequestTimeout || serverResult.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                // The method returns before reading Body, so Mistake holds the local message
                // rather than one from the remote.
                storageStatisticsRootDto.Code = 1500;
                storageStatisticsRootDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return storageStatisticsRootDto;
            }
            RemoteModel<StorageStatisticsRootRM> serverResultRootRM = serverResult.Body;

            // When Body is null, Code and Mistake keep the defaults of a newly constructed DTO.
            if (serverResultRootRM != null)
            {
                storageStatisticsRootDto.Code = serverResultRootRM.Code;
                storageStatisticsRootDto.Mistake = serverResultRootRM.Mistake;
            }
            // For example, a remote reply with Code 1001 and some Mistake text reaches the caller
            // with that code and text but without rows or totals.
            if (serverResultRootRM != null && serverResultRootRM.Code == 1000)
            {
                StorageStatisticsRootRM storageStatisticsRootRM = serverResultRootRM.Data;
                // With Code 1000 but no Data, the caller gets a success code and nothing else
                // filled in.
                if (storageStatisticsRootRM != null)
                {
                    ListPageRM<StorageStatisticsRM> listPageRM = storageStatisticsRootRM.ListPage;
                    // A missing ListPage still lets the totals below be copied; only ListPage
                    // stays unset.
                    if (listPageRM != null)
                    {
                        List<StorageStatisticsRM> datalist = listPageRM.Data;

                        foreach (StorageStatisticsRM RM in datalist)
                        {
                            StorageStatisticsDto dataDto = new StorageStatisticsDto();

                            dataDto.ObtainTime = RM.ObtainTime;
                            // GetValueOrDefault turns a null id into the type's default value, for
                            // example 0 for an int, so a missing id cannot be told apart from an
                            // id of that value.
                            dataDto.StorageId = RM.StorageId.GetValueOrDefault();
                            dataDto.StorageName = RM.StorageName;
                            dataDto.ProductSpecId = RM.ProductSpecId.GetValueOrDefault();
                            dataDto.ProductSpecName = RM.ProductSpecName;
                            dataDto.ProductTypeId = RM.ProductTypeId.GetValueOrDefault();
                            dataDto.ProductTypeName = RM.ProductTypeName;
                            dataDto.ProductSampleId = RM.ProductSampleId.GetValueOrDefault();
                            dataDto.ProductSampleName = RM.ProductSampleName;
                            dataDto.ProductUnit = RM.ProductUnit;
                            dataDto.RemainTotalAmount = RM.RemainTotalAmount.GetValueOrDefault();
                            dataDto.ObtainTotalVolume = RM.ObtainTotalVolume.GetValueOrDefault();
                            dataDto.ObtainTotalTunnage = RM.ObtainTotalTunnage.GetValueOrDefault();
                            dataDto.ObtainTotalAmount = RM.ObtainTotalAmount.GetValueOrDefault();
                            dataDto.TakeTotalTunnage = RM.TakeTotalTunnage.GetValueOrDefault();
                            dataDto.TakeTotalVolume = RM.TakeTotalVolume.GetValueOrDefault();
                            dataDto.TakeTotalAmount = RM.TakeTotalAmount.GetValueOrDefault();

                            dataList.Add(dataDto);
                        }
                        // Paging values are copied from the remote as they are and are not
                        // recomputed from the number of rows mapped here.
                        listPageDto.Data = dataList;
                        listPageDto.HasNext = listPageRM.HasNext;
                        listPageDto.HasPrevious = listPageRM.HasPrevious;
                        listPageDto.TotalCount = listPageRM.TotalCount;
                        listPageDto.TotalPage = listPageRM.TotalPage;
                        listPageDto.PrePage = listPageRM.PrePage;
                        listPageDto.NowPage = listPageRM.NowPage;
                        listPageDto.PageSize = listPageRM.PageSize;

                        storageStatisticsRootDto.ListPage = listPageDto;
                    }
                    // The totals are copied whenever Data is present, whether or not ListPage was.
                    storageStatisticsRootDto.TotalSumObtainAmount = storageStatisticsRootRM.TotalSumObtainAmount.GetValueOrDefault();
                    storageStatisticsRootDto.TotalSumObtainVolume = storageStatisticsRootRM.TotalSumObtainVolume.GetValueOrDefault();
                    storageStatisticsRootDto.TotalSumObtainTunnage = storageStatisticsRootRM.TotalSumObtainTunnage.GetValueOrDefault();
                    storageStatisticsRootDto.TotalSumTakeAmount = storageStatisticsRootRM.TotalSumTakeAmount.GetValueOrDefault();
                    storageStatisticsRootDto.TotalSumTakeVolume = storageStatisticsRootRM.TotalSumTakeVolume.GetValueOrDefault();
                    storageStatisticsRootDto.TotalSumTakeTunnage = storageStatisticsRootRM.TotalSumTakeTunnage.GetValueOrDefault();
                    storageStatisticsRootDto.SumOrderCount = storageStatisticsRootRM.SumOrderCount.GetValueOrDefault();
                }
            }
            return storageStatisticsRootDto;
        }

        /// <summary>
        /// Follows the same flow as GetAll, but the remote body is a plain list, so there is no
        /// paging metadata and there are no totals. The result is a collection that carries Code
        /// and Mistake alongside its rows.
        /// </summary>
        public RemoteCollection<StorageStatisticsDto> GetAllByPage(string sTime, string eTime, string storageIds, string productSampleIds, string productTypeIds,
            string productSpecIds, int pageIndex, int pageSize = 30)
        {
            RemoteCollection<StorageStatisticsDto> listPageDto = new RemoteCollection<StorageStatisticsDto>();

            var serverResult = storageStatisticsRemote.GetAllByPage(sTime, eTime, storageIds, productSampleIds, productTypeIds, productSpecIds, pageIndex, pageSize);//远程servier返回的数据

            // Uses the same transport-failure rule and Code 1500 as GetAll.
            if (serverResult == null || serverResult.HttpStatusCode == HttpStatusCode.RequestTimeout || serverResult.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                listPageDto.Code = 1500;
                listPageDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return listPageDto;
            }
            RemoteModel<List<StorageStatisticsRM>> serverResultRootRM = serverResult.Body;

            if (serverResultRootRM != null)
            {
                listPageDto.Code = serverResultRootRM.Code;
                listPageDto.Mistake = serverResultRootRM.Mistake;
            }
            // With any other Code, the caller receives an empty collection that carries the remote
            // Code and Mistake.
            if (serverResultRootRM != null && serverResultRootRM.Code == 1000)
            {
                List<StorageStatisticsRM> datalist = serverResultRootRM.Data;

                foreach (StorageStatisticsRM RM in datalist)
                {
                    StorageStatisticsDto dataDto = new StorageStatisticsDto();

                    // This field mapping repeats the one in GetAll, so a field added to the DTO
                    // has to be mapped in both places.
                    dataDto.ObtainTime = RM.ObtainTime;
                    dataDto.StorageId = RM.StorageId.GetValueOrDefault();
                    dataDto.StorageName = RM.StorageName;
                    dataDto.ProductSpecId = RM.ProductSpecId.GetValueOrDefault();
                    dataDto.ProductSpecName = RM.ProductSpecName;
                    dataDto.ProductTypeId = RM.ProductTypeId.GetValueOrDefault();
                    dataDto.ProductTypeName = RM.ProductTypeName;
                    dataDto.ProductSampleId = RM.ProductSampleId.GetValueOrDefault();
                    dataDto.ProductSampleName = RM.ProductSampleName;
                    dataDto.ProductUnit = RM.ProductUnit;
                    dataDto.RemainTotalAmount = RM.RemainTotalAmount.GetValueOrDefault();
                    dataDto.ObtainTotalVolume = RM.ObtainTotalVolume.GetValueOrDefault();
                    dataDto.ObtainTotalTunnage = RM.ObtainTotalTunnage.GetValueOrDefault();
                    dataDto.ObtainTotalAmount = RM.ObtainTotalAmount.GetValueOrDefault();
                    dataDto.TakeTotalTunnage = RM.TakeTotalTunnage.GetValueOrDefault();
                    dataDto.TakeTotalVolume = RM.TakeTotalVolume.GetValueOrDefault();
                    dataDto.TakeTotalAmount = RM.TakeTotalAmount.GetValueOrDefault();
                    listPageDto.Add(dataDto);
                }
            }
            // Returned on every path that reaches here, whether or not rows were added.
            return listPageDto;
        }
    }
}
