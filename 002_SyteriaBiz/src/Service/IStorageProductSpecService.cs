using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    public interface IStorageProductSpecService
    {
        /// <summary>
        /// 获取规格型号 根据产品品种ID 产品规格名称
        /// </summary>
        /// <param name="productSampleId">产品品种ID</param>
        /// <param name="productSepcName">产品规格名称</param>
        RemoteCollection<StorageProductSpecDto> getAll(long productSampleId, string productSepcName = "");

        /// <summary>
        /// 新建规格型号
        /// </summary>
        /// <param name="productSampleId">品种ID</param>
        /// <param name="productSpecName">规格型号名称</param>
        /// <param name="description">备注</param>
        BaseDto Create(long productSampleId,string productSpecName,string description);

        /// <summary>
        /// 删除规格型号
        /// </summary>
        /// <param name="id">规格型号ID</param>
        BaseDto Remove(long id);
    }
}
