/*
 * A specification group with a name, a value, a chosen flag and its member specifications. Each
 * SpecificationDto holds only an id and a name.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class SpecificationGroupDto : BaseDto
    {
        /// <summary>
        ///唯一标识Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        ///规格类型名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        ///规格类型值
        /// </summary>
        public string GroupValue { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Choosed { get; set; }

        /// <summary>
        /// The constructor leaves this null, so check it or create it before adding specifications.
        /// </summary>
        public List<SpecificationDto> SpecificationList { get; set; }
        public SpecificationGroupDto()
        {
        }
    }

    public class SpecificationDto : BaseDto
    {
        public long SpecificationId { get; set; }
        public string SpecificationName { get; set; }
    }
}
