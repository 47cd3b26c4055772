/*
 * Declares the client contract for the storage obtain HTTP API under /api/StorageObtain, with
 * route names, parameter names and an Accept-Encoding header set by attributes on each method.
 * Each reply is wrapped as a ResponseEntity of RemoteModel. Both queries share one filter set: a
 * time range, customer name and phone, id lists and single volumes, plus paging. Create and modify
 * pass a whole model with the application/json content type instead of named parameters. Removal
 * works by id, either on an order record or on a single item.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/StorageObtain")]
    public interface IStorageObtainRemote
    {
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageOrderObtainRM>>> GetAllByPage([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime, [ParamMapping("customName")]string customName, [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("storageIds")]string storageIds, [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds, [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("singleVolumes")]string singleVolumes, [ParamMapping("pageIndex")]int pageIndex, [ParamMapping("pageSize")]int pageSize);

        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageObtainRootRM>> GetAll([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime, [ParamMapping("customName")]string customName, [ParamMapping("customPhone")]string customPhone,
            [ParamMapping("storageIds")]string storageIds, [ParamMapping("productSampleIds")]string productSampleIds,
            [ParamMapping("productTypeIds")]string productTypeIds, [ParamMapping("productSpecIds")]string productSpecIds,
            [ParamMapping("singleVolumes")]string singleVolumes, [ParamMapping("pageIndex")]int pageIndex, [ParamMapping("pageSize")]int pageSize);

        [GetMapping(RouteName = "getStorageObtain")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<StorageOrderObtainRM>> GetStorageObtain([ParamMapping("storageObtainId")] long storageObtainId);

        [PostMapping(RouteName = "createStorageObtain", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateStorageObtain(CreateStorageOrderObtainRM createStorageOrderObtainRm);

        [PostMapping(RouteName = "modifyStorageObtain", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyStorageObtain(ModifyStorageOrderObtainRM createStorageOrderObtainRm);

        [GetMapping(RouteName = "removeStorageOrderObtain")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorageOrderObtain([ParamMapping("id")] long id);

        [GetMapping(RouteName = "removeStorageOrderObtainItem")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorageOrderObtainItem([ParamMapping("id")] long id);

        [GetMapping(RouteName = "getSingleVolumes")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<double>>> GetSingleVolumes([ParamMapping("singleVolume")] double singleVolume, [ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime);
    }
}
