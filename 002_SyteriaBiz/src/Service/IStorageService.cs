using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 仓储管理
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// 获取全部仓储管理
        /// </summary>
        /// <param name="keyword">仓储编码/名称</param>
        RemoteCollection<StorageDto> GetAll(string keyword);

        /// <summary>
        /// 创建仓储
        /// </summary>
        /// <param name="storageName">仓储名称</param>
        /// <param name="location">地址</param>
        /// <param name="description">备注</param>
        BaseDto createStorage(string storageName,string location,string description);

        /// <summary>
        /// 编辑仓储
        /// </summary>
        /// <param name="storageId">仓储编码</param>
        /// <param name="storageName">仓储名称</param>
        /// <param name="location">地址</param>
        /// <param name="description">备注</param>
        BaseDto modifyStorage(long storageId,string storageName, string location, string description);

        /// <summary>
        /// 删除仓储
        /// </summary>
        /// <param name="storageId">仓储编码</param>
        BaseDto removeStorage(long storageId);
    }
}
