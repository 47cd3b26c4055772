using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class StorageProductSampleRM
    {
        /// <summary>
        ///ID
        /// <summary>
        public long? Id { get; set; }

        /// <summary>
        ///名称
        /// <summary>
        public string Name { get; set; }

        /// <summary>
        ///描述
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///标识
        /// <summary>
        public string Tag { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }

        /// <summary>
        ///最后更新时间
        /// <summary>
        public string LastUpdateTime { get; set; }
        
        /// <summary>
        ///产品规格
        /// <summary>
        public List<StorageProductSpecRM> StorageProductSpecList { get; set; }

        /// <summary>
        ///产品品类
        /// <summary>
        public List<StorageProductTypeRM> StorageProductTypeList { get; set; }
        
    }
}
