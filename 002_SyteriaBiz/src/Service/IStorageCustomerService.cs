using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 客户管理 接口
    /// </summary>
    public interface IStorageCustomerService
    {
        /// <summary>
        /// 根据客户名称模糊查询客户列表
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="customName">客户名称</param>
        /// <param name="sObtainCount">开始分割数</param>
        /// <param name="eObtainCount">结束分割数</param>
        RemoteCollection<StorageCustomerDto> GetAll(string sTime, string eTime, string customName, long sObtainCount, long eObtainCount);

        /// <summary>
        /// 客户分页数据
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="sName">客户名称</param>
        /// <param name="sBizCount">确认入库次数开始数</param>
        /// <param name="eBizCount">确认入库次数结束数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示</param>
        ListPageDto<StorageCustomerDto> GetAllByPage(string sTime, string eTime, string sName, long sBizCount, long eBizCount, int pageIndex, int pageSize);

        /// <summary>
        /// 获取客户详情
        /// </summary>
        /// <param name="id">客户code</param>
        StorageCustomerDto GetStorageCustomer(long id);

        /// <summary>
        /// 新建客户
        /// </summary>
        /// <param name="customName">客户名称</param>
        /// <param name="phone">联系方式</param>
        /// <param name="description">备注</param>
        BaseDto CreateStorageCustomer(string customName,string phone,string description);

        /// <summary>
        /// 编辑客户管理
        /// </summary>
        /// <param name="id">客户ID</param>
        /// <param name="customName">客户名称</param>
        /// <param name="phone">联系方式</param>
        /// <param name="description">备注</param>
        BaseDto ModifyStorageCustomer(long id,string customName,string phone,string description);

        /// <summary>
        /// 删除客户管理
        /// </summary>
        /// <param name="id">客户ID</param>
        BaseDto RemoveStorageCustomer(long id);
    }
}
