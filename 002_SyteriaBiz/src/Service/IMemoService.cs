using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IMemoService
    {
        /// <summary>
        /// 获取备忘录列表
        /// </summary>
        /// <param name="alertTime">搜索条件</param>
        /// <param name="sortType">查询顺序：1全部、2置顶、3最近、4已过期</param>
        /// <returns></returns>
        RemoteCollection<MemoDto> GetAll(string alertTime,int sortType);

        /// <summary>
        /// 获取备忘录提醒列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<MemoDto> GetAlertMemoBy();

        /// <summary>
        /// 获取天气预报
        /// </summary>
        /// <returns></returns>
        WeatherInfoDto GetWeather();

        /// <summary>
        /// 获取备忘录
        /// </summary>
        /// <param name="id">备忘录Id</param>
        /// <returns></returns>
        MemoDto GetMemo(long id);

        /// <summary>
        /// 创建备忘录
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="aheadTime">提前时间</param>
        /// <param name="frequency">重复频率</param>
        /// <param name="alertDate">日期</param>
        /// <param name="alertTime">时间</param>
        /// <param name="isAlert">是否通知</param>
        /// <returns></returns>
        BaseDto CreateMemo(string content, double aheadTime, int frequency, string alertDate, string alertTime, bool isAlert);

        /// <summary>
        /// 修改备忘录
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="content">内容</param>
        /// <param name="aheadTime">提前时间</param>
        /// <param name="frequency">重复频率</param>
        /// <param name="alertDate">日期</param>
        /// <param name="alertTime">时间</param>
        /// <param name="isAlert">是否通知</param>
        /// <returns></returns>
        BaseDto ModifyMemo(long id, string content, double aheadTime, int frequency, string alertDate, string alertTime, bool isAlert);

        /// <summary>
        /// 删除备忘录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>      
        BaseDto RemoveMemo(long id);

        /// <summary>
        /// 点击置顶
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>      
        BaseDto IncreaseMemo(long id);
    }
}
