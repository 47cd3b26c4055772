using System;
using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Home
{
    /// <summary>
    /// 首页统计：由测试开的净蒜收购单得出今日合计与今日各规格的收购量，同一天的出售单和原皮收购单不算在内
    /// </summary>
    [Collection(StandIn.Collection)]
    public class HomeTests
    {
        [Fact]
        public void DashboardReport()
        {
            StandIn.Login();
            var net = ServiceFactory.GetSerivce<INetGarlicService>();
            // Orders stamped with the current time count as today.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (var spec in new[] { 15000L, 16000L })
            {
                var order = new CreateNetGarlicPurchaseOrderDto { ShipperId = 1, ShipperName = "老王", FarmerName = "张三", FarmTypeId = 1, OrderTime = now, SerialNumber = "S" + spec };
                // Each purchase is 10 pieces of 50, giving volume 500, and at price 2 money 1000.
                order.NetGarlicPurchaseOrderItemList.Add(new CreateNetGarlicPurchaseOrderItemDto { SpecificationId = spec, SpecificationName = "规格" + spec, Amount = 10, SingleVolume = 50, UnitPrice = 2 });
                Assert.True(net.CreatePurchaseOrder(order).Flag);
            }
            var sale = new CreateNetGarlicSaleOrderDto { ShipperId = 1, ShipperName = "老王", BuyerName = "李老板", FarmTypeId = 1, OrderTime = now, SerialNumber = "X1" };
            sale.NetGarlicSaleOrderItemList.Add(new CreateNetGarlicSaleOrderItemDto { SpecificationId = 15000, SpecificationName = "5.0公分", Amount = 2, SingleVolume = 50, UnitPrice = 5 });
            Assert.True(net.CreateSaleOrder(sale).Flag);
            var raw = new CreateRawGarlicPurchaseOrderDto { ShipperId = 1, ShipperName = "老王", FarmerName = "赵六", FarmTypeId = 1, OrderTime = now, SerialNumber = "R1" };
            raw.RawGarlicPurchaseOrderItemList.Add(new CreateRawGarlicPurchaseOrderItemDto { SpecificationId = 101, SpecificationName = "大蒜", NetVolume = 100, UnitPrice = 1 });
            Assert.True(ServiceFactory.GetSerivce<IRawGarlicService>().CreatePurchaseOrder(raw).Flag);
            HomeDto home = ServiceFactory.GetSerivce<IHomeService>().getHomeReport();
            Assert.True(home.Flag);
            // Two purchases give count 2, volume 500 + 500 = 1000, money 1000 + 1000 = 2000 and
            // average price 2000 / 1000 = 2; the same-day sale and raw purchase would change these
            // figures if they were counted.
            Assert.Equal(new object[] { 2L, 1000d, 2000d, 2d }, new object[] { home.ToDayTotalCount, home.ToDayTotalVolume, home.ToDayTotalPrice, home.ToDayAvgPrice });
            // Specs are sorted before comparing, so the order of the report's list is not checked.
            Assert.Equal(new[] { 15000L, 16000L }, home.TodaySpecPurchaseVolumeList.Select(s => s.SpecificationId).OrderBy(s => s));
            // Nothing created here is dated yesterday.
            Assert.Equal(0, home.YesterdayTotalCount);
        }
    }
}
