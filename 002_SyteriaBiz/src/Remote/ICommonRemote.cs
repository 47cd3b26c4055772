/*
 * Declares the lookup calls for shared reference lists and current settings as an attribute-driven
 * HTTP client under /api/Common. Every method is a GET, and only the region calls take arguments.
 * Results come back as a ResponseEntity of RemoteModel holding one of three things: lists of
 * records, a single String or Int64 setting, or a list of Double values. The region calls chain in
 * order: GetProvince gives the top level, GetCity needs a province code, and GetDistrict needs a
 * city code.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// Only the path is given here, unlike the two-value mappings on most other remotes in this
    /// namespace.
    /// </summary>
    [HttpMapping("/api/Common")]
    public interface ICommonRemote
    {

        /// <summary>
        /// 通用数据获取
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getCommonData")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<CommonDataRM>> GetCommonData();


        /// <summary>
        /// Returns the list of AccountTypeRM records, while the current value comes separately from
        /// GetCurrentAccountType as a string.
        /// </summary>
        [GetMapping(RouteName = "getAccountTypes")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<AccountTypeRM>>> GetAccountTypes();


        /// <summary>
        /// 获取种类信息
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getFarmTypeAll")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<FarmTypeRM>>> GetFarmTypeAll();



        /// <summary>
        /// 获取当前所有大蒜规格
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getCurrentNetGarlicSpec")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SpecificationRM>>> GetCurrentNetGarlicSpec();

        /// <summary>
        /// Returns the same SpecificationRM list shape as GetCurrentNetGarlicSpec through its own
        /// route.
        /// </summary>
        [GetMapping(RouteName = "getCurrentRawGarlicSpec")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SpecificationRM>>> GetCurrentRawGarlicSpec();


        /// <summary>
        /// The payload is a bare list of Double values rather than records.
        /// </summary>
        [GetMapping(RouteName = "getUsedSingleVolume")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<Double>>> GetUsedSingleVolume();

        /// <summary>
        /// The setting comes back as one string inside the RemoteModel, not as a record.
        /// </summary>
        [GetMapping(RouteName = "getCurrentSpecGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<String>> GetCurrentSpecGroup();



        [GetMapping(RouteName = "getCurrentAccountType")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<String>> GetCurrentAccountType();

        /// <summary>
        /// This call and GetCurrentLockScreenTime below each carry a single Int64 payload.
        /// </summary>
        [GetMapping(RouteName = "getCurrentPrintPageCount")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Int64>> GetCurrentPrintPageCount();

        [GetMapping(RouteName = "getCurrentLockScreenTime")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Int64>> GetCurrentLockScreenTime();


        /// <summary>
        /// Payment types come back as a list of PayTypeRM records.
        /// </summary>
        [GetMapping(RouteName = "getCurrentPayTypes")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<PayTypeRM>>> GetCurrentPayTypes();


        /// <summary>
        /// 获取地区三级联动数据
        /// </summary>
        /// <returns></returns>
        [GetMapping(RouteName = "getProvince")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<RegionRM>>> GetProvince();

        /// <summary>
        /// The provinceCode argument selects the province whose cities are returned, the second
        /// step of the region chain.
        /// </summary>
        [GetMapping(RouteName = "getCity")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<RegionRM>>> GetCity([ParamMapping("provinceCode")] String provinceCode);


        /// <summary>
        /// The cityCode argument selects the city whose districts are returned, the last step of
        /// the chain.
        /// </summary>
        [GetMapping(RouteName = "getDistrict")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<RegionRM>>> GetDistrict([ParamMapping("cityCode")] String cityCode);
    }
}
