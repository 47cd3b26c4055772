using Syteria.Biz.Dto.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 设置服务
    /// </summary>
    public interface ISettingsServicie
    {
        /// <summary>
        /// 获取计量单位及换算比例
        /// </summary>
        /// <returns></returns>
        RemoteCollection<ProductUnitDto> GetProductUnit();

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        PurchaserCompanyInfoDto GetPurchaserCompanyInfo();

        /// <summary>
        /// 保存企业信息
        /// </summary>
        /// <param name="companyName">企业名称</param>
        /// <param name="companyPhone">企业手机号</param>
        /// <param name="provinceCode">省行政编码</param>
        /// <param name="cityCode">市行政编码</param>
        /// <param name="districtCode">区县行政编码</param>
        /// <param name="companyDetailAddress">企业详细地址</param>
        /// <param name="companyContact">企业联系人</param>
        /// <returns></returns>
        BaseDto SavePurchaserCompanyInfo(string companyName, string companyPhone, string provinceCode, string cityCode,
            string districtCode,string companyDetailAddress,string companyContact);

        /// <summary>
        /// 保存账款管理规格
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns></returns>
        BaseDto saveAccountType(string accountType);

        /// <summary>
        /// 获取毛蒜规格计价方式组信息
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SpecificationGroupDto> GetSpecGroup();

        /// <summary>
        /// 选择毛蒜规格的计价方式
        /// </summary>
        /// <param name="groupValue">计价方式值</param>
        /// <returns></returns>
        BaseDto changeChoosedSpecGroup(string groupValue);

        /// <summary>
        /// 获取规格价格模板列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SpecPriceTemplateDto> GetSpecPriceTemplate();

        /// <summary>
        /// 保存模板与规格价格的关系
        /// </summary>
        /// <param name="templateId">规格模板Id</param>
        /// <param name="priceTemplateRelation">价格模板关系字符串</param>
        /// <returns></returns>
        BaseDto SaveSpecPriceTemplateRelation(long templateId, string priceTemplateRelation);

        /// <summary>
        /// 获取计量单位下的规格
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SpecificationVolumeDto> GetUnitSpecificationVolume();

        /// <summary>
        /// 保存计量单位下的规格关系
        /// </summary>
        /// <param name="specificationVolumeDtoList"></param>
        /// <returns></returns>
        BaseDto SaveUnitSpecificationVolume(List<SpecificationVolumeDto> specificationVolumeDtoList);

        /// <summary>
        /// 保存当前打印页数设置
        /// </summary>
        /// <param name="pageCount">打印页数</param>
        /// <returns></returns>
        BaseDto SavePrintPageCount(long pageCount);

        /// <summary>
        /// 保存锁屏自动锁时间
        /// </summary>
        /// <param name="lockTime">锁屏时间</param>
        /// <returns></returns>
        BaseDto SaveLockScreenTime(long lockTime);

        /// <summary>
        /// 保存当前打印机设置
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns></returns>
        BaseDto SavePrinterName(string printerName);

        /// <summary>
        /// 保存当前打印机类型
        /// </summary>
        /// <param name="printerType">打印机类型</param>
        /// <returns></returns>
        BaseDto SavePrinterType(int printerType);
    }
}
