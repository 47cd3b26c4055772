using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Stubs.Server;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Purchase
{
    /// <summary>
    /// 净蒜购销：开票前的会员检查只由测试代码设为已开通
    /// </summary>
    [Collection(StandIn.Collection)]
    public class NetGarlicTests
    {
        /// <summary>
        /// 开票对话框的形状：每个规格一行(每件重量已按设置填好)，只有5.0公分填了件数和零头
        /// </summary>
        private static CreateNetGarlicPurchaseOrderDto Purchase(string farmer, long shipperId, long amount, double singleVolume, double unitPrice)
        {
            var dto = new CreateNetGarlicPurchaseOrderDto { ShipperId = shipperId, ShipperName = "老王", FarmerName = farmer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-01 08:00:00", SerialNumber = "S001" };
            // Every spec of the default table gets a line so the DTO matches the dialog. With
            // amount 10, singleVolume 20 and the remnant 5 on the 15000 line, the order's volume
            // comes out as 10×20+5 = 205, while the other lines contribute 0.
            foreach (var spec in DataConstants.DefaultNetGarlicSpecDictionary)
                dto.NetGarlicPurchaseOrderItemList.Add(new CreateNetGarlicPurchaseOrderItemDto { SpecificationId = spec.Value, SpecificationName = spec.Key, Amount = spec.Value == 15000 ? amount : 0, SingleVolume = singleVolume, RemnantVolume = spec.Value == 15000 ? 5 : 0, UnitPrice = unitPrice });
            return dto;
        }

        private static CreateNetGarlicSaleOrderDto Sale(string buyer, long shipperId, long amount)
        {
            var dto = new CreateNetGarlicSaleOrderDto { ShipperId = shipperId, ShipperName = "老王", BuyerName = buyer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-02 08:00:00", SerialNumber = "S002" };
            // Sale lines use a fixed 20 per piece and a price of 4 with no remnant, so amount 10
            // gives a volume of 200 and a total price of 200×4 = 800.
            foreach (var spec in DataConstants.DefaultNetGarlicSpecDictionary)
                dto.NetGarlicSaleOrderItemList.Add(new CreateNetGarlicSaleOrderItemDto { SpecificationId = spec.Value, SpecificationName = spec.Key, Amount = spec.Value == 15000 ? amount : 0, SingleVolume = 20, RemnantVolume = 0, UnitPrice = 4 });
            return dto;
        }

        /// <summary>
        /// 开票与修改都先经会员检查：Opened == 1 时客户端只显示购买会员的对话框
        /// </summary>
        private static void Member()
        {
            var member = ServiceFactory.GetSerivce<IMemberCenterService>();
            Assert.Equal(1, member.Check().Opened);
            // Paid is static on the server type, so it stays set across tests until a finally
            // block clears it.
            SyteriaServer.Paid = true;
            Assert.Equal(0, member.Check().Opened);
        }

        [Fact]
        public void PurchaseOrders()
        {
            // Login registers a new account, so only this test's orders are visible and the Single
            // checks are exact.
            StandIn.Login();
            try
            {
                Member();
                var net = ServiceFactory.GetSerivce<INetGarlicService>();
                Assert.True(net.CreatePurchaseOrder(Purchase("张三", 1, 10, 20, 3)).Flag);
                Assert.True(net.CreatePurchaseOrder(Purchase("李四", 2, 5, 30, 2)).Flag);
                // The seventh argument "1" must narrow the list to 张三's ShipperId 1 order, whose
                // volume is 10×20+5 = 205.
                var order = net.GetPurchaseOrder("", "", "", "", "", "", "1", "", 1).ListPage.Data.Single();
                Assert.Equal(205, order.TotalVolume);
                // Single volumes come back as distinct values across orders, one 20 and one 30;
                // OrderBy makes the comparison independent of the server's order.
                Assert.Equal(new double[] { 20, 30 }, net.GetPurchaseSingleVolume("", "").OrderBy(v => v));
                // With two orders and one order per page, page 2 holds exactly one.
                Assert.Single(net.GetPurchaseOrderPage("", "", "", "", "", "", "", "", 2, 1).Data);
                Assert.Equal("张三", net.GetPurchaseOrder("", "", "张三", "", "", "", "", "", 1).ListPage.Data.Single().FarmerName);
                // The sixth argument filters by single volume: "30" keeps only 李四's order.
                Assert.Equal("李四", net.GetPurchaseOrder("", "", "", "", "", "30", "", "", 1).ListPage.Data.Single().FarmerName);

                //详情里当前规格表的每个规格一行，没填的是Id为0的空行；编辑时填上的得到自己的Id
                var detail = net.GetPurchaseOrderDetail(order.Id);
                // Detail rows follow the default spec table in its order, including specs the
                // order never filled.
                Assert.Equal(DataConstants.DefaultNetGarlicSpecDictionary.Values, detail.NetGarlicPurchaseOrderItemList.Select(l => l.SpecificationId));
                // Exactly one row carries a stored Id: the 15000 line created above.
                var line = detail.NetGarlicPurchaseOrderItemList.Single(l => l.Id != 0);
                var modify = new ModifyNetGarlicPurchaseOrderDto { Id = order.Id, ShipperId = 1, ShipperName = "老王", FarmerName = "张三丰", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-01 08:00:00" };
                // The existing line keeps its Id and is rewritten to 8×20 = 160.
                modify.NetGarlicPurchaseOrderItemList.Add(new ModifyNetGarlicPurchaseOrderItemDto { Id = line.Id, SpecificationId = 15000, SpecificationName = "5.0公分", Amount = 8, SingleVolume = 20, RemnantVolume = 0, UnitPrice = 3 });
                // Id 0 marks a new line, stored under spec 15500 as 2×25 = 50.
                modify.NetGarlicPurchaseOrderItemList.Add(new ModifyNetGarlicPurchaseOrderItemDto { Id = 0, SpecificationId = 15500, SpecificationName = "5.5公分", Amount = 2, SingleVolume = 25, RemnantVolume = 0, UnitPrice = 4 });
                Assert.True(net.ModifyNetGarlicPurchaseOrder(modify).Flag);
                Assert.Equal("张三丰", net.GetPurchaseOrderDetail(order.Id).FarmerName);
                //按规格筛选：只有有该规格的单子，单子里只有该规格的行
                var added = net.GetPurchaseOrder("", "", "", "", "15500", "", "", "", 1).ListPage.Data.Single().NetGarlicPurchaseOrderItemList.Single();
                // Only the 15500 line comes back, so its volume is 2×25 = 50 and it now has its
                // own Id.
                Assert.Equal(50, added.Volume);
                Assert.NotEqual(0, added.Id);

                Assert.True(net.RemovePurchaseOrderItem(line.Id).Flag);
                // Removing the 15000 line leaves only the added line's 50 in the total.
                Assert.Equal(50, net.GetPurchaseOrderDetail(order.Id).TotalVolume);
                Assert.True(net.RemovePurchaserOrder(order.Id).Flag);
                // After the whole order is deleted, only 李四's order remains.
                Assert.Equal("李四", net.GetPurchaseOrder("", "", "", "", "", "", "", "", 1).ListPage.Data.Single().FarmerName);
            }
            finally
            {
                // Reset here even when an assert fails, because Paid is shared by every test in
                // the collection.
                SyteriaServer.Paid = false;
            }
        }

        [Fact]
        public void SaleOrders()
        {
            StandIn.Login();
            try
            {
                Member();
                var net = ServiceFactory.GetSerivce<INetGarlicService>();
                Assert.True(net.CreateSaleOrder(Sale("赵六", 1, 10)).Flag);
                Assert.True(net.CreateSaleOrder(Sale("钱七", 2, 5)).Flag);
                // Buyer filter 赵六, page 1, size 30; 10×20 at price 4 gives the 800 checked next.
                var order = net.GetSaleOrder("", "", "", "赵六", "", "", "", "", "", 1, 30).ListPage.Data.Single();
                Assert.Equal(800, order.TotalPrice);
                // Two orders at one per page, so page 2 has exactly one row.
                Assert.Single(net.GetSaleOrderPage("", "", "", "", "", "", "", "", "", 2, 1).Data);

                var line = net.GetSaleOrderDetail(order.Id).NetGarlicSaleOrderItemList.Single(l => l.Id != 0);
                var modify = new ModifyNetGarlicSaleOrderDto { Id = order.Id, ShipperId = 1, ShipperName = "老王", BuyerName = "赵六", BuyerPhone = "13900001111", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-02 08:00:00" };
                // Same line Id with the amount raised to 12; only the header's BuyerPhone is
                // checked afterwards.
                modify.NetGarlicSaleOrderItemList.Add(new ModifyNetGarlicSaleOrderItemDto { Id = line.Id, SpecificationId = 15000, SpecificationName = "5.0公分", Amount = 12, SingleVolume = 20, RemnantVolume = 0, UnitPrice = 4 });
                Assert.True(net.ModifySaleOrder(modify).Flag);
                Assert.Equal("13900001111", net.GetSaleOrderDetail(order.Id).BuyerPhone);

                Assert.True(net.RemoveSaleOrderItem(line.Id).Flag);
                // With its only stored line removed the order itself remains, and its detail lists
                // just the empty Id 0 rows.
                Assert.All(net.GetSaleOrderDetail(order.Id).NetGarlicSaleOrderItemList, l => Assert.Equal(0, l.Id));
                Assert.True(net.RemoveSaleOrder(order.Id).Flag);
                // After deleting 赵六's order, only 钱七's order is listed.
                Assert.Equal("钱七", net.GetSaleOrder("", "", "", "", "", "", "", "", "", 1, 30).ListPage.Data.Single().BuyerName);
            }
            finally
            {
                SyteriaServer.Paid = false;
            }
        }

        [Fact]
        public void RemainAndStatistics()
        {
            StandIn.Login();
            try
            {
                Member();
                var net = ServiceFactory.GetSerivce<INetGarlicService>();
                // Both orders use shipper 7, so remain and statistics can be filtered down to
                // them.
                Assert.True(net.CreatePurchaseOrder(Purchase("张三", 7, 10, 20, 3)).Flag);
                Assert.True(net.CreateSaleOrder(Sale("赵六", 7, 5)).Flag);

                // Remain is purchased minus sold volume: 205 − 100 = 105.
                Assert.Equal(105, net.GetRemain("", "", "", "", "7", "", 1).SumRemainVolume);
                var detail = net.GetRemainDetail(7, 1).ShipperProductList.Single();
                // Prices are volume times unit price: purchase 205×3 = 615, sale 5×20 = 100 at 4 =
                // 400, remain 105.
                Assert.Equal(new double[] { 205, 615, 100, 400, 105 }, new[] { detail.PurchaseVolume, detail.PurchaseTotalPrice, detail.SaleVolume, detail.SaleTotalPrice, detail.RemainVolume });

                var statistics = ServiceFactory.GetSerivce<INetGarlicStatisticsService>().GetSpecStatisticsInfo("", "", "", "", "7", "");
                // Each side has a single statistics row, for the one filled spec; the purchase
                // Amount is the piece count 10.
                Assert.Equal(10, statistics.PurchaserSpecStatisticsList.Single().Amount);
                Assert.Equal(400, statistics.SaleSpecStatisticsList.Single().TotalPrice);
                //统计的余重是各行零头之和，每边各算各的
                Assert.Equal(new double[] { 5, 0 }, new[] { statistics.PurchaserSpecStatisticsList.Single().RemainVolume, statistics.SaleSpecStatisticsList.Single().RemainVolume });
            }
            finally
            {
                SyteriaServer.Paid = false;
            }
        }
    }
}
