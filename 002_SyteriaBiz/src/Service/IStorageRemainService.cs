using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IStorageRemainService
    {
        /// <summary>
        /// 获取库存余量
        /// </summary>
        /// <param name="customName">客户名称</param>
        /// <param name="storageIds">仓储编号</param>
        /// <param name="productSampleIds">产品种类</param>
        /// <param name="productTypeIds">产品品种</param>
        /// <param name="productSpecIds">规格型号</param>
        /// <param name="singleVolumes">单袋</param>
        /// <param name="pageIndex">起始页数</param>
        /// <param name="pageSize">每页数量</param>
        StorageRemainRootDto GetAll(string customName, string storageIds, string productSampleIds,
            string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取 库存统计分组
        /// </summary>
        /// <param name="customName">客户名称</param>
        /// <param name="storageIds">仓储编号id list</param>
        /// <param name="productSampleIds">产品种类id list </param>
        /// <param name="productTypeIds">产品品种id </param>
        /// <param name="productSpecIds">规格型号</param>
        /// <param name="singleVolumes">单袋</param>
        /// <param name="pageIndex">起始页数</param>
        /// <param name="pageSize">每页数量</param>
        RemoteCollection<StorageRemainDto> GetAllByPage(string customName, string storageIds, string productSampleIds,
            string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30);

    }
}
