using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IStorageObtainService
    {
        /// <summary>
        /// 入库查询
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">手机号</param>
        /// <param name="storageIds">仓储编号id list</param>
        /// <param name="productSampleIds">产品种类id list</param>
        /// <param name="productTypeIds">产品品种id list</param>
        /// <param name="productSpecIds">规格型号id list</param>
        /// <param name="singleVolumes">单袋量</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页数量</param>
        RemoteCollection<StorageOrderObtainDto> GetAllByPage(string sTime, string eTime, string customName, string customPhone, string storageIds,
            string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 获取入库分组统计
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">手机号</param>
        /// <param name="storageIds">仓储编号id list</param>
        /// <param name="productSampleIds">产品种类id list</param>
        /// <param name="productTypeIds">产品品种id list</param>
        /// <param name="productSpecIds">规格型号id list</param>
        /// <param name="singleVolumes">单袋量</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="pageSize">每页数量</param>
        StorageObtainRootDto GetAll(string sTime, string eTime, string customName, string customPhone, string storageIds,
            string productSampleIds, string productTypeIds, string productSpecIds, string singleVolumes, int pageIndex, int pageSize = 30);

        /// <summary>
        /// 更具入库订单ID获取订单详情
        /// </summary>
        /// <param name="storageObtainId">入库ID</param>
        StorageOrderObtainDto GetStorageObtain(long storageObtainId);

        /// <summary>
        /// 创建入库单
        /// </summary>
        BaseDto CreateStorageObtain(CreateStorageOrderObtainDto createStorageOrderObtainDto);

        /// <summary>
        /// 修改入库单
        /// </summary>
        BaseDto ModifyStorageObtain(ModifyStorageOrderObtainDto modifyStorageOrderObtainDto);

        /// <summary>
        /// 根据 入库订单ID 删除 入库订单
        /// </summary>
        /// <param name="id">入库订单ID</param>
        BaseDto RemoveStorageOrderObtain(long id);

        /// <summary>
        /// 根据 入库订单详情ID 删除 入库订单详情
        /// </summary>
        /// <param name="id">入库订单详情ID</param>
        BaseDto RemoveStorageOrderObtainItem(long id);


        /// <summary>
        /// 单袋量去重
        /// </summary>
        RemoteCollection<double> getSingleVolumes(double singleVolume, string sTime, string eTime);
    }
}
