using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 产品品种 接口
    /// </summary>
    public interface IStorageProductTypeService
    {
        /// <summary>
        /// 根据产品种类获取全部产品品种
        /// </summary>
        /// <param name="productSampleId">产品种类ID</param>
        /// <param name="productTypeName">产品品种名称</param>
        RemoteCollection<StorageProductTypeDto> getAll(long productSampleId,string productTypeName);

        /// <summary>
        /// 新建产品品种
        /// </summary>
        BaseDto Create(long productSampleId,string productName,string description);

        /// <summary>
        /// 删除产品品种
        /// </summary>
        /// <param name="id">产品ID</param>
        BaseDto Remove(long id);
    }
}
