using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 库位接口
    /// </summary>
    [HttpMapping("", "/api/Storage")]
    public interface IStorageRemote
    {
        /// <summary>
        /// 获取库位基本信息（customName，customPhone）
        /// </summary>
        /// <param name="keyword">关键字（客户名称，客户电话）</param>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<StorageRM>>> getAll(
            [ParamMapping("keyword")]string keyword);

        /// <summary>
        /// 添加库位
        /// </summary>
        /// <param name="storageName">库位名称</param>
        /// <param name="location">库位位置</param>
        /// <param name="description">库位描述</param>
        [PostMapping(RouteName = "createStorage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateStorage(
            [ParamMapping("storageName")]string storageName,
            [ParamMapping("location")]string location,
            [ParamMapping("description")]string description);

        /// <summary>
        /// 修改库位
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="storageName">库位名称</param>
        /// <param name="location">库位位置</param>
        /// <param name="description">库位描述</param>
        [PostMapping(RouteName = "modifyStorage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyStorage(
            [ParamMapping("id")]long id,
            [ParamMapping("storageName")]string storageName,
            [ParamMapping("location")]string location,
            [ParamMapping("description")]string description);


        /// <summary>
        /// 删除库位
        /// </summary>
        /// <param name="id">编号</param>
        [GetMapping(RouteName = "removeStorage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveStorage(
            [ParamMapping("id")]long id);
    }
}
