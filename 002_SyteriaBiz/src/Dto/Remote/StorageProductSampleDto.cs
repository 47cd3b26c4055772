using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class StorageProductSampleDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 期货样本名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 标签Json
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 产品规格列表
        /// </summary>
        public List<StorageProductSpecDto> StorageProductSpecList { get; set; }

        /// <summary>
        /// 期货种类列表
        /// </summary>
        public List<StorageProductTypeDto> StorageProductTypeList { get; set; }
    }

    public class StorageProductSpecDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 标签Json
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 删除标识符
        /// </summary>
        public bool Deleted { get; set; }
    }

    public class StorageProductTypeDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 种类名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 标签Json
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 删除标识符
        /// </summary>
        public bool Deleted { get; set; }
    }
}
