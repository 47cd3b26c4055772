using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 供应商接口
    /// </summary>
    public interface IShipperService
    {
        /// <summary>
        /// 获取全部供应商
        /// </summary>
        /// <param name="shipperName">供应商名称</param>
        /// <param name="enabled">供应商状态</param>
        RemoteCollection<ShipperDto> GetShippers(string shipperName = null, bool? enabled = null);

        /// <summary>
        /// 供应商列表
        /// </summary>
        /// <param name="shipperName">供应商名称</param>
        /// <param name="enabled">供应商状态</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数量</param>
        ListPageDto<ShipperDto> GetShipperByPage(string shipperName, bool? enabled, int pageIndex, int pageSize);

        /// <summary>
        /// 获取供应商
        /// </summary>
        /// <param name="id">供应商ID</param>
        ShipperDto GetShipper(long id);

        /// <summary>
        /// 新建供应商
        /// </summary>
        /// <param name="shipperName">供应商名称</param>
        /// <param name="phone">联系方式</param>
        /// <param name="address">供应商地址</param>
        /// <param name="enabled">供应商状态</param>
        BaseDto CreateShipper(string shipperName, string phone, string address, bool enabled);

        /// <summary>
        /// 编辑供应商
        /// </summary>
        /// <param name="id">供应商ID</param>
        /// <param name="shipperName">供应商名称</param>
        /// <param name="phone">联系方式</param>
        /// <param name="address">供应商地址</param>
        /// <param name="enabled">供应商状态</param>
        BaseDto ModifyShipper(long id, string shipperName, string phone, string address, bool enabled);

        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="id">供应商ID</param>
        BaseDto DeleteShipper(long id);
    }
}
