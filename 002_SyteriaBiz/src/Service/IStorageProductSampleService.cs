using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 产品种类
    /// </summary>
    public interface IStorageProductSampleService
    {
        /// <summary>
        /// 获取全部产品种类
        /// </summary>
        /// <param name="productName">产品名称</param>
        RemoteCollection<StorageProductSampleDto> getAll(string productName);

        /// <summary>
        /// 产品种类 分组列表
        /// </summary>
        /// <param name="productName">产品名称</param>
        RemoteCollection<StorageProductSampleDto> GetDetailAll(string productName);

        /// <summary>
        /// 创建产品种类
        /// </summary>
        /// <param name="productName">产品名称</param>
        /// <param name="description">备注</param>
        BaseDto Create(string productName,string description);

        /// <summary>
        /// 删除产品种类
        /// </summary>
        /// <param name="id">产品ID</param>
        BaseDto Remove(long id);
    }
}
