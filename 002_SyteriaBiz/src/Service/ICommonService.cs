using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface ICommonService
    {
        /// <summary>
        /// 获取基础数据放入缓存
        /// </summary>
        void CacheCommonData();

        /// <summary>
        /// 已插入的付款方式
        /// </summary>
        /// <returns></returns>
        RemoteCollection<PayTypeDto> GetCurrentPayTypes();

        /// <summary>
        /// 获取支出类型
        /// </summary>
        /// <returns></returns>
        RemoteCollection<AccountTypeDto> GetAccountTypes();

        /// <summary>
        /// 获取品种
        /// </summary>
        /// <returns></returns>
        RemoteCollection<FarmTypeDto> GetFarmTypes();

        /// <summary>
        /// 获取归属用户的规格
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SpecificationDto> GetCurrentNetGarlicSpec();

        /// <summary>
        /// 获取归属用户的规格
        /// </summary>
        /// <returns></returns>
        RemoteCollection<SpecificationDto> GetCurrentRawGarlicSpec();

        /// <summary>
        /// 获取当前用户的单头规格
        /// </summary>
        /// <returns></returns>
        RemoteCollection<double> GetUserSingleVolume();

        /// <summary>
        /// 获取当前的账款类型
        /// </summary>
        /// <returns></returns>
        DataDto<string> GetCurrentAccountType();

        /// <summary>
        /// 获取当前的规格价格关系
        /// </summary>
        /// <returns></returns>
        DataDto<string> GetCurrentSpecGroup();

        /// <summary>
        /// 获取打印页数
        /// </summary>
        /// <returns></returns>
        DataDto<long> GetCurrentPrintPageCount();

        /// <summary>
        /// 获取锁屏时间
        /// </summary>
        /// <returns></returns>
        DataDto<long> GetCurrentLockScreenTime();

        /// <summary>
        /// 获取省列表
        /// </summary>
        /// <returns></returns>
        RemoteCollection<RegionDto> GetProvince();

        /// <summary>
        /// 根据省获取市列表
        /// </summary>
        /// <param name="cityCode">省代码</param>
        /// <returns></returns>
        RemoteCollection<RegionDto> GetCity(string cityCode);

        /// <summary>
        /// 根据市获取区县列表
        /// </summary>
        /// <param name="districtCode">市代码</param>
        /// <returns></returns>
        RemoteCollection<RegionDto> GetDistrict(string districtCode);

        /// <summary>
        /// 获取打印机信息
        /// </summary>
        /// <returns></returns>
        PrinterInfoDto GetLocalPrinter();
    }
}
