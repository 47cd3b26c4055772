using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CommonDataRM
    {
        /// <summary>
        /// 采购商公司信息
        /// </summary>
        public PurchaserCompanyInfoRM PurchaserCompanyInfo;
        /// <summary>
        /// 产地列表
        /// </summary>
        public List<FarmTypeRM> FarmTypeList;
        /// <summary>
        /// 蒜薹规格列表
        /// </summary>
        public List<SpecificationRM> NetGarlicSpecList;
        /// <summary>
        /// 青蒜规格列表
        /// </summary>
        public List<SpecificationRM> RawGarlicSpecList;
    }
}
