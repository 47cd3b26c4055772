
namespace Syteria.Biz.Dto.Remote
{
    public class WorkShiftDto : BaseDto
    {
        public long Id { get; set; }

        /// <summary>
        /// 班次编号
        /// </summary>
        public string ShitfCode { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        public string ShiftName { get; set; }

        /// <summary>
        /// 上班开始时间
        /// </summary>
        public string WorkStartTime { get; set; }

        /// <summary>
        /// 上班结束时间
        /// </summary>
        public string WorkEndTime { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
