/*
 * Handles sign-in by password or by phone code, password recovery, requests for a login code, and
 * a username remembered on the local side. On code 1000 the login methods store the returned token
 * on the LoginDto and also add it as a global "token" header through RemoteHeader. Failed logins
 * report the remote code with a fixed login-failed text, plus the remote reason when there is one.
 * Transport failures report 1500. The remembered user is kept through IDataDictionaryService under
 * one fixed key as Base64-encoded JSON; RememberUser writes it, GetRememberUser reads it and
 * ClearRememberUser deletes it.
 */
using Syteria.Biz.Dto;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Factory;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(IAuthenticationService))]
    public class AuthenticationService : IAuthenticationService
    {
        private IAuthenticationRemote authenticationRemote;
        private IDataDictionaryService dataDictionaryService;
        public AuthenticationService(IAuthenticationRemote authenticationRemote, IDataDictionaryService dataDictionaryService)
        {
            this.authenticationRemote = authenticationRemote;
            this.dataDictionaryService = dataDictionaryService;
        }

        /// <summary>
        /// Logs in with a phone number and a validation code, and shares the token handling used by
        /// Login.
        /// </summary>
        public LoginDto LoginByCode(string phone, string validateCode)
        {
            var resultDto = new LoginDto();

            var httpResult = authenticationRemote.LoginByCode(phone, validateCode);

            if (httpResult == null || httpResult.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            if (httpResultBody == null || httpResultBody.Code != 1000)
            {
                resultDto.Code = httpResultBody.Code;
                // The message starts with a fixed login-failed text, and the remote reason is
                // appended only when it is not blank.
                resultDto.Mistake = "登录失败";
                if (!string.IsNullOrWhiteSpace(httpResultBody.Mistake))
                {
                    resultDto.Mistake += "原因：" + httpResultBody.Mistake;
                }
            }
            else
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Token = httpResultBody.Data;
                // The header is added only on success; this method does not touch it when the
                // login fails.
                RemoteHeader.AddGlobalHeader("token", resultDto.Token);
            }

            return resultDto;
        }

        public FindPasswordDto FindPassword(string phone, string validCode, string password, string confirmPassword)
        {
            var resultDto = new FindPasswordDto();

            var httpResult = authenticationRemote.FindPassword(phone,validCode,password,confirmPassword);

            // Unlike the other methods, a missing body is not treated as a transport failure here;
            // it falls through to the next check and is reported there.
            if (httpResult == null || httpResult.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            if (httpResultBody == null || httpResultBody.Code != 1000)
            {
                // A missing body gets code 1200; a body that is present keeps its own code, so a
                // remote code of 1300 comes back as 1300 with the reason appended.
                resultDto.Code = httpResultBody == null ? 1200 : httpResultBody.Code;
                resultDto.Mistake = "找回失败 ";
                if (httpResultBody != null && !string.IsNullOrWhiteSpace(httpResultBody.Mistake))
                {
                    resultDto.Mistake += "原因：" + httpResultBody.Mistake;
                }
                return resultDto;
            }
            else
            {
                resultDto.Code = httpResultBody.Code;
            }

            return resultDto;
        }

        public LoginDto Login(string username, string password)
        {
            var resultDto = new LoginDto();

            var httpResult = authenticationRemote.Login(username, password);

            // The transport checks are delegated to DtoExtension.HandleHttpDtoByHttp here; when it
            // returns true the method stops and returns resultDto as that helper left it.
            if (DtoExtension.HandleHttpDtoByHttp(resultDto, httpResult, ""))
            {
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            if (httpResultBody == null || httpResultBody.Code != 1000)
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Mistake = "登录失败";
                if (!string.IsNullOrWhiteSpace(httpResultBody.Mistake))
                {
                    resultDto.Mistake += "原因：" + httpResultBody.Mistake;
                }
            }
            else
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Token = httpResultBody.Data;
                RemoteHeader.AddGlobalHeader("token", resultDto.Token);
            }

            return resultDto;
        }

        /// <summary>
        /// Resolves the dictionary service through ServiceFactory instead of the injected field,
        /// then undoes RememberUser's encoding: Base64 to UTF-8 text to JSON to RememberUserDto. It
        /// returns null when no value or only a blank value is stored.
        /// </summary>
        public RememberUserDto GetRememberUser()
        {
            var dataDictionaryService= ServiceFactory.GetSerivce<IDataDictionaryService>();
            string value = dataDictionaryService.GetDataDictionaryValueByName("data_value_remember_user");
            if (!string.IsNullOrWhiteSpace(value))
            {
                string dataStr = Encoding.UTF8.GetString(Convert.FromBase64String(value));
                RememberUserDto dto = Newtonsoft.Json.JsonConvert.DeserializeObject<RememberUserDto>(dataStr);
                return dto;
            }            

            return null;
        }

        public void RememberUser(string username)
        {
            RememberUserDto dto = new RememberUserDto();
            dto.Username = username;
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(dto);
            // Saved under the same key that GetRememberUser reads and ClearRememberUser deletes;
            // only Username is set on the stored DTO.
            dataDictionaryService.AddDataDictionary("data_value_remember_user", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
        }

        public void ClearRememberUser()
        {
            dataDictionaryService.RemoveDataDictionary("data_value_remember_user");
        }

        /// <summary>
        /// Asks the remote to send a login code to phoneNumber. Only Code and, on failure, Mistake
        /// are returned; nothing else from the body reaches the caller.
        /// </summary>
        public BaseDto GetLoginValidCode(string phoneNumber)
        {
            var resultDto = new BaseDto();

            var httpResult = authenticationRemote.SendLoginValidCode(phoneNumber);

            if (httpResult == null || httpResult.HttpStatusCode == HttpStatusCode.RequestTimeout || httpResult.HttpStatusCode == HttpStatusCode.ExpectationFailed || httpResult.Body == null)
            {
                resultDto.Code = 1500;
                resultDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return resultDto;
            }

            var httpResultBody = httpResult.Body;
            if (httpResultBody == null || httpResultBody.Code != 1000)
            {
                resultDto.Code = httpResultBody.Code;
                resultDto.Mistake = httpResultBody.Mistake;
                return resultDto;
            }
            else
            {
                // On success only Code is copied, so any success message from the remote is not
                // passed on.
                resultDto.Code = httpResultBody.Code;
                return resultDto;
            }
        }
    }
}
