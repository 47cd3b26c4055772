using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class SpecPriceTemplateRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///模板名称
        /// <summary>
        public string TemplateName { get; set; }

        /// <summary>
        ///模板类型（1-采购模板，2-销售模板）
        /// <summary>
        public int? TemplateType { get; set; }

        /// <summary>
        ///是否启用该模板（0-不启用，1-启用）
        /// <summary>
        public bool? Enabled { get; set; }

        /// <summary>
        ///是否已被选择
        /// <summary>
        public bool? Choosed { get; set; }
        
        /// <summary>
        ///模板-规格价格集合
        /// <summary>
        public List<SpecPriceTemplateRelationRM> SpecPriceTemplateRelationList { get; set; }
        
    }
}
