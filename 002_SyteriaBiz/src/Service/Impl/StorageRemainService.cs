/*
 * Fetches remaining-stock records from the remote client and reshapes them in two forms. GetAll
 * returns a root DTO with one page of rows, the paging fields and totals for amount, tonnage,
 * volume and order count. GetAllByPage returns only the rows as a flat collection. Both forward
 * the filter strings and paging values unchanged, treat a null response or a 408 or 417 status as
 * transport failure with Code 1500, and copy rows only when the remote Code is 1000. Unlike the
 * other services in this document, they do not treat a null body as a transport failure.
 */
using System.Collections.Generic;
using System.Net;

using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IStorageRemainService))]
    public class StorageRemainService : IStorageRemainService
    {
        /// <summary>
        /// Injected client; the service holds no other state.
        /// </summary>
        private IStorageRemainRemote storageRemainRemote;

        public StorageRemainService(IStorageRemainRemote storageRemainRemote)
        {
            this.storageRemainRemote = storageRemainRemote;
        }

        /// <summary>
        /// 获取所有的 库存页面 数据
        /// </summary>
        /// <param name="customName"></param>
        /// <param name="storageIds"></param>
        /// <param name="productSampleIds"></param>
        /// <param name="productTypeIds"></param>
        /// <param name="productSpecIds"></param>
        /// <param name="singleVolumes"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public StorageRemainRootDto GetAll(string customName, string storageIds, string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30)
        {
            // The root, page wrapper and row list are built up front, so every path returns a
            // non-null root; on the failure paths ListPage is never assigned here. pageSize
            // defaults to 30 when omitted and is forwarded unchanged.
            StorageRemainRootDto result = new StorageRemainRootDto();
            ListPageDto<StorageRemainDto> listPageDto = new ListPageDto<StorageRemainDto>();
            List<StorageRemainDto> data = new List<StorageRemainDto>();
            // getData
            var responseEntity = storageRemainRemote.GetAll(customName, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, pageSize);
            // A null Body is not tested here. It passes this check and leaves Code and Mistake as
            // the new object had them, with no rows, because each following branch requires a
            // non-null body.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            if (remoteData != null)
            {
                // The remote Code and Mistake are reported whether or not the remote side
                // succeeded.
                result.Code = remoteData.Code;
                result.Mistake = remoteData.Mistake;
            }
            // Only Code 1000 leads to mapping; any other code returns the root without ListPage or
            // totals filled in here.
            if (remoteData != null && remoteData.Code == 1000)
            {
                var dataDto = remoteData.Data;
                // Data carries both the page and the aggregate sums; when it is null, nothing
                // beyond Code and Mistake is set.
                if (dataDto != null)
                {
                    // 获取 库存信息
                    var listPageRM = dataDto.ListPage;
                    // Without a page object, the rows and paging fields are skipped, but the empty
                    // page wrapper is still attached below and the sums are still copied.
                    if (listPageRM != null)
                    {
                        // 库存数据。一页。
                        var dataRM = listPageRM.Data;
                        // A page whose Data is null still yields the paging fields, with an empty
                        // row list.
                        if (dataRM != null)
                        {
                            foreach (StorageRemainRM storageRemain in dataRM)
                            {
                                // Each row is a flat copy. Every nullable numeric field becomes
                                // its type's default when missing, so a row with no Tunnage
                                // reports the default rather than throwing, while string fields
                                // are copied as they are, including null.
                                StorageRemainDto dto = new StorageRemainDto();

                                // 客户ID
                                dto.StorageId = storageRemain.StorageId.GetValueOrDefault();
                                // 客户名字(企业名字)
                                dto.StorageName = storageRemain.StorageName;
                                // 客户代表姓名
                                dto.StorageCustomName = storageRemain.StorageCustomName;
                                // 客户代表联系方式？
                                dto.StorageCustomPhone = storageRemain.StorageCustomPhone;
                                // 商品样式ID
                                dto.ProductSampleId = storageRemain.ProductSampleId.GetValueOrDefault();
                                // 商品样式名字(如：火焰)
                                dto.ProductSampleName = storageRemain.ProductSampleName;
                                // 商品品种ID
                                dto.ProductTypeId = storageRemain.ProductTypeId.GetValueOrDefault();
                                // 商品品种名字(如：豫石)
                                dto.ProductTypeName = storageRemain.ProductTypeName;
                                // 商品规格ID
                                dto.ProductSpecId = storageRemain.ProductSpecId.GetValueOrDefault();
                                // 商品规格名字(如：A类)
                                dto.ProductSpecName = storageRemain.ProductSpecName;
                                // 单位(彪悍 or 英格)
                                dto.ProductUnit = storageRemain.ProductUnit;
                                //单包体积
                                dto.SingleVolume = storageRemain.SingleVolume.GetValueOrDefault();
                                //总体积
                                dto.Volume = storageRemain.Volume.GetValueOrDefault();
                                //总吨数
                                dto.Tunnage = storageRemain.Tunnage.GetValueOrDefault();
                                //总数量
                                dto.Amount = storageRemain.Amount.GetValueOrDefault();

                                data.Add(dto);
                            }
                        }

                        // Paging values are copied straight from the remote page, so NowPage,
                        // TotalPage, HasNext and the rest describe the server's handling of
                        // pageIndex and pageSize; nothing is recomputed here.
                        listPageDto.Data = data;
                        listPageDto.HasNext = listPageRM.HasNext;
                        listPageDto.HasPrevious = listPageRM.HasPrevious;
                        listPageDto.TotalCount = listPageRM.TotalCount;
                        listPageDto.TotalPage = listPageRM.TotalPage;
                        listPageDto.PrePage = listPageRM.PrePage;
                        listPageDto.NowPage = listPageRM.NowPage;
                        listPageDto.PageSize = listPageRM.PageSize;
                    }

                    // Totals are taken from the remote data, not summed from the mapped rows, and
                    // a missing total becomes its type's default.
                    result.ListPage = listPageDto;
                    result.SumAmount = dataDto.SumAmount.GetValueOrDefault();
                    result.SumTunnage = dataDto.SumTunnage.GetValueOrDefault();
                    result.SumVolume = dataDto.SumVolume.GetValueOrDefault();
                    result.SumOrderCount = dataDto.SumOrderCount.GetValueOrDefault();
                }
            }
            return result;
        }

        /// <summary>
        /// 获取所有的 库存页面 数据
        /// </summary>
        /// <param name="customName"></param>
        /// <param name="storageIds"></param>
        /// <param name="productSampleIds"></param>
        /// <param name="productTypeIds"></param>
        /// <param name="productSpecIds"></param>
        /// <param name="singleVolumes"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public RemoteCollection<StorageRemainDto> GetAllByPage(string customName, string storageIds, string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30)
        {
            // Takes the same filters and paging inputs as GetAll but calls the remote page
            // endpoint and returns only the rows, without paging metadata or totals.
            RemoteCollection<StorageRemainDto> result = new RemoteCollection<StorageRemainDto>();
            // getData
            var responseEntity = storageRemainRemote.GetAllByPage(customName, storageIds, productSampleIds, productTypeIds, productSpecIds, singleVolumes, pageIndex, pageSize);
            // As in GetAll, a null Body passes this check and ends as an empty collection with
            // Code and Mistake never set from the remote.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            // json to Dto
            var remoteData = responseEntity.Body;
            if (remoteData != null)
            {
                result.Code = remoteData.Code;
                result.Mistake = remoteData.Mistake;
            }
            // Rows are added only for Code 1000 with non-null Data; other codes give an empty
            // collection that still carries the remote Code and Mistake.
            if (remoteData != null && remoteData.Code == 1000)
            {
                var dataDto = remoteData.Data;
                if (dataDto != null)
                foreach (StorageRemainRM storageRemain in dataDto)
                {
                    // Field-by-field copy matching the row mapping in GetAll; missing numeric
                    // values fall back to their type's default.
                    StorageRemainDto dto = new StorageRemainDto();

                    // 客户ID
                    dto.StorageId = storageRemain.StorageId.GetValueOrDefault();
                    // 客户名字(企业名字)
                    dto.StorageName = storageRemain.StorageName;
                    // 客户代表姓名
                    dto.StorageCustomName = storageRemain.StorageCustomName;
                    // 客户代表联系方式？
                    dto.StorageCustomPhone = storageRemain.StorageCustomPhone;
                    // 商品样式ID
                    dto.ProductSampleId = storageRemain.ProductSampleId.GetValueOrDefault();
                    // 商品样式名字(如：火焰)
                    dto.ProductSampleName = storageRemain.ProductSampleName;
                    // 商品品种ID
                    dto.ProductTypeId = storageRemain.ProductTypeId.GetValueOrDefault();
                    // 商品品种名字(如：豫石)
                    dto.ProductTypeName = storageRemain.ProductTypeName;
                    // 商品规格ID
                    dto.ProductSpecId = storageRemain.ProductSpecId.GetValueOrDefault();
                    // 商品规格名字(如：A类)
                    dto.ProductSpecName = storageRemain.ProductSpecName;
                    // 单位(彪悍 or 英格)
                    dto.ProductUnit = storageRemain.ProductUnit;
                    //单包体积
                    dto.SingleVolume = storageRemain.SingleVolume.GetValueOrDefault();
                    //总体积
                    dto.Volume = storageRemain.Volume.GetValueOrDefault();
                    //总吨数
                    dto.Tunnage = storageRemain.Tunnage.GetValueOrDefault();
                    //总数量
                    dto.Amount = storageRemain.Amount.GetValueOrDefault();

                    result.Add(dto);
                }
            }
            return result;
        }

    }
}
