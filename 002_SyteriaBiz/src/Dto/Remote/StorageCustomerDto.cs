
namespace Syteria.Biz.Dto.Remote
{
    public class StorageCustomerDto : BaseDto
    {
        ///<summary>
        ///唯一标识Id
        ///</summary>
        public long Id { get; set; }

        /// <summary>
        /// 客商名称
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// 客商电话
        /// </summary>
        public string CustomPhone { get; set; }

        /// <summary>
        /// 客商地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 客商备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 收购次数
        /// </summary>
        public long ObtainCount { get; set; }

        /// <summary>
        /// 收购体积
        /// </summary>
        public double ObtainVolume { get; set; }

        /// <summary>
        /// 收购吨数
        /// </summary>
        public double ObtainTunnage { get; set; }

        /// <summary>
        /// 最后收购时间
        /// </summary>
        public string ObtainLastTime { get; set; }
    }
}
