using System.Collections.Generic;
using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Manage
{
    /// <summary>
    /// 管理的工作：收购商、农户、冷库客户、买货方的新增、修改、查找与删除，经ServiceFactory连到业务服务器替身；
    /// 交易次数、重量、金额(冷库客户为入库次数)来自写着他们姓名的单子，交易次数的范围(1-10)也按它筛选
    /// </summary>
    [Collection(StandIn.Collection)]
    public class ManageTests
    {
        [Fact]
        public void Shippers()
        {
            StandIn.Login();
            var shipper = ServiceFactory.GetSerivce<IShipperService>();
            // The last argument is Enabled: GetShipperByPage with null lists shippers in both
            // states, and with false only the disabled ones.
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
            // An 11-digit number passes and a 7-digit one fails.
            Assert.False(CheckUtils.CheckPhone("1390000"));
        }

        [Fact]
        public void Farmers()
        {
            StandIn.Login();
            var farmer = ServiceFactory.GetSerivce<IFarmerService>();
            Assert.True(farmer.CreateFarmer("张三", "13900001111", "老客户").Flag);
            Assert.True(farmer.CreateFarmer("李四", "", "").Flag);
            var order = new CreateRawGarlicPurchaseOrderDto { ShipperId = -1, ShipperName = "老王", FarmerName = "张三", FarmTypeId = 1, OrderTime = "2024-05-01 08:00:00", SerialNumber = "S1" };
            order.RawGarlicPurchaseOrderItemList.Add(new CreateRawGarlicPurchaseOrderItemDto { SpecificationId = 101, SpecificationName = "大蒜", NetVolume = 500, UnitPrice = 2 });
            Assert.True(ServiceFactory.GetSerivce<IRawGarlicService>().CreatePurchaseOrder(order).Flag);
            var traded = farmer.GetAllByPage("", "", "", 1, 10, 1, 30).Data.Single();
            // One order of net volume 500 at price 2 gives 1 trade, volume 500 and money 1000.
            Assert.Equal(new object[] { "张三", 1L, 500d, 1000d }, new object[] { traded.Name, traded.BizCount, traded.BizVolume, traded.BizMoney });
            //交易时间是单子的时间：范围里有单子的才列出，结束日期包括那一整天
            Assert.Equal("张三", farmer.GetAllByPage("2024/05/01", "2024/05/01", "", -1, -1, 1, 30).Data.Single().Name);
            // The next day's range holds no order, so the farmer drops out.
            Assert.Empty(farmer.GetAllByPage("2024/05/02", "2024/05/02", "", -1, -1, 1, 30).Data);
            long id = farmer.GetAllByPage("", "", "张三", -1, -1, 1, 30).Data.Single().Id;
            Assert.True(farmer.ModifyFarmer(id, "张三丰", "13900002222", "").Flag);
            Assert.Equal("13900002222", farmer.GetFarmer(id).PhoneNumber);
            Assert.True(farmer.RemoveFarmer(id).Flag);
            // After the removal only the second farmer is listed, although the order naming the
            // first one still exists.
            Assert.Equal("李四", farmer.GetAllByPage("", "", "", -1, -1, 1, 30).Data.Single().Name);
        }

        [Fact]
        public void StorageCustomers()
        {
            StandIn.Login();
            var custom = ServiceFactory.GetSerivce<IStorageCustomerService>();
            Assert.True(custom.CreateStorageCustomer("王五", "13900001111", "").Flag);
            Assert.True(custom.CreateStorageCustomer("赵六", "", "").Flag);
            // One item of 10 pieces at 50 each gives an obtain volume of 500 from a single obtain.
            var item = new CreateStorageOrderObtainItemDto { StorageId = 1, StorageName = "A1", ProductSpecId = 1, ProductSpecName = "5cm", ProductUnit = "件", ObtainAmount = 10, ObtainSingleVolume = 50 };
            Assert.True(ServiceFactory.GetSerivce<IStorageObtainService>().CreateStorageObtain(new CreateStorageOrderObtainDto { StorageCustomName = "王五", ObtainTime = "2024-03-01", StorageOrderObtainItemDtoList = new List<CreateStorageOrderObtainItemDto> { item } }).Flag);
            var stored = custom.GetAllByPage("", "", "", 1, 10, 1, 30).Data.Single();
            Assert.Equal(new object[] { "王五", 1L, 500d }, new object[] { stored.CustomName, stored.ObtainCount, stored.ObtainVolume });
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
            var sale = new CreateNetGarlicSaleOrderDto { ShipperId = 1, ShipperName = "老王", BuyerName = "金乡蒜业", FarmTypeId = 1, OrderTime = "2024-05-02 08:00:00", SerialNumber = "S2" };
            sale.NetGarlicSaleOrderItemList.Add(new CreateNetGarlicSaleOrderItemDto { SpecificationId = 15000, SpecificationName = "5.0公分", Amount = 10, SingleVolume = 20, UnitPrice = 4 });
            Assert.True(ServiceFactory.GetSerivce<INetGarlicService>().CreateSaleOrder(sale).Flag);
            // GetAll takes the same filters as GetAllByPage but without paging, and returns the
            // list itself.
            var traded = buyer.GetAll("", "", "", 1, 10).Single();
            // 10 pieces of 20 give volume 200, and at price 4 money 800.
            Assert.Equal(new object[] { "金乡蒜业", 1L, 200d, 800d }, new object[] { traded.Name, traded.BizCount, traded.BizVolume, traded.BizMoney });
            // The name filter matches part of a name, so the first two characters are enough to
            // find the buyer.
            long id = buyer.GetAll("", "", "金乡", -1, -1).Single().Id;
            Assert.True(buyer.ModifyBuyer(id, "金乡蒜业", "", "常客").Flag);
            Assert.Equal("常客", buyer.GetBuyer(id).Description);
            Assert.True(buyer.RemoveBuyer(id).Flag);
            Assert.Equal("鱼台蒜行", buyer.GetAll("", "", "", -1, -1).Single().Name);
        }
    }
}
