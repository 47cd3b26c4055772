/*
 * Serves purchaser account operations through the injected remote: profile and company reads,
 * registration, verification-code requests and screen unlock. Every remote call first goes through
 * the same transport gate, which turns a null response, a RequestTimeout or ExpectationFailed
 * status, or a null body into code 1500. The two read methods set Code to 1000 whenever a body
 * arrives and do not consult the remote's code. The command methods pass through the remote's code
 * and message, and Register adds a prefix to its message. GetPurchaserCompanyInfo also keeps a
 * one-day cache in the data dictionary under a fixed name. That entry is Base64 text of a JSON
 * DataCache, and the DataCache's DataValue is itself Base64 text of the JSON DTO.
 */
using System;
using System.Collections.Generic;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using Syteria.Biz.Entity;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Dto.Remote;
using System.Net;
using Syteria.Framework.Remote;
using Newtonsoft.Json;
using Syteria.Biz.Utils;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Registered through the Service attribute as the implementation of IPurchaserService; its
    /// only persistent state lives in the data dictionary entry used by GetPurchaserCompanyInfo.
    /// </summary>
    [Service(typeof(IPurchaserService))]
    public class PurchaserService : IPurchaserService
    {
        #region Autowired
        private IPurchaserRemote purchaserRemote;
        /// <summary>
        /// Used only by GetPurchaserCompanyInfo, to read and write its cache entry.
        /// </summary>
        private IDataDictionaryService dataDictionaryService;
        public PurchaserService(IPurchaserRemote purchaserRemote, IDataDictionaryService dataDictionaryService)
        {
            this.purchaserRemote = purchaserRemote;
            this.dataDictionaryService = dataDictionaryService;
        }
        #endregion

        #region 获取采购商信息
        /// <summary>
        /// 获取采购商信息
        /// </summary>
        /// <returns></returns>
        public PurchaserDto GetPurchasernfo()
        {
            // No cache is involved here, so every call reaches the remote.
            PurchaserDto purchaserDto = new PurchaserDto();
            ResponseEntity<RemoteModel<PurchaserRM>> responseEntity = purchaserRemote.GetPurchaserInfo();
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body ==null)
            {
                purchaserDto.Code = 1500;
                purchaserDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return purchaserDto;
            }
            RemoteModel<PurchaserRM> remoteModel = responseEntity.Body;
            // Only Data is read; the body's Code and Mistake are ignored on this path.
            PurchaserRM purchaserRM = remoteModel.Data;

            // Set whenever a body arrived, so a body with null Data still returns 1000 and leaves
            // every profile field at its default.
            purchaserDto.Code = 1000;

            if (purchaserRM != null)
            {
                // A missing Id or MemberType becomes 0 through GetValueOrDefault, while string and
                // time fields are copied as they are.
                purchaserDto.Id = purchaserRM.Id.GetValueOrDefault();
                purchaserDto.Nickname = purchaserRM.Nickname;
                purchaserDto.Contact = purchaserRM.Contact;
                purchaserDto.Username = purchaserRM.Username;
                //用户过期时间为
                purchaserDto.EffectiveEndTime = purchaserRM.EffectiveEndTime;
                //用户激活时间为
                purchaserDto.EffectiveStartTime = purchaserRM.EffectiveStartTime;
                purchaserDto.MemberType = purchaserRM.MemberType.GetValueOrDefault();
                //上次登录时间
                purchaserDto.LastLoginTime = purchaserRM.LastLoginTime;
                //公司电话
                purchaserDto.CompanyPhone = purchaserRM.CompanyPhone;
                //公司详细地址
                purchaserDto.CompanyDetailAddress = purchaserRM.CompanyDetailAddress;
                //公司图标
                purchaserDto.CompanyPhoto = purchaserRM.CompanyPhoto;
            }

            return purchaserDto;

        }
        #endregion 获取采购商信息

        #region 获取采购商公司信息
        /// <summary>
        /// 获取采购商公司信息
        /// </summary>
        /// <returns></returns>
        public PurchaserCompanyInfoDto GetPurchaserCompanyInfo()
        {
            //从本地缓存中获取信息
            //首先判断上一次获取的公司信息的时间是否是在一天以内
            string companyInfoCache = dataDictionaryService.GetDataDictionaryValueByName("cache_purchase_company_info");
            // Stays null when the entry is blank, which makes the freshness check below fall
            // through to the remote.
            DataCache dataCache = null;

            //检查上一次获取的值是否存在，且过期时间是否小于一天，如果满足则从本地缓存中读取
            if (!string.IsNullOrWhiteSpace(companyInfoCache))
            {
                // Undoes the outer Base64 layer written at the end of this method; the inner
                // DataValue is decoded separately below.
                string dataCacheJson = CommonUtils.ConvertStringFromBase64(companyInfoCache);
                // JsonConvert returns null for a JSON null, which is also treated as no cache.
                dataCache = JsonConvert.DeserializeObject<DataCache>(dataCacheJson);
            }

            // Fresh means less than one day since AddTime: an entry written 23 hours ago is used,
            // and one written 25 hours ago triggers a new remote call. A future AddTime gives a
            // negative span and also counts as fresh.
            if (dataCache != null && DateTime.Now.Subtract(dataCache.AddTime) < TimeSpan.FromDays(1))
            {
                // Decodes the inner layer written when the cache entry was built.
                string companyInfoValue = CommonUtils.ConvertStringFromBase64(dataCache.DataValue);
                PurchaserCompanyInfoDto purchaserCompanyInfoDto1 = JsonConvert.DeserializeObject<PurchaserCompanyInfoDto>(companyInfoValue);
                // Entries are written only on the success path below, so the cached DTO carries
                // Code 1000 and the address codes that were split at that time.
                return purchaserCompanyInfoDto1;
            }
            //如果过期了，重新获取数据，并将本次获取的数据做本地缓存
            //如果没有，则做本地缓存

            PurchaserCompanyInfoDto purchaserCompanyInfoDto = new PurchaserCompanyInfoDto();
            // Reached when there is no cache entry, the entry has expired, or it cannot be read.
            ResponseEntity<RemoteModel<PurchaserCompanyInfoRM>> responseEntity = purchaserRemote.GetPurchaserCompanyInfo();
            // A transport failure returns 1500 and leaves any old cache entry untouched.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                purchaserCompanyInfoDto.Code = 1500;
                purchaserCompanyInfoDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return purchaserCompanyInfoDto;
            }
            RemoteModel<PurchaserCompanyInfoRM> remoteModel = responseEntity.Body;
            PurchaserCompanyInfoRM purchaserCompanyInfoRM = remoteModel.Data;

            // Set whenever a body arrived, without checking the remote's code.
            purchaserCompanyInfoDto.Code = 1000;

            // When Data is null, nothing is cached, so the next call goes to the remote again.
            if (purchaserCompanyInfoRM != null)
            {
                purchaserCompanyInfoDto.CompanyName = purchaserCompanyInfoRM.CompanyName;
                purchaserCompanyInfoDto.CompanyContact = purchaserCompanyInfoRM.CompanyContact;
                purchaserCompanyInfoDto.CompanyPhone = purchaserCompanyInfoRM.CompanyPhone;
                purchaserCompanyInfoDto.CompanyDetailAddress = purchaserCompanyInfoRM.CompanyDetailAddress;
                purchaserCompanyInfoDto.CompanyPhoto = purchaserCompanyInfoRM.CompanyPhoto;
                if (!string.IsNullOrWhiteSpace(purchaserCompanyInfoRM.CompanyAddress))
                {
                    // Splits a slash-separated value by position: "p/c/d" gives ProvinceCode "p",
                    // CityCode "c" and DistrictCode "d", while a single part sets only
                    // ProvinceCode.
                    string[] address = purchaserCompanyInfoRM.CompanyAddress.Split('/');
                    if (address != null && address.Length > 0)
                    {
                        // Every part after the second overwrites DistrictCode, so "a/b/c/d" ends
                        // with DistrictCode "d".
                        for (int i = 0; i < address.Length; i++)
                        {
                            if (i == 0)
                            {
                                purchaserCompanyInfoDto.ProvinceCode = address[i];
                            }
                            else if (i ==1)
                            {
                                purchaserCompanyInfoDto.CityCode = address[i];
                            }
                            else
                            {
                                purchaserCompanyInfoDto.DistrictCode = address[i];
                            }


                        }

                    }
                }
                //将获取的数据缓存到本地
                dataCache = new DataCache();
                // The one-day window is measured from this moment.
                dataCache.AddTime = DateTime.Now;
                // Serialized after Code and the address codes are set, so a later cache hit
                // returns the same shape as this fresh result.
                dataCache.DataValue = CommonUtils.ConvertBase64String(JsonConvert.SerializeObject(purchaserCompanyInfoDto));
                // The DataCache is wrapped in a second Base64 layer, matching the two decoding
                // steps at the top of the method.
                string companyInfoCache1 = CommonUtils.ConvertBase64String(JsonConvert.SerializeObject(dataCache));

                // Written under the same name that is read at the start of the method; the two
                // names must stay identical or the cache never hits.
                dataDictionaryService.AddDataDictionary("cache_purchase_company_info", companyInfoCache1);
            }
            return purchaserCompanyInfoDto;
        }
        #endregion 获取采购商公司信息

        #region 采购商注册
        /// <summary>
        /// 采购商注册
        /// </summary>
        /// <param name="phone">注册手机号</param>
        /// <param name="validCode">注册手机获取的验证码</param>
        ///<param name="password">注册的密码</param>
        /// <param name="confirmPassword">确认密码</param>
        /// <returns></returns>
        public RegisterDto Register(string phone, string validCode, string password,string confirmPassword)
        {
            // Only Code and Mistake are filled; the remote's Data is not read.
            RegisterDto registerDto = new RegisterDto();
            // All four values are forwarded unchanged; comparing password with confirmPassword and
            // checking validCode are left to the remote.
            ResponseEntity<RemoteModel<object>> responseEntity = purchaserRemote.Register(phone, validCode, password, confirmPassword);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                registerDto.Code = 1500;
                registerDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return registerDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // Unlike the other commands, the message here always starts with a fixed
            // registration-failure prefix.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                registerDto.Code = remoteModel.Code;
                registerDto.Mistake = "注册失败 ";
                // The remote's reason is appended only when it is not blank; otherwise just the
                // prefix is returned.
                if (!string.IsNullOrWhiteSpace(remoteModel.Mistake))
                {
                    registerDto.Mistake = registerDto.Mistake + "原因：" + remoteModel.Mistake;
                }
                return registerDto;
            }
            // Reached only on code 1000, with Mistake left at its default.
            registerDto.Code = remoteModel.Code;
            return registerDto;
        }
        #endregion 采购商注册

        #region 获取账户注册验证码
        /// <summary>
        /// 获取账户注册验证码
        /// </summary>
        /// <param name="phone">注册手机号</param>
        /// <returns></returns>
        public BaseDto GetRegisterValidCode(string phone)
        {
            // Same flow as the phone-book commands: 1500 for a transport failure, the remote's
            // code and message for a rejection.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = purchaserRemote.GetRegisterValidCode(phone);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 获取账户注册验证码

        #region 获取忘记密码验证码
        /// <summary>
        /// 获取忘记密码验证码
        /// </summary>
        /// <param name="phone">注册手机号</param>
        /// <returns></returns>
        public BaseDto GetForgetPasswordValidCode(string phone)
        {
            // Identical in shape to GetRegisterValidCode and differs only in the remote method it
            // calls.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = purchaserRemote.GetForgetPasswordValidCode(phone);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 获取忘记密码验证码

        #region 解除锁定界面
        /// <summary>
        /// 解除锁定界面
        /// </summary>
        /// <param name="password">账户登录密码</param>
        /// <returns></returns>
        public BaseDto UnLockScreen(string password)
        {
            // The password is forwarded as given; whether it matches is decided entirely by the
            // remote's code.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> responseEntity = purchaserRemote.UnLockScreen(password);
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed|| responseEntity.Body ==null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = responseEntity.Body;
            // Any code other than 1000 returns the remote's code and message, so the caller should
            // treat only 1000 as unlocked.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion 解除锁定界面
    }
}
