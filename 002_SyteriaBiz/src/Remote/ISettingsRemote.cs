/*
 * Declares the settings calls under /api/Settings: product units, company info, account type,
 * specification groups, price templates, unit specification volumes, print page count and lock
 * screen time. Reads return a list or a single model, and saves return an untyped object payload.
 * Most saves send named scalar parameters. SaveUnitSpecificationVolume is the one that posts a
 * JSON body, a list of SpecificationVolumeDto from the Dto namespace.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Settings")]
    public interface ISettingsRemote
    {
        [GetMapping(RouteName = "getProductUnit")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<ProductUnitRM>>> GetProductUnit();

        /// <summary>
        /// Has the same route name and return type as IPurchaserRemote.GetPurchaserCompanyInfo, but
        /// under the /api/Settings path. SavePurchaserCompanyInfo below writes the five company
        /// fields as separate named parameters.
        /// </summary>
        [GetMapping(RouteName = "getPurchaserCompanyInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<PurchaserCompanyInfoRM>> GetPurchaserCompanyInfo();

        [PostMapping(RouteName = "savePurchaserCompanyInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SavePurchaserCompanyInfo([ParamMapping("companyName")]string companyName,
               [ParamMapping("companyPhone")]string companyPhone,
               [ParamMapping("companyAddress")]string companyAddress,
               [ParamMapping("companyDetailAddress")]string companyDetailAddress,
               [ParamMapping("companyContact")]string companyContact);

        [PostMapping(RouteName = "saveAccountType")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveAccountType([ParamMapping("accountType")] string accountType);

        /// <summary>
        /// Declared as POST although it sends no parameters and returns a list.
        /// ChangeChoosedSpecGroup then selects a group by its string groupValue.
        /// </summary>
        [PostMapping(RouteName = "getSpecGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SpecificationGroupRM>>> GetSpecGroup();

        [PostMapping(RouteName = "changeChoosedSpecGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ChangeChoosedSpecGroup([ParamMapping("groupValue")] string groupValue);

        /// <summary>
        /// GetSpecPriceTemplate reads the templates. The relation save that follows takes
        /// templateId plus the whole relation list packed into one string parameter rather than a
        /// JSON body, so the caller has to build that string first.
        /// </summary>
        [PostMapping(RouteName = "getSpecPriceTemplate")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SpecPriceTemplateRM>>> GetSpecPriceTemplate();

        /// <summary>
        /// 保存规格价格模板是上下文关系
        /// </summary>
        [PostMapping(RouteName = "saveSpecPriceTemplateRelation")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveSpecPriceTemplateRelation([ParamMapping("templateId")]long templateId, [ParamMapping("priceTemplateRelationList")]string priceTemplateRelationList);

        /// <summary>
        /// Reads SpecificationVolumeRM entries. The save below posts a
        /// List&lt;SpecificationVolumeDto&gt; as its JSON body, a different type from the one read
        /// here.
        /// </summary>
        [GetMapping(RouteName = "getUnitSpecificationVolume")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SpecificationVolumeRM>>> getUnitSpecificationVolume();

        [PostMapping(RouteName = "saveUnitSpecificationVolume", ContentType = "application/json")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveUnitSpecificationVolume(List<SpecificationVolumeDto> specificationVolumeDtoLsit);

        [PostMapping(RouteName = "savePrintPageCount")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SavePrintPageCount([ParamMapping("pageCount")] long pageCount);

        [PostMapping(RouteName = "saveLockScreenTime")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveLockScreenTime([ParamMapping("lockTime")]long lockTime);
    }
}
