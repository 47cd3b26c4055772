/*
 * Holds one work-rule settings record: an optional Id, a rule name, code and value, and two times
 * kept as plain strings.
 */
using Syteria.Skin.Presentation;
using System;

namespace Syteria.ViewModel
{
    /// <summary>
    /// Its auto-properties never call OnPropertyChanged, so changing a value after binding sends no
    /// change notice.
    /// </summary>
    public class WorkRuleVM : NotifyPropertyChanged
    {
        public Int64? Id
        {
            get;
            set;
        }

        public String RuleName
        {
            get;
            set;
        }

        public String RuleCode
        {
            get;
            set;
        }

        public String RuleValue
        {
            get;
            set;
        }

        //上次同步时间
        public String LastUpdateTime
        {
            get;
            set;
        }

        public String AddTime
        {
            get;
            set;
        }
    }
}
