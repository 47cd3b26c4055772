/*
 * Declares the calls for listing, reading, creating and modifying broadcasts as an
 * attribute-driven HTTP client under /api/Broadcast. Every method sends its arguments under their
 * ParamMapping names and returns a ResponseEntity around a RemoteModel: lists of BroadcastRM for
 * the list reads, one BroadcastRM for GetBroadcast, and an untyped Object for the writes.
 * GetBroadcast is declared with PostMapping even though it only reads one record by id.
 * CreateBroadcast and ModifyBroadcast take the same fields, and ModifyBroadcast adds the id of the
 * broadcast to change, so a new field belongs in both signatures.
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
    /// Base path for every route declared below; the empty first value matches the other two-value
    /// mappings in this namespace.
    /// </summary>
    [HttpMapping("", "/api/Broadcast")]
    public interface IBroadcastRemote
    {

        /// <summary>
        /// Filters by content text, farm type id and a time range from sTime to eTime; the times
        /// are plain strings, so the caller chooses their text format and no date conversion
        /// happens in this contract.
        /// </summary>
        [GetMapping(RouteName = "getCommonBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BroadcastRM>>> GetCommonBroadcast([ParamMapping("content")] String content, [ParamMapping("farmTypeId")] Int64 farmTypeId, [ParamMapping("sTime")] String sTime, [ParamMapping("eTime")] String eTime);

        /// <summary>
        /// Takes exactly the same four filters as GetCommonBroadcast and differs only in route
        /// name, so the two share one parameter list.
        /// </summary>
        [GetMapping(RouteName = "getSelfBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BroadcastRM>>> GetSelfBroadcast([ParamMapping("content")] String content, [ParamMapping("farmTypeId")] Int64 farmTypeId, [ParamMapping("sTime")] String sTime, [ParamMapping("eTime")] String eTime);

        /// <summary>
        /// 循环行情推送
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getLoopBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<BroadcastRM>>> GetLoopBroadcast();

        /// <summary>
        /// 添加行情推送
        /// </summary>
        /// <param name="imgSrcFile"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="volume"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "createBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> CreateBroadcast([ParamMapping("imgSrcFile", true)] String imgSrcFile, [ParamMapping("phone")] String phone, [ParamMapping("title")] String title, [ParamMapping("content")] String content, [ParamMapping("farmTypeId")] Int64 farmTypeId, [ParamMapping("volume")] Double volume, [ParamMapping("location")] String location);

        /// <summary>
        /// 修改行情
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imgSrcFile"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="volume"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "modifyBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> ModifyBroadcast([ParamMapping("id")] Int64 id, [ParamMapping("imgSrcFile", true)] String imgSrcFile, [ParamMapping("phone")] String phone, [ParamMapping("title")] String title, [ParamMapping("content")] String content, [ParamMapping("farmTypeId")] Int64 farmTypeId, [ParamMapping("volume")] Double volume, [ParamMapping("location")] String location);

        /// <summary>
        /// 行情详细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "getBroadcast")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<BroadcastRM>> GetBroadcast([ParamMapping("id")] Int64 id);
    }
}
