/*
 * Wraps the settings endpoints of a remote service: units, purchaser company details, account
 * type, specification groups, price templates, per-spec volumes, print page count and lock-screen
 * time. It also holds two printer settings that are kept only locally. Most remote methods follow
 * one pattern. They call ISettingsRemote and map a null response, a 408 or 417 status, or a null
 * body to code 1500 with a fixed network message. A reply whose Code is not CODE_1000 has its Code
 * and Mistake passed through; otherwise the data is mapped. Some saves then write or clear an
 * IDataDictionaryService entry, and they do so only after the remote side returned CODE_1000.
 */
using System;
using System.Collections.Generic;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto;
using Syteria.Biz.Entity;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Registers this class as the implementation handed out for the ISettingsServicie interface.
    /// </summary>
    [ServiceAttribute(typeof(ISettingsServicie))]
    public class SettingsService : ISettingsServicie
    {
        /// <summary>
        /// Injected remote client used by every method except SavePrinterName and SavePrinterType.
        /// </summary>
        private ISettingsRemote settingsRemote;
        /// <summary>
        /// Local key/value store. The remote-backed saves write or clear an entry only on success;
        /// the two printer settings are written here directly.
        /// </summary>
        private IDataDictionaryService dataDictionaryService;

        public SettingsService(ISettingsRemote settingsRemote,IDataDictionaryService dataDictionaryService)
        {
            this.settingsRemote = settingsRemote;
            this.dataDictionaryService = dataDictionaryService;
        }

        //规格单位管理查询
        public RemoteCollection<ProductUnitDto> GetProductUnit()
        {
            // The collection is both result carrier and list. On failure it holds only Code and
            // Mistake; on success it holds the mapped items.
            RemoteCollection<ProductUnitDto> remoteCollection = new RemoteCollection<ProductUnitDto>();
            ResponseEntity<RemoteModel<List<ProductUnitRM>>> entityInfo=settingsRemote.GetProductUnit();
            // Transport-failure rule shared by all remote methods here: null response, 408, 417 or
            // null body gives code 1500.
            if (entityInfo==null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<ProductUnitRM>> remoteModel = entityInfo.Body;
            remoteCollection.Code = remoteModel.Code;
            // Any code other than CODE_1000 returns an empty collection that carries the remote
            // Code and Mistake.
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                remoteCollection.Mistake = remoteModel.Mistake;
                return remoteCollection;
            }
            List < ProductUnitRM> productUnitRMList = remoteModel.Data;
            // Only Unit is carried over per item. A null or empty Data list yields an empty
            // collection whose Code is CODE_1000.
            if(productUnitRMList!=null && productUnitRMList.Count > 0)
            {
                foreach (ProductUnitRM rm in productUnitRMList)
                {
                    remoteCollection.Add(new ProductUnitDto { Unit = rm.Unit });
                }
            }
            return remoteCollection;
        }

        //采购方公司信息查询
        public PurchaserCompanyInfoDto GetPurchaserCompanyInfo()
        {
            PurchaserCompanyInfoDto purchaserCompanyInfoDto = new PurchaserCompanyInfoDto();
            // Unlike the list queries, this method has no early return for a remote error code.
            ResponseEntity<RemoteModel<PurchaserCompanyInfoRM>> entityInfo=settingsRemote.GetPurchaserCompanyInfo();
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                purchaserCompanyInfoDto.Code = 1500;
                purchaserCompanyInfoDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return purchaserCompanyInfoDto;
            }
            RemoteModel<PurchaserCompanyInfoRM> remoteModel = entityInfo.Body;
            PurchaserCompanyInfoRM purchaserCompanyInfoRM = remoteModel.Data;
            // Code is set to CODE_1000 whenever a body arrived, without reading the body's own
            // Code, and Mistake stays unset. A null Data leaves every company field unset.
            purchaserCompanyInfoDto.Code = CodeId.CODE_1000;
            if (purchaserCompanyInfoRM != null)
            {
                purchaserCompanyInfoDto.CompanyName = purchaserCompanyInfoRM.CompanyName;
                purchaserCompanyInfoDto.CompanyContact = purchaserCompanyInfoRM.CompanyContact;
                purchaserCompanyInfoDto.CompanyPhone = purchaserCompanyInfoRM.CompanyPhone;
                purchaserCompanyInfoDto.CompanyDetailAddress = purchaserCompanyInfoRM.CompanyDetailAddress;
                purchaserCompanyInfoDto.CompanyPhoto = purchaserCompanyInfoRM.CompanyPhoto;
                if(!string.IsNullOrWhiteSpace(purchaserCompanyInfoRM.CompanyAddress))
                {
                    // CompanyAddress uses the slash-joined form that SavePurchaserCompanyInfo
                    // writes. For example, "A/B/C" gives ProvinceCode A, CityCode B and
                    // DistrictCode C. "A/B" leaves DistrictCode unset. With "A/B/C/D", each
                    // segment from index 2 on overwrites DistrictCode, so it ends up as D.
                    string[] comAddressArr = purchaserCompanyInfoRM.CompanyAddress.Split('/');
                    if(comAddressArr!=null && comAddressArr.Length > 0)
                    {
                        for(int i = 0; i < comAddressArr.Length; i++)
                        {
                            if (i == 0)
                                purchaserCompanyInfoDto.ProvinceCode = comAddressArr[i];
                            else if (i == 1)
                                purchaserCompanyInfoDto.CityCode = comAddressArr[i];
                            else
                                purchaserCompanyInfoDto.DistrictCode = comAddressArr[i];
                        }
                    }
                }
            }
            return purchaserCompanyInfoDto;
        }

        //保存采购方公司信息
        public BaseDto SavePurchaserCompanyInfo(string companyName, string companyPhone, string provinceCode, string cityCode, string districtCode, string companyDetailAddress, string companyContact)
        {
            BaseDto baseDto = new BaseDto();
            // Null codes concatenate as empty strings. A missing city therefore yields "A//C",
            // which GetPurchaserCompanyInfo reads back as an empty CityCode. Province, city and
            // district are sent as this one joined field.
            string companyAddress = provinceCode + "/" + cityCode + "/" + districtCode;
            ResponseEntity<RemoteModel<object>> entityInfo=settingsRemote.SavePurchaserCompanyInfo(companyName,companyPhone,companyAddress,companyDetailAddress,companyContact);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            // On a remote error, the remote Code and Mistake are returned and the local cache
            // entry below is left untouched.
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            baseDto.Mistake = remoteModel.Mistake;
            // Runs only after a CODE_1000 reply, so a failed save never changes the cached company
            // entry. The key is written with an empty value, not removed.
            dataDictionaryService.AddDataDictionary("cache_purchase_company_info", "");
            return baseDto;
        }

        //保存账户类型
        public BaseDto saveAccountType(string accountType)
        {
            BaseDto baseDto = new BaseDto();
            // The account type string is forwarded as it is, without checks.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.SaveAccountType(accountType);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel ==null || remoteModel.Code != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // On success the cached account-type entry is removed, so the data dictionary no
            // longer holds the value from before this save.
            dataDictionaryService.RemoveDataDictionary("cache_data_account_type");
            baseDto.Code = remoteModel.Code;
            baseDto.Mistake = remoteModel.Mistake;
            return baseDto;
        }


        //获取市价类规格组列表
        public RemoteCollection<SpecificationGroupDto> GetSpecGroup()
        {
            RemoteCollection<SpecificationGroupDto> remoteCollection = new RemoteCollection<SpecificationGroupDto>();
            // Builds a two-level result: each group DTO holds its own list of specification DTOs.
            ResponseEntity<RemoteModel<List<SpecificationGroupRM>>> entityInfo=settingsRemote.GetSpecGroup();
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<SpecificationGroupRM>> remoteModel = entityInfo.Body;
            remoteCollection.Code = remoteModel.Code;
            // Non-CODE_1000 replies give an empty collection with the remote Code and Mistake.
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                remoteCollection.Mistake = remoteModel.Mistake;
                return remoteCollection;
            }
            List<SpecificationGroupRM> specificationGroupList = remoteModel.Data;
            if (specificationGroupList != null && specificationGroupList.Count > 0)
            {
                foreach (SpecificationGroupRM rm in specificationGroupList)
                {
                    SpecificationGroupDto specificationGroupDto = new SpecificationGroupDto();
                    specificationGroupDto.Id = rm.Id.GetValueOrDefault();
                    specificationGroupDto.GroupName = rm.GroupName;
                    specificationGroupDto.GroupValue = rm.GroupValue;
                    // A null Choosed or Id from the remote side becomes the default value of its
                    // type.
                    specificationGroupDto.Choosed = rm.Choosed.GetValueOrDefault();
                    List<SpecificationRM> specificationList = rm.SpecificationList;
                    List<SpecificationDto> specificationDtoList = new List<SpecificationDto>();
                    // Each group gets a non-null SpecificationList, which is empty when the remote
                    // list is null or empty.
                    if (specificationList != null && specificationList.Count > 0)
                    {
                        foreach (SpecificationRM m in specificationList)
                        {
                            SpecificationDto specificationDto = new SpecificationDto();
                            specificationDto.SpecificationId = m.SpecificationId.GetValueOrDefault();
                            specificationDto.SpecificationName = m.SpecificationName;
                            specificationDtoList.Add(specificationDto);
                        }
                    }
                    specificationGroupDto.SpecificationList = specificationDtoList;
                    remoteCollection.Add(specificationGroupDto);
                }
            }
            return remoteCollection;
        }

        //切换市价类规格组
        public BaseDto changeChoosedSpecGroup(string groupValue)
        {
            BaseDto baseDto = new BaseDto();
            // The group is identified by a value string rather than by its numeric Id. No local
            // cache entry is touched on success.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.ChangeChoosedSpecGroup(groupValue);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            baseDto.Mistake = remoteModel.Mistake;
            return baseDto;
        }

        //获取规格价格单模板
        public RemoteCollection<SpecPriceTemplateDto> GetSpecPriceTemplate()
        {
            RemoteCollection<SpecPriceTemplateDto> remoteCollection = new RemoteCollection<SpecPriceTemplateDto>();
            // Same two-level shape as GetSpecGroup: each template carries its own list of
            // specification price relations.
            ResponseEntity<RemoteModel<List<SpecPriceTemplateRM>>> entityInfo=settingsRemote.GetSpecPriceTemplate();
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<SpecPriceTemplateRM>> remoteModel = entityInfo.Body;
            remoteCollection.Code = remoteModel.Code;
            // Non-CODE_1000 replies give an empty collection with the remote Code and Mistake.
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                remoteCollection.Mistake = remoteModel.Mistake;
                return remoteCollection;
            }
            List<SpecPriceTemplateRM> specPriceTemplateList = remoteModel.Data;
            if(specPriceTemplateList !=null && specPriceTemplateList.Count > 0)
            {
                foreach(SpecPriceTemplateRM rm in specPriceTemplateList)
                {
                    SpecPriceTemplateDto specPriceTemplateDto = new SpecPriceTemplateDto();
                    // Missing numeric fields (Id, TemplateType, Enabled, Choosed) fall back to
                    // their type defaults, so a null Id reads as 0.
                    specPriceTemplateDto.Id = rm.Id.GetValueOrDefault();
                    specPriceTemplateDto.TemplateName = rm.TemplateName;
                    specPriceTemplateDto.TemplateType = rm.TemplateType.GetValueOrDefault();
                    specPriceTemplateDto.Enabled = rm.Enabled.GetValueOrDefault();
                    specPriceTemplateDto.Choosed = rm.Choosed.GetValueOrDefault();
                    List<SpecPriceTemplateRelationRM> specPriceTemplateRelationList = rm.SpecPriceTemplateRelationList;
                    List<SpecPriceTemplateRelationDto> specPriceTemplateRelationDtoList = new List<SpecPriceTemplateRelationDto>();
                    // Each template gets a non-null relation list, which is empty when the remote
                    // list is null or empty.
                    if(specPriceTemplateRelationList!=null && specPriceTemplateRelationList.Count > 0)
                    {
                        foreach(SpecPriceTemplateRelationRM m in specPriceTemplateRelationList)
                        {
                            SpecPriceTemplateRelationDto specPriceTemplateRelationDto = new SpecPriceTemplateRelationDto();
                            specPriceTemplateRelationDto.SpecificationId = m.SpecificationId.GetValueOrDefault();
                            specPriceTemplateRelationDto.SpecificationName = m.SpecificationName;
                            // A null Price becomes 0, so an unpriced specification looks like one
                            // priced at zero.
                            specPriceTemplateRelationDto.Price = m.Price.GetValueOrDefault();
                            specPriceTemplateRelationDtoList.Add(specPriceTemplateRelationDto);
                        }
                    }
                    specPriceTemplateDto.SpecPriceTemplateRelationList = specPriceTemplateRelationDtoList;
                    remoteCollection.Add(specPriceTemplateDto);
                }
            }
            return remoteCollection;
        }

        //保存规格价格列表
        public BaseDto SaveSpecPriceTemplateRelation(long templateId, string priceTemplateRelation)
        {
            BaseDto baseDto = new BaseDto();
            // priceTemplateRelation is forwarded as one string, without parsing, together with the
            // numeric template id.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.SaveSpecPriceTemplateRelation(templateId, priceTemplateRelation);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // Success sets only Code; Mistake stays unset, while the error branches set both.
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }

        //查询单位规格的规格等级数量
        public RemoteCollection<SpecificationVolumeDto> GetUnitSpecificationVolume()
        {
            RemoteCollection<SpecificationVolumeDto> remoteCollection = new RemoteCollection<SpecificationVolumeDto>();
            // Flat list, one entry per specification, each with its Volume.
            ResponseEntity<RemoteModel<List<SpecificationVolumeRM>>> entityInfo=settingsRemote.getUnitSpecificationVolume();
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<SpecificationVolumeRM>> remoteModel = entityInfo.Body;
            remoteCollection.Code = remoteModel.Code;
            // Non-CODE_1000 replies give an empty collection with the remote Code and Mistake.
            if(remoteModel==null ||  remoteModel.Code != CodeId.CODE_1000)
            {
                remoteCollection.Mistake = remoteModel.Mistake;
                return remoteCollection;
            }
            List<SpecificationVolumeRM> specificationVolumeList = remoteModel.Data;
            if(specificationVolumeList !=null && specificationVolumeList.Count > 0)
            {
                foreach(SpecificationVolumeRM rm in specificationVolumeList)
                {
                    SpecificationVolumeDto specificationVolumeDto = new SpecificationVolumeDto();
                    specificationVolumeDto.SpecificationId = rm.SpecificationId.GetValueOrDefault();
                    specificationVolumeDto.SpecificationName = rm.SpecificationName;
                    // A null Volume becomes 0.
                    specificationVolumeDto.Volume = rm.Volume.GetValueOrDefault();
                    remoteCollection.Add(specificationVolumeDto);
                }
            }
            return remoteCollection;
        }
        //保存单位规格的规格等级数量
        public BaseDto SaveUnitSpecificationVolume(List<SpecificationVolumeDto> specificationVolumeDtoList)
        {
            BaseDto baseDto = new BaseDto();
            // The DTO list, which uses the same element type that GetUnitSpecificationVolume
            // returns, is passed to the remote client without null or empty checks.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.SaveUnitSpecificationVolume(specificationVolumeDtoList);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel==null || remoteModel.Code != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // As with the price save, success sets only Code and no local cache is updated.
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }


        //保存打印页数
        public BaseDto SavePrintPageCount(long pageCount)
        {
            BaseDto baseDto = new BaseDto();
            // The page count goes to the remote side first; the local copy follows only if that
            // succeeds.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.SavePrintPageCount(pageCount);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel==null || remoteModel.Code  != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // The count is stored as its decimal string; for example, 2 becomes "2".
            dataDictionaryService.AddDataDictionary("data_value_printer_count", Convert.ToString(pageCount));
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }


        //保存锁屏时间
        public BaseDto SaveLockScreenTime(long lockTime)
        {
            BaseDto baseDto = new BaseDto();
            // The lock time goes to the remote side first; the local copy follows only on a
            // CODE_1000 reply.
            ResponseEntity<RemoteModel<object>> entityInfo = settingsRemote.SaveLockScreenTime(lockTime);
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = entityInfo.Body;
            if(remoteModel==null || remoteModel.Code  != CodeId.CODE_1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            // The lock time is cached as its decimal string; for example, 300 becomes "300".
            // Because this runs after the Code assignment, only successful saves reach it.
            dataDictionaryService.AddDataDictionary("cache_data_lock_screen_time", Convert.ToString(lockTime));
            return baseDto;
        }


        //保存打印机名称
        public BaseDto SavePrinterName(string printerName)
        {
            // No remote call: the printer name lives only in the local data dictionary, so the
            // reply is always CODE_1000, and a null name is passed on as it is.
            dataDictionaryService.AddDataDictionary("data_value_printer_name", printerName);
            return new BaseDto { Code = CodeId.CODE_1000 };
        }

        //保存打印机类型
        /// <summary>
        /// 打印机类型 0--非云打印机 1--云打印机
        /// </summary>
        /// <param name="printerType"></param>
        /// <returns></returns>
        public BaseDto SavePrinterType(int printerType)
        {
            dataDictionaryService.AddDataDictionary("data_value_printer_type", Convert.ToString(printerType));
            return new BaseDto { Code = CodeId.CODE_1000 };
        }



    }
}
