/*
 * Declares the buyer management calls as an attribute-driven HTTP client under /api/Buyer, each
 * argument sent under its ParamMapping name and each result wrapped as a ResponseEntity of
 * RemoteModel. There are two list reads: GetAll filters by a string time range, a name and a
 * business-count range from sBizCount to eBizCount and returns full BuyerRM records. GetBuyerAll
 * takes no filters and returns the lighter BuyerSimpleRM. GetBuyer reads one record by its Int64
 * id, the same key that ModifyBuyer and RemoveBuyer take. CreateBuyer and ModifyBuyer share
 * buyerName, phone and description, and all three writes return an untyped Object payload.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// Base path for the routes below; GetAll here, in IFarmerRemote and in IHandleLogRemote all
    /// use the route name getAll, so this path is what tells the endpoints apart.
    /// </summary>
    [HttpMapping("", "/api/Buyer")]
    public interface IBuyerRemote
    {

        /// <summary>
        /// 获取所有客商信息
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="sName"></param>
        /// <param name="sBizCount"></param>
        /// <param name="eBizCount"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BuyerRM>>> GetAll([ParamMapping("sTime")] String sTime, [ParamMapping("eTime")] String eTime, [ParamMapping("sName")] String sName, [ParamMapping("sBizCount")] Int64 sBizCount, [ParamMapping("eBizCount")] Int64 eBizCount);

        /// <summary>
        /// 获取所有客商简单信息
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getBuyerAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BuyerSimpleRM>>> GetBuyerAll();

        /// <summary>
        /// 单个客商信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [GetMapping(RouteName = "getBuyer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<BuyerRM>> GetBuyer([ParamMapping("id")] Int64 id);


        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="buyerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "createBuyer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> CreateBuyer([ParamMapping("buyerName")] String buyerName, [ParamMapping("phone")] String phone, [ParamMapping("description")] String description);


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="id"></param>
        /// <param name="buyerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "modifyBuyer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> ModifyBuyer([ParamMapping("id")] Int64 id, [ParamMapping("buyerName")] String buyerName, [ParamMapping("phone")] String phone, [ParamMapping("description")] String description);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "removeBuyer")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> RemoveBuyer([ParamMapping("id")] Int64 id);

    }
}
