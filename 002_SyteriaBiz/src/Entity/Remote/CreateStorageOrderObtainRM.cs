using System;
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class CreateStorageOrderObtainRM
    {
        /// <summary>
        /// 库管员姓，必填，String  (30)
        /// </summary>
        public string StorageCustomName { get; set; }

        /// <summary>
        /// 库管员联系电话，String  (20)
        /// </summary>
        public string StorageCustomPhone { get; set; }

        /// <summary>
        /// 入库时间，必填，格式： yyyyMMdd
        /// </summary>
        public string ObtainTime { get; set; }

        /// <summary>
        /// 该入库单下所有单笔规格的种类ID，必填
        /// </summary>
        public long? ProductTypeId { get; set; }

        /// <summary>
        /// 该入库单下所有单笔规格的种类名称
        /// </summary>
        public string ProductTypeName { get; set; }

        /// <summary>
        /// 该入库单下所有单笔规格的样本ID
        /// </summary>
        public long? ProductSampleId { get; set; }

        /// <summary>
        /// 该入库单下所有单笔规格的样本名称
        /// </summary>
        public string ProductSampleName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// /// 入库项目(注：列表是指单笔入库的多个规格情况)
        /// </summary>
        public List<CreateStorageOrderObtainItemRM> StorageOrderObtainItemDtoList { get; set; }
    }
}
