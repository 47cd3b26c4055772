/*
 * Provides an extension that marks a dto as failed when a remote call gave no usable response, and
 * returns whether it did so.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using System.Net;

namespace Syteria.Biz.Dto
{
    public static class DtoExtension
    {
        /// <summary>
        /// HTTP请求失败（无响应、超时、请求异常或无响应内容）时，给dto填入1500和错误信息并返回true
        /// </summary>
        /// <param name="dto">返回给界面的Dto</param>
        /// <param name="responseEntity">远程请求的结果</param>
        /// <param name="mistakePrefix">错误信息前缀</param>
        public static bool HandleHttpDtoByHttp<T>(this IBaseDto dto, ResponseEntity<RemoteModel<T>> responseEntity, string mistakePrefix)
        {
            // Only four cases count: a null entity, status 408, status 417, or a null body. Any
            // other status, such as 500 with a body, returns false and leaves the dto unchanged.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = mistakePrefix + "HTTP请求失败。原因：可能是网络不稳定";
                return true;
            }
            return false;
        }
    }
}
