using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class SpecificationGroupRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///分组名称
        /// <summary>
        public string GroupName { get; set; }

        /// <summary>
        ///分组标识
        /// <summary>
        public string GroupValue { get; set; }

        /// <summary>
        ///是否已被选择
        /// <summary>
        public bool? Choosed { get; set; }

        /// <summary>
        ///规格集合
        /// <summary>
        public List<SpecificationRM> SpecificationList { get; set; }
        
    }
}
