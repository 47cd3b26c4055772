using System.Linq;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Manage
{
    /// <summary>
    /// 管理的工作(G1–G4)：收购商、农户、冷库客户、买货方的新增、修改、查找与删除，经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class ManageTests
    {
        [Fact]
        public void Shippers()
        {
            StandIn.Login();
            var shipper = ServiceFactory.GetSerivce<IShipperService>();
            Assert.True(shipper.CreateShipper("老王", "13900001111", "金乡", true).Flag);
            Assert.True(shipper.CreateShipper("老李", "", "", true).Flag);
            long id = shipper.GetShipperByPage("老王", null, 1, 30).Data.Single().Id;
            Assert.True(shipper.ModifyShipper(id, "老王", "13900002222", "鱼台", false).Flag);
            var row = shipper.GetShipper(id);
            Assert.Equal(new object[] { "13900002222", "鱼台", false }, new object[] { row.PhoneNumber, row.Address, row.Enabled });
            Assert.Equal("老王", shipper.GetShipperByPage("", false, 1, 30).Data.Single().Name);
            Assert.True(shipper.DeleteShipper(id).Flag);
            Assert.Equal("老李", shipper.GetShipperByPage("", null, 1, 30).Data.Single().Name);
            //四个编辑对话框保存前都这样检查手机号
            Assert.True(CheckUtils.CheckPhone("13900002222"));
            Assert.False(CheckUtils.CheckPhone("1390000"));
        }

        [Fact]
        public void Farmers()
        {
            StandIn.Login();
            var farmer = ServiceFactory.GetSerivce<IFarmerService>();
            Assert.True(farmer.CreateFarmer("张三", "13900001111", "老客户").Flag);
            Assert.True(farmer.CreateFarmer("李四", "", "").Flag);
            long id = farmer.GetAllByPage("", "", "张三", -1, -1, 1, 30).Data.Single().Id;
            Assert.True(farmer.ModifyFarmer(id, "张三丰", "13900002222", "").Flag);
            Assert.Equal("13900002222", farmer.GetFarmer(id).PhoneNumber);
            Assert.True(farmer.RemoveFarmer(id).Flag);
            Assert.Equal("李四", farmer.GetAllByPage("", "", "", -1, -1, 1, 30).Data.Single().Name);
        }

        [Fact]
        public void StorageCustomers()
        {
            StandIn.Login();
            var custom = ServiceFactory.GetSerivce<IStorageCustomerService>();
            Assert.True(custom.CreateStorageCustomer("王五", "13900001111", "").Flag);
            Assert.True(custom.CreateStorageCustomer("赵六", "", "").Flag);
            long id = custom.GetAllByPage("", "", "王五", -1, -1, 1, 30).Data.Single().Id;
            Assert.True(custom.ModifyStorageCustomer(id, "王五", "13900002222", "冷库A").Flag);
            var row = custom.GetStorageCustomer(id);
            Assert.Equal(new[] { "13900002222", "冷库A" }, new[] { row.CustomPhone, row.Description });
            Assert.True(custom.RemoveStorageCustomer(id).Flag);
            Assert.Equal("赵六", custom.GetAllByPage("", "", "", -1, -1, 1, 30).Data.Single().CustomName);
        }

        [Fact]
        public void Buyers()
        {
            StandIn.Login();
            var buyer = ServiceFactory.GetSerivce<IBuyerService>();
            Assert.True(buyer.CreateBuyer("金乡蒜业", "13900001111", "").Flag);
            Assert.True(buyer.CreateBuyer("鱼台蒜行", "", "").Flag);
            long id = buyer.GetAll("", "", "金乡", -1, -1).Single().Id;
            Assert.True(buyer.ModifyBuyer(id, "金乡蒜业", "", "常客").Flag);
            Assert.Equal("常客", buyer.GetBuyer(id).Description);
            Assert.True(buyer.RemoveBuyer(id).Flag);
            Assert.Equal("鱼台蒜行", buyer.GetAll("", "", "", -1, -1).Single().Name);
        }
    }
}
