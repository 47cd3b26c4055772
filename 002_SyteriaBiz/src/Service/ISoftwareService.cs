/*
 * Declares a one-method contract: getLatest takes no arguments and returns a SoftwareVersionDto.
 */
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface ISoftwareService
    {
        /// <summary>
        /// 获取最新版本
        /// </summary>
        SoftwareVersionDto getLatest();
    }
}
