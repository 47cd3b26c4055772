/*
 * Declares the broadcast operations the client calls: two filtered listings, one for shared and
 * one for the user's own broadcasts, that take search text, a variety id and a start and end time;
 * an unfiltered loop listing; lookup of one broadcast by id; and create and modify calls that
 * return a BaseDto. Modify takes the same fields as create, with the broadcast id added first.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// Unlike the Remote interfaces, this interface carries no HttpMapping route. Only the create
    /// and modify parameters carry ParamMapping names, each matching its parameter name. Of those,
    /// imgSrcFile alone is flagged IsFile = true.
    /// </summary>
    public interface IBroadcastService
    {
        /// <summary>
        /// 获取广播列表
        /// </summary>
        /// <param name="content"></param>
        /// <param name="farmTypeId">品种编号</param>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <returns></returns>
        RemoteCollection<BroadcastDto> GetCommonBroadcast(string content,long farmTypeId, string sTime, string eTime);

        /// <summary>
        /// 获取自定义广播列表
        /// </summary>
        /// <param name="content">搜索内容</param>
        /// <param name="farmTypeId">品种编号</param>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <returns></returns>
        RemoteCollection<BroadcastDto> GetSelfBroadcast(string content, long farmTypeId, string sTime, string eTime);

        /// <summary>
        /// 获取自动轮播的广播列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<BroadcastDto> GetLoopBroadcast();

        /// <summary>
        /// 创建广播
        /// </summary>
        /// <returns></returns>
        BaseDto CreateBroadcast(
            [ParamMapping("imgSrcFile", IsFile = true)]string imgSrcFile,
            [ParamMapping("phone")]string phone,
            [ParamMapping("title")]string title,
            [ParamMapping("content")]string content,
            [ParamMapping("farmTypeId")]long farmTypeId,
            [ParamMapping("volume")]double volume,
            [ParamMapping("location")]string location);

        /// <summary>
        /// 修改广播
        /// </summary>
        /// <returns></returns>
        BaseDto ModifyBroadcast([ParamMapping("id")]long id,
            [ParamMapping("imgSrcFile", IsFile = true)]string imgSrcFile,
            [ParamMapping("phone")]string phone,
            [ParamMapping("title")]string title,
            [ParamMapping("content")]string content,
            [ParamMapping("farmTypeId")]long farmTypeId,
            [ParamMapping("volume")]double volume,
            [ParamMapping("location")]string location);

        /// <summary>
        /// 获取广播内容
        /// </summary>
        /// <returns></returns>
        BroadcastDto GetBroadcast(long id);
    }
}
