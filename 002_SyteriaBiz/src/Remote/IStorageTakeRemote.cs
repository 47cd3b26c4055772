using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 出库接口
    /// </summary>
    [HttpMapping("", "/api/StorageTake")]
    public interface IStorageTakeRemote
    {
        /// <summary>
        /// 出库统计所有
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称（搜索）</param>
        /// <param name="customPhone">客户电话（搜索）</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        /// <param name="signleVolumes">单体体积，以","隔开</param>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageTakeRootRM>> GetAll(
            [ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("signleVolumes")]string signleVolumes,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);

        /// <summary>
        /// 出库统计分页
        /// </summary>
        /// <param name="sTime">起始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称（搜索）</param>
        /// <param name="customPhone">客户电话（搜索）</param>
        /// <param name="storageIds">库位编号，以","隔开</param>
        /// <param name="productSampleIds">样品编号，以","隔开</param>
        /// <param name="productTypeIds">样型编号，以","隔开</param>
        /// <param name="productSpecIds">样高编号，以","隔开</param>
        /// <param name="singleVolumes">单体体积，以","隔开</param>
         [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageOrderTakeRM>>> GetAllByPage(
            [ParamMapping("sTime")]string sTime,
            [ParamMapping("eTime")]string eTime,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("storageIds")]string storageIds,
            [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds,
            [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("singleVolumes")]string singleVolumes,
            [ParamMapping("pageIndex")]int pageIndex,
            [ParamMapping("pageSize")]int pageSize);

        /// <summary>
        /// 获取库位出库订单
        /// </summary>
        /// <param name="storageTakeId">出库订单编号</param>
        [GetMapping(RouteName = "getStorageTake")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageOrderTakeRM>> GetStorageTake(
            [ParamMapping("storageTakeId")]long storageTakeId);

        /// <summary>
        /// 创建库位出库订单
        /// </summary>
        /// <param name="createStorageOrderTakeRm"></param>
        [PostMapping(RouteName = "createStorageTake",ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateStorageTake(
            CreateStorageOrderTakeRM createStorageOrderTakeRm);

        /// <summary>
        /// 修改库位出库订单
        /// </summary>
        /// <param name="createStorageOrderTakeRm"></param>
        [PostMapping(RouteName = "modifyStorageTake",ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyStorageTake(
            ModifyStorageOrderTakeRM createStorageOrderTakeRm);

        /// <summary>
        /// 删除库位出库订单
        /// </summary>
        /// <param name="id">编号</param>
        [GetMapping(RouteName = "removeStorageOrderTake")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorageOrderTake(
            [ParamMapping("id")]long id);

         /// <summary>
        /// 删除库位出库订单明细
        /// </summary>
        [GetMapping(RouteName = "removeStorageOrderTakeItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorageOrderTakeItem(
            [ParamMapping("id")]long id);

        /// <summary>
        /// 获取单体体积
        /// </summary>
        /// <param name="customId">客户编号</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">客户电话</param>
        /// <param name="productSampleId">样品编号</param>
        /// <param name="productTypeId">样品型编号</param>
        /// <param name="productSpecId">样品高编号</param>
        /// <param name="storageId">库位编号</param>
        /// <param name="productUnit">单体描述</param>
        [GetMapping(RouteName = "getSingleVolumes")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<double>>> GetSingleVolumes(
            [ParamMapping("customId")]long customId,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("productSampleId")]long productSampleId,
            [ParamMapping("productTypeId")]long productTypeId,
            [ParamMapping("productSpecId")]long productSpecId,
            [ParamMapping("storageId")]long storageId,
            [ParamMapping("productUnit")]string productUnit);

        /// <summary>
        /// 获取样品
        /// </summary>
        /// <param name="customId">客户编号</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">客户电话</param>
        /// <param name="productName">样品名称(搜索)</param>
        [GetMapping(RouteName = "getStorageProductSampleBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductSampleRM>>> GetStorageProductSampleBy(
            [ParamMapping("customId")]long customId,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("productName")]string productName);

        /// <summary>
        /// 获取客户，搜索
        /// </summary>
        /// <param name="customName">客户名称（搜索）</param>
        [GetMapping(RouteName = "getStorageCustomerBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageCustomerRM>>> getStorageCustomerBy(
            [ParamMapping("customName")]string customName);

        /// <summary>
        /// 获取库位，搜索
        /// </summary>
        /// <param name="customId">客户编号</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">客户电话</param>
        /// <param name="productSampleId">样品编号</param>
        /// <param name="productTypeId">样型编号</param>
        /// <param name="productSpecId">样高编号</param>
        /// <param name="productUnit">单体描述</param>
        /// <param name="singleVolume">单体体积</param>
        /// <param name="storageName">库位描述(搜索名称)</param>
        [GetMapping(RouteName = "getStorageCodeBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageRM>>> GetStorageCodeBy(
            [ParamMapping("customId")]long customId,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("productSampleId")]long productSampleId,
             [ParamMapping("productTypeId")]long productTypeId,
            [ParamMapping("productSpecId")]long productSpecId,
            [ParamMapping("productUnit")]string productUnit,
            [ParamMapping("singleVolume")]double singleVolume,
            [ParamMapping("storageName")]string storageName);

        /// <summary>
        /// 获取样高
        /// </summary>
        /// <param name="customId">客户编号</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">客户电话</param>
        /// <param name="productSampleId">样品编号</param>
        /// <param name="productTypeId">样型编号</param>
        /// <param name="storageId">库位编号</param>
        /// <param name="productUnit">单体描述</param>
        /// <param name="singleVolume">单体体积</param>
        [GetMapping(RouteName = "getStorageProductSpecBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageProductSpecRM>>> GetStorageProductSpecBy(
            [ParamMapping("customId")]long customId,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("productSampleId")]long productSampleId,
            [ParamMapping("productTypeId")]long productTypeId,
            [ParamMapping("storageId")]long storageId,
            [ParamMapping("productUnit")]string productUnit,
            [ParamMapping("singleVolume")]double singleVolume);

        /// <summary>
        /// 获取单体描述
        /// </summary>
        /// <param name="customId">客户编号</param>
        /// <param name="customName">客户名称</param>
        /// <param name="customPhone">客户电话</param>
        /// <param name="productSampleId">样品编号</param>
        /// <param name="productTypeId">样型编号</param>
        /// <param name="productSpecId">样高编号</param>
        /// <param name="storageId">库位编号</param>
        /// <param name="singleVolume">单体体积</param>
        [GetMapping(RouteName = "getStorageProductUnitBy")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ProductUnitRM>>> GetStorageProductUnitBy(
            [ParamMapping("customId")]long customId,
            [ParamMapping("customName")]string customName,
            [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("productSampleId")]long productSampleId,
             [ParamMapping("productTypeId")]long productTypeId,
            [ParamMapping("productSpecId")]long productSpecId,
            [ParamMapping("storageId")]long storageId,
            [ParamMapping("singleVolume")]double singleVolume);
    }
}
