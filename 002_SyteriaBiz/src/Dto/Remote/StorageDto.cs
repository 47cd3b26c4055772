
namespace Syteria.Biz.Dto.Remote
{
    public class StorageDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }

        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }
    }
}
