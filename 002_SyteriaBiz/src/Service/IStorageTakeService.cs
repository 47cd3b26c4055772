using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 出库 接口
    /// </summary>
    public interface IStorageTakeService
    {
        /// <summary>
        /// 获取出库分组列表
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">手机号</param>
        /// <param name="storageIds">仓储编号</param>
        /// <param name="productSampleIds">产品种类</param>
        /// <param name="productTypeIds">产品品种</param>
        /// <param name="productSpecIds">规格型号</param>
        /// <param name="signleVolumes">单袋量</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页数量</param>
        StorageTakeRootDto GetAll(string sTime, string eTime, string customName, string customPhone, string storageIds,
            string productSampleIds, string productTypeIds, string productSpecIds, string signleVolumes, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取出库分组列表
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">手机号</param>
        /// <param name="storageIds">仓储编号</param>
        /// <param name="productSampleIds">产品种类</param>
        /// <param name="productTypeIds">产品品种</param>
        /// <param name="productSpecIds">规格型号</param>
        /// <param name="singleVolumes">单带量</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页数量</param>
        RemoteCollection<StorageOrderTakeDto> GetAllByPage(string sTime, string eTime, string customName,
            string customPhone, string storageIds,string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex,
            int pageSize = 30);





        /// <summary>
        /// 获取出库订单详情
        /// </summary>
        /// <param name="storageTakeId">出库Id</param>
        StorageOrderTakeDto GetStorageTake(long storageTakeId);

        /// <summary>
        /// 创建出库订单
        /// </summary>
        BaseDto CreateStorageTake(CreateStorageOrderTakeDto createStorageOrderTakeDto);

        /// <summary>
        /// 编辑出库管理
        /// </summary>
        BaseDto ModifyStorageTake(ModifyStorageOrderTakeDto modifyStorageOrderTakeDto);

        /// <summary>
        /// 删除出库订单
        /// </summary>
        /// <param name="id">出库订单编码</param>
        BaseDto RemoveStorageOrderTake(long id);

        /// <summary>
        /// 根据出库订单详情ID 删除 出库订单详情
        /// </summary>
        /// <param name="id">出库订单详情ID</param>
        BaseDto RemoveStorageOrderTakeItem(long id);

        /// <summary>
        /// 根据 客户id产品信息 获取单袋量
        /// </summary>
        RemoteCollection<double> GetSingleVolumes(long customId, string customName, string customPhone, long productSampleId,
            long productTypeId, long productSpecId, long storageId, string productUnit);

        /// <summary>
        /// 获取产品种类列表
        /// </summary>
        RemoteCollection<StorageProductSampleDto> GetStorageProductSampleBy(long customId, string customName, string customPhone, string productName);

        /// <summary>
        /// 获取客户列表
        /// </summary>
        RemoteCollection<StorageCustomerDto> GetStorageCustomerBy(string customName);

        /// <summary>
        /// 获取仓储号列表
        /// </summary>
        RemoteCollection<StorageDto> GetStorageCodeBy(long customId, string customName, string customPhone, long productSampleId,
            long productTypeId, long productSpecId, string productUnit, double singleVolume, string storageName);

        /// <summary>
        /// 获取规格型号列表
        /// </summary>
        RemoteCollection<StorageProductSpecDto> GetStorageProductSpecBy(long customId, string customName, string customPhone,
            long productSampleId, long productTypeId, long storageId, string productUnit, double singleVolume);

        /// <summary>
        /// 获取单位列表
        /// </summary>
        RemoteCollection<ProductUnitDto> getStorageProductUnitBy(long customId, string customName, string customPhone, long productSampleId, long productTypeId, long productSpecId,
            long storageId, double singleVolume);

    }
}
