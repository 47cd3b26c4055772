namespace Syteria.Biz.Entity.Remote
{
    public class CreateStorageOrderObtainItemRM
    {
        /// <summary>
        /// 规格ID，必填
        /// </summary>
        public long? ProductSpecId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string ProductSpecName { get; set; }

        /// <summary>
        /// 产品单位，必填为斤/kg
        /// </summary>
        public string ProductUnit { get; set; }

        /// <summary>
        /// 单笔入库数量，必填
        /// </summary>
        public double? ObtainSingleVolume { get; set; }

        /// <summary>
        /// 件数，必填
        /// </summary>
        public long? ObtainAmount { get; set; }

        /// <summary>
        /// 库房ID，必填
        /// </summary>
        public long? StorageId { get; set; }

        /// <summary>
        /// 库房名称
        /// </summary>
        public string StorageName { get; set; }
    }
}
