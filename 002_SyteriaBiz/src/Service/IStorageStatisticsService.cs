using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IStorageStatisticsService
    {
        /// <summary>
        /// 获取 入库出库统计
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="storageIds">仓储Ids</param>
        /// <param name="productSampleIds">产品种类Ids</param>
        /// <param name="productTypeIds">产品品种Id</param>
        /// <param name="productSpecIds">规格型号Id</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页数量</param>
        StorageStatisticsRootDto GetAll(string sTime, string eTime, string storageIds, string productSampleIds,
            string productTypeIds, string productSpecIds, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 分页获取入库出库统计
        /// </summary>
        RemoteCollection<StorageStatisticsDto> GetAllByPage(string sTime, string eTime, string storageIds, string productSampleIds,
            string productTypeIds, string productSpecIds, int pageIndex, int pageSize = 30);

    }
}
