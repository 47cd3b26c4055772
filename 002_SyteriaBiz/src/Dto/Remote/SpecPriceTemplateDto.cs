using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class SpecPriceTemplateRelationDto : BaseDto
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 规格价格标识
        /// </summary>
        public long SpecificationPriceTemplateId { get; set; }
        public long SpecificationId { get; set; }
        /// <summary>
        /// 规格的名称,不是直接关联，而是存里面
        /// </summary>
        public string SpecificationName { get; set; }
        //突破价格参考
        public double Price { get; set; }
    }

    public class SpecPriceTemplateDto : BaseDto
    {
        /// <summary>
        ///唯一标识Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        ///模板名称
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        ///模板类型
        /// </summary>
        public int TemplateType { get; set; }

        /// <summary>
        ///是否启用
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Choosed { get; set; }

        public List<SpecPriceTemplateRelationDto> SpecPriceTemplateRelationList { get; set; }
    }
}
