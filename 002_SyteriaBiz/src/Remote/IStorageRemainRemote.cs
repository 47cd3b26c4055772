using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 库位库存统计接口
    /// </summary>
    [HttpMapping("", "/api/StorageRemain")]
    public interface IStorageRemainRemote
    {
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <param name="customName">客户名称（模糊搜索）</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        /// <param name="singleVolumes">单体体积，以","隔开</param>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageRemainRootRM>> GetAll(
            [ParamMapping("customName")]string customName,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("singleVolumes")]string singleVolumes,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);

        /// <summary>
        /// 分页列表
        /// </summary>
        /// <param name="customName">客户名称（模糊搜索）</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        /// <param name="singleVolumes">单体体积，以","隔开</param>
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageRemainRM>>> GetAllByPage(
            [ParamMapping("customName")]string customName,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("singleVolumes")]string singleVolumes,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);
    }
}
