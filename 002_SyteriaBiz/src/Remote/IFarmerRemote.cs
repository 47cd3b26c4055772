using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Farmer")]
    public interface IFarmerRemote
    {
        /// <summary>
        /// 获取所有农户简单信息
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="sName"></param>
        /// <param name="sBizCount"></param>
        /// <param name="eBizCount"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<FarmerRM>>> GetAll([ParamMapping("sTime")] String sTime, [ParamMapping("eTime")] String eTime, [ParamMapping("sName")] String sName, [ParamMapping("sBizCount")] Int64 sBizCount, [ParamMapping("eBizCount")] Int64 eBizCount);

        /// <summary>
        /// 获取所有农户简单信息
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="sName"></param>
        /// <param name="sBizCount"></param>
        /// <param name="eBizCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getAllByPage")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<ListPageRM<FarmerRM>>> GetAllByPage([ParamMapping("sTime")] String sTime, [ParamMapping("eTime")] String eTime, [ParamMapping("sName")] String sName, [ParamMapping("sBizCount")] Int64 sBizCount, [ParamMapping("eBizCount")] Int64 eBizCount, [ParamMapping("pageIndex")] Int32 pageIndex, [ParamMapping("pageSize")] Int32 pageSize);

        /// <summary>
        ///农户详细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getFarmer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<FarmerRM>> GetFarmer([ParamMapping("id")] Int64 id);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="farmerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "createFarmer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> CreateFarmer([ParamMapping("farmerName")] String farmerName, [ParamMapping("phone")] String phone, [ParamMapping("description")] String description);


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="id"></param>
        /// <param name="farmerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "modifyFarmer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> ModifyFarmer([ParamMapping("id")] Int64 id, [ParamMapping("farmerName")] String farmerName, [ParamMapping("phone")] String phone, [ParamMapping("description")] String description);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "removeFarmer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> RemoveFarmer([ParamMapping("id")] Int64 id);

    }
}
