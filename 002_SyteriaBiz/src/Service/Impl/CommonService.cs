/*
 * Serves reference data to the application from three sources: calls through ICommonRemote, the
 * key/value store behind IDataDictionaryService, and fixed tables in DataConstants. The
 * remote-backed methods share one pattern. A missing response, a missing body, or a 408/417 status
 * yields code 1500 with a network-failure message. A body code other than 1000 is copied through
 * with its Mistake text. Otherwise the data is mapped into DTOs and 1000 is kept. Some results are
 * written back to the store, and the lock-screen time and printer settings are then read locally
 * on later calls.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using Syteria.Framework.Stamp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(ICommonService))]
    public class CommonService : ICommonService
    {
        private ICommonRemote commonRemote;
        private IDataDictionaryService dataDictionaryService;
        /// <summary>
        /// Both collaborators arrive through the constructor and are kept for the lifetime of the
        /// service; every method below goes through one or both of them.
        /// </summary>
        public CommonService(ICommonRemote commonRemote, IDataDictionaryService dataDictionaryService)
        {
            this.commonRemote = commonRemote;
            this.dataDictionaryService = dataDictionaryService;
        }
        /// <summary>
        /// 获取基础数据，并缓存
        /// </summary>
        public void CacheCommonData()
        {
            // Both keys are reset to empty on every call, before the age check, so they are
            // cleared even when the snapshot is still fresh and no fetch happens.
            dataDictionaryService.AddDataDictionary("cache_data_enterprise_card", "");
            dataDictionaryService.AddDataDictionary("cache_purchase_company_info", "");
            // cache_data_time holds the date of the last refresh; an absent or blank value forces
            // a fetch on this call.
            string cacheDataTime = dataDictionaryService.GetDataDictionaryValueByName("cache_data_time");
            //缓存有效期为24小时
            if (string.IsNullOrWhiteSpace(cacheDataTime) || (DateTime.Now - DateTime.Parse(cacheDataTime)).TotalHours > 24)
            {
                // A null response, a non-OK status or a null body leaves every cached key and the
                // timestamp untouched, so the next call tries again.
                ResponseEntity<RemoteModel<CommonDataRM>> httpResponse= commonRemote.GetCommonData();
                if (httpResponse!= null && httpResponse.HttpStatusCode == HttpStatusCode.OK && httpResponse.Body!=null)
                {
                    var remoteModel = httpResponse.Body;
                    var commondRM = remoteModel.Data;
                    // Each section below is stored only when present and, for lists, non-empty; an
                    // absent or empty section keeps whatever value its key already held.
                    if (commondRM!=null)
                    {
                        //收购企业信息
                        PurchaserCompanyInfoRM purchaserCompanyInfoRM = commondRM.PurchaserCompanyInfo;
                        if (purchaserCompanyInfoRM!=null)
                        {
                            dataDictionaryService.AddDataDictionary("cache_purchaser_company_info", JsonConvert.SerializeObject(purchaserCompanyInfoRM));
                        }
                        //农户种植品种
                        List<FarmTypeRM> farmTypeList = commondRM.FarmTypeList;
                        if (farmTypeList!=null && farmTypeList.Count>0)
                        {
                            dataDictionaryService.AddDataDictionary("cache_farm_type", JsonConvert.SerializeObject(farmTypeList));
                        }
                        //净蒜规格
                        List <SpecificationRM> netGarlicSpecList = commondRM.NetGarlicSpecList;
                        if (netGarlicSpecList!=null && netGarlicSpecList.Count>0)
                        {
                            dataDictionaryService.AddDataDictionary("cahce_netgarlic_spec", JsonConvert.SerializeObject(netGarlicSpecList));
                        }
                        //毛蒜规格
                        List<SpecificationRM> rawGarlicSpecList = commondRM.RawGarlicSpecList;
                        if (rawGarlicSpecList != null && rawGarlicSpecList.Count > 0)
                        {
                            dataDictionaryService.AddDataDictionary("cache_rawgarlic_spec", JsonConvert.SerializeObject(rawGarlicSpecList));
                        }
                        // The timestamp is written whenever Data is non-null, even if every
                        // section was skipped. ToLongDateString keeps only the date, so the next
                        // age check counts from midnight of that day: a refresh at 18:00 is
                        // treated as stale once the clock passes the following midnight, about 6
                        // hours later.
                        dataDictionaryService.AddDataDictionary("cache_data_time", DateTime.Now.ToLongDateString());
                    }
                }
            }
        }

        /// <summary>
        /// Maps the remote pay types into PayTypeDto items, keeping only id and name; a null or
        /// empty list gives an empty collection that still carries the server's code 1000.
        /// </summary>
        public RemoteCollection<PayTypeDto> GetCurrentPayTypes()
        {
            RemoteCollection < PayTypeDto > result = new RemoteCollection<PayTypeDto>();
            ResponseEntity<RemoteModel<List<PayTypeRM>>> response = commonRemote.GetCurrentPayTypes();
            // Status 408 and 417 are treated like a missing response; any other status falls
            // through, and the body's own code decides the outcome.
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<PayTypeRM>> remoteModel = response.Body;
            // A body code other than 1000 is passed through with its Mistake text, and no items
            // are added.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            // From here the code is the success value 1000, because the check above already
            // returned on anything else.
            result.Code = remoteModel.Code;
            List<PayTypeRM> payTypeList = remoteModel.Data;
            if (payTypeList!=null && payTypeList.Count>0)
            {
                foreach(PayTypeRM payTypeRM in payTypeList)
                {
                    PayTypeDto payTypeDto = new PayTypeDto();
                    payTypeDto.PayTypeId = payTypeRM.PayTypeId;
                    payTypeDto.PayTypeName = payTypeRM.PayTypeName;
                    result.Add(payTypeDto);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the selectable account-type list from DataConstants.AccountTypesDictionary, whose
        /// keys become display names and whose values become the stored values; the remote call
        /// only decides which entry is marked Selected.
        /// </summary>
        public RemoteCollection<AccountTypeDto> GetAccountTypes()
        {
            RemoteCollection<AccountTypeDto> result = new RemoteCollection<AccountTypeDto>();
            DataDto<string> accountTypeDto = GetCurrentAccountType();
            // When Flag is false, the whole list is withheld and the code and Mistake from
            // GetCurrentAccountType are passed on unchanged.
            if (!accountTypeDto.Flag)
            {
                result.Code = accountTypeDto.Code;
                result.Mistake = accountTypeDto.Mistake;
                return result;
            }
            string currentAccountType = accountTypeDto.DataValue;
            foreach (var item in DataConstants.AccountTypesDictionary)
            {
                AccountTypeDto accountType = new AccountTypeDto();
                accountType.Value = item.Value;
                accountType.Name = item.Key;
                // Selection is an exact string match. If the remote value is blank or matches no
                // entry, nothing is selected, but the full list is still returned with 1000.
                if (!string.IsNullOrWhiteSpace(currentAccountType) && currentAccountType == item.Value)
                {
                    accountType.Selected = true;
                }
                result.Add(accountType);
            }
            result.Code = 1000;
            return result;
        }

        /// <summary>
        /// Fetches the current account type from the server. On success it also writes the value to
        /// cache_data_account_type, overwriting any earlier one; on failure the stored value is
        /// left as it was.
        /// </summary>
        public DataDto<string> GetCurrentAccountType()
        {
            DataDto<string> resultDto = new DataDto<string>();
            ResponseEntity<RemoteModel<string>> response = commonRemote.GetCurrentAccountType();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }
            RemoteModel<string> remoteModel = response.Body;
            // The body's code is copied before the success check, so a failing body reports its
            // own code together with its Mistake.
            resultDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                resultDto.Code = remoteModel.Code;
                resultDto.Mistake = remoteModel.Mistake;
                return resultDto;
            }
            resultDto.DataValue = remoteModel.Data;
            dataDictionaryService.AddDataDictionary("cache_data_account_type", resultDto.DataValue);
            return resultDto;
        }

        /// <summary>
        /// Follows the same request flow as GetCurrentAccountType, but the value is only returned
        /// and not stored. GetCurrentNetGarlicSpec reads its group from
        /// data_value_current_spec_group, which this method does not write.
        /// </summary>
        public DataDto<string> GetCurrentSpecGroup()
        {
            DataDto<string> resultDto = new DataDto<string>();
            ResponseEntity<RemoteModel<string>> response = commonRemote.GetCurrentSpecGroup();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }
            RemoteModel<string> remoteModel = response.Body;
            resultDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                resultDto.Code = remoteModel.Code;
                resultDto.Mistake = remoteModel.Mistake;
                return resultDto;
            }
            resultDto.DataValue = remoteModel.Data;            
            return resultDto;
        }

        /// <summary>
        /// Purely local: the list is built from DataConstants.FarmTypeDictionary, with the key as
        /// Name and the value as Id, and it is always returned with code 1000.
        /// </summary>
        public RemoteCollection<FarmTypeDto> GetFarmTypes()
        {
            RemoteCollection<FarmTypeDto> result = new RemoteCollection<FarmTypeDto>();
            foreach (var item in DataConstants.FarmTypeDictionary)
            {
                FarmTypeDto farmTypeDto = new FarmTypeDto();
                farmTypeDto.Id = item.Value;
                farmTypeDto.Name = item.Key;
                result.Add(farmTypeDto);
            }
            result.Code = 1000;
            return result;
        }

        /// <summary>
        /// Picks the net garlic spec table by the stored spec group. The value 20000 selects
        /// SevenNetGarlicSpecDictionary, and any other value selects
        /// DefaultNetGarlicSpecDictionary. No remote call is made.
        /// </summary>
        public RemoteCollection<SpecificationDto> GetCurrentNetGarlicSpec()
        {
            RemoteCollection<SpecificationDto> result = new RemoteCollection<SpecificationDto>();
            String currentSpecGroup = dataDictionaryService.GetDataDictionaryValueByName("data_value_current_spec_group");
            // Convert.ToInt64 turns a null string, which is what a missing key returns, into 0, so
            // an unset group falls to the default table. Text that is not numeric throws a
            // FormatException.
            long specGroupDataValue = Convert.ToInt64(currentSpecGroup);
            if (specGroupDataValue == 20000L) {
                foreach(var item in DataConstants.SevenNetGarlicSpecDictionary)
                {
                    SpecificationDto specDto = new SpecificationDto();
                    specDto.SpecificationId = item.Value;
                    specDto.SpecificationName = item.Key;
                    result.Add(specDto);
                }
            }
            else {
                foreach (var item in DataConstants.DefaultNetGarlicSpecDictionary)
                {
                    SpecificationDto specDto = new SpecificationDto();
                    specDto.SpecificationId = item.Value;
                    specDto.SpecificationName = item.Key;
                    result.Add(specDto);
                }
            }
            result.Code = 1000;
            return result;
        }

        /// <summary>
        /// A fixed list from RawGarlicSpecDictionary with no remote call and no dependence on the
        /// spec group, always returned with code 1000.
        /// </summary>
        public RemoteCollection<SpecificationDto> GetCurrentRawGarlicSpec()
        {
            RemoteCollection<SpecificationDto> result = new RemoteCollection<SpecificationDto>();
            foreach (var item in DataConstants.RawGarlicSpecDictionary)
            {
                SpecificationDto specDto = new SpecificationDto();
                specDto.SpecificationId = item.Value;
                specDto.SpecificationName = item.Key;
                result.Add(specDto);
            }
            result.Code = 1000;
            return result;
        }
        /// <summary>
        /// Returns the server's list of volume values, with the usual 1500 or pass-through codes on
        /// failure.
        /// </summary>
        public RemoteCollection<double> GetUserSingleVolume()
        {
            RemoteCollection<double> result = new RemoteCollection<double>();
            ResponseEntity<RemoteModel<List<double>>> response = commonRemote.GetUsedSingleVolume();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<double>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            List <double> volumeList= remoteModel.Data;
            // The values are added in the order the server sent them, with no mapping or
            // filtering.
            result.AddRange(volumeList);
            return result;
        }

        /// <summary>
        /// Asks the server for the page count on every call; nothing is stored, and this value is
        /// separate from the PageCount that GetLocalPrinter reads from the store.
        /// </summary>
        public DataDto<long> GetCurrentPrintPageCount()
        {
            DataDto<long> resultDto = new DataDto<long>();
            ResponseEntity<RemoteModel<long>> response = commonRemote.GetCurrentPrintPageCount();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }
            RemoteModel<long> remoteModel = response.Body;
            resultDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                resultDto.Code = remoteModel.Code;
                resultDto.Mistake = remoteModel.Mistake;
                return resultDto;
            }
            resultDto.DataValue = remoteModel.Data;
            return resultDto;
        }
        /// <summary>
        /// Read-through cache. A non-blank stored value is returned with 1000 and no request is
        /// made. Otherwise the server value is fetched and stored as its decimal string for the
        /// next call. Once stored, the value is never refreshed here, so a change on the server is
        /// not seen while the key stays set.
        /// </summary>
        public DataDto<long> GetCurrentLockScreenTime(){
            DataDto<long> resultDto = new DataDto<long>();
            string lockScreenTime= dataDictionaryService.GetDataDictionaryValueByName("cache_data_lock_screen_time");
            if (!string.IsNullOrWhiteSpace(lockScreenTime))
            {
                resultDto.Code = 1000;
                // The stored text must parse as a whole number; Convert.ToInt64 throws on anything
                // else.
                resultDto.DataValue = Convert.ToInt64(lockScreenTime);
                return resultDto;
            }
            ResponseEntity<RemoteModel<long>> response = commonRemote.GetCurrentLockScreenTime();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }
            RemoteModel<long> remoteModel = response.Body;
            resultDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                resultDto.Code = remoteModel.Code;
                resultDto.Mistake = remoteModel.Mistake;
                return resultDto;
            }
            resultDto.DataValue = remoteModel.Data;
            // The value is stored only after a 1000 response, so failed requests leave the key
            // blank and the next call asks the server again.
            dataDictionaryService.AddDataDictionary("cache_data_lock_screen_time", Convert.ToString(remoteModel.Data));
            return resultDto;
        }

        /// <summary>
        /// Maps each RegionRM to a RegionDto, keeping Code and Name. GetCity and GetDistrict use
        /// the same mapping on the list the server returns for the code they pass.
        /// </summary>
        public RemoteCollection<RegionDto> GetProvince() {
            RemoteCollection<RegionDto> result = new RemoteCollection<RegionDto>();
            ResponseEntity<RemoteModel<List<RegionRM>>> response = commonRemote.GetProvince();
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<RegionRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            List<RegionRM> provinceList = remoteModel.Data;
            if (provinceList!=null && provinceList.Count>0)
            {
                foreach(RegionRM regionRM in provinceList)
                {
                    RegionDto regionDto = new RegionDto();
                    regionDto.Code = regionRM.Code;
                    regionDto.Name = regionRM.Name;
                    result.Add(regionDto);
                }
            }
            return result;
        }
        /// <summary>
        /// The argument goes to the remote GetCity unchanged; the returned list is mapped exactly
        /// as in GetProvince.
        /// </summary>
        public RemoteCollection<RegionDto> GetCity(string cityCode)
        {
            RemoteCollection<RegionDto> result = new RemoteCollection<RegionDto>();
            ResponseEntity<RemoteModel<List<RegionRM>>> response = commonRemote.GetCity(cityCode);
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<RegionRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            List<RegionRM> provinceList = remoteModel.Data;
            if (provinceList!=null && provinceList.Count>0)
            {
                foreach(RegionRM regionRM in provinceList)
                {
                    RegionDto regionDto = new RegionDto();
                    regionDto.Code = regionRM.Code;
                    regionDto.Name = regionRM.Name;
                    result.Add(regionDto);
                }
            }
            return result;
        }

        /// <summary>
        /// Same flow as GetCity, with the argument passed to the remote GetDistrict.
        /// </summary>
        public RemoteCollection<RegionDto> GetDistrict(string districtCode)
        {
            RemoteCollection<RegionDto> result = new RemoteCollection<RegionDto>();
            ResponseEntity<RemoteModel<List<RegionRM>>> response = commonRemote.GetDistrict(districtCode);
            if (response == null || response.Body == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<List<RegionRM>> remoteModel = response.Body;
            result.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            List<RegionRM> provinceList = remoteModel.Data;
            if (provinceList != null && provinceList.Count > 0)
            {
                foreach (RegionRM regionRM in provinceList)
                {
                    RegionDto regionDto = new RegionDto();
                    regionDto.Code = regionRM.Code;
                    regionDto.Name = regionRM.Name;
                    result.Add(regionDto);
                }
            }
            return result;
        }
        /// <summary>
        /// Resolves printer settings from the store. When no printer name is stored, it scans the
        /// local print queues and stores the first name containing 80160. If a printer is found and
        /// no type is stored, type 80 is stored as well. Code is always 1000, even when no printer
        /// is found and PrinterName stays blank.
        /// </summary>
        public PrinterInfoDto GetLocalPrinter()
        {
            string printerName = dataDictionaryService.GetDataDictionaryValueByName("data_value_printer_name");
            string printerType = dataDictionaryService.GetDataDictionaryValueByName("data_value_printer_type");
            string printerCount= dataDictionaryService.GetDataDictionaryValueByName("data_value_printer_count");
            if (string.IsNullOrWhiteSpace(printerName))
            {
                List<string> printers = PrintQueueHelper.GetPrintQueueName().ToList();
                foreach(string printer in printers)
                {
                    if (printer.Contains("80160"))
                    {
                        printerName = printer;
                        dataDictionaryService.AddDataDictionary("data_value_printer_name", printerName);
                        if (string.IsNullOrWhiteSpace(printerType))
                        {
                            printerType = "80";
                            dataDictionaryService.AddDataDictionary("data_value_printer_type", printerType);
                        }
                        // Only the first matching queue is used; later matches are ignored.
                        break;
                    }

                } 
            }
            PrinterInfoDto printerInfo = new PrinterInfoDto();
            printerInfo.PrinterName = printerName;
            // A missing type becomes 0 and a missing count becomes 1 in the result only, without
            // being stored. Non-numeric stored text makes Convert.ToInt32 throw.
            printerInfo.PrinterType = string.IsNullOrWhiteSpace(printerType)?0:Convert.ToInt32(printerType);
            printerInfo.PageCount = string.IsNullOrWhiteSpace(printerCount)?1: Convert.ToInt32(printerCount);
            printerInfo.Code = 1000;
            return printerInfo;
        }
    }
}
