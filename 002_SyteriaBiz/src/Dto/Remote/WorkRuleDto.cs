
namespace Syteria.Biz.Dto.Remote
{
    public class WorkRuleDto : BaseDto
    {
        public long? Id { get; set; }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 规则编码
        /// </summary>
        public string RuleCode { get; set; }

        /// <summary>
        /// 规则值
        /// </summary>
        public string RuleValue { get; set; }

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
