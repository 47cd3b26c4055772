/*
 * Plain data record for one rule, holding a nullable id, a name, a code and a value, with its add
 * and update times kept as strings rather than parsed dates.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class WorkRuleRM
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

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
    }
}
