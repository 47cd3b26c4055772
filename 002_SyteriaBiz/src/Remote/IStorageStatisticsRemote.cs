using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 入库统计接口
    /// </summary>
    [HttpMapping("", "/api/StorageStatistics")]
    public interface IStorageStatisticsRemote
    {
        /// <summary>
        /// 入库统计所有
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageStatisticsRootRM>> GetAll(
            [ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);

        /// <summary>
        /// 入库统计分页
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageStatisticsRM>>> GetAllByPage(
            [ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);
    }
}
