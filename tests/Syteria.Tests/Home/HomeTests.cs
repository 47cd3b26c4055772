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
    /// 首页统计(H1)：由测试开的收购单得出今日合计与今日各规格的收购量
    /// </summary>
    [Collection(StandIn.Collection)]
    public class HomeTests
    {
        [Fact]
        public void DashboardReport()
        {
            StandIn.Login();
            var net = ServiceFactory.GetSerivce<INetGarlicService>();
            foreach (var spec in new[] { 15000L, 16000L })
            {
                var order = new CreateNetGarlicPurchaseOrderDto { ShipperId = 1, ShipperName = "老王", FarmerName = "张三", FarmTypeId = 1, OrderTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SerialNumber = "S" + spec };
                order.NetGarlicPurchaseOrderItemList.Add(new CreateNetGarlicPurchaseOrderItemDto { SpecificationId = spec, SpecificationName = "规格" + spec, Amount = 10, SingleVolume = 50, UnitPrice = 2 });
                Assert.True(net.CreatePurchaseOrder(order).Flag);
            }
            HomeDto home = ServiceFactory.GetSerivce<IHomeService>().getHomeReport();
            Assert.True(home.Flag);
            Assert.Equal(new object[] { 2L, 1000d, 2000d, 2d }, new object[] { home.ToDayTotalCount, home.ToDayTotalVolume, home.ToDayTotalPrice, home.ToDayAvgPrice });
            Assert.Equal(new[] { 15000L, 16000L }, home.TodaySpecPurchaseVolumeList.Select(s => s.SpecificationId).OrderBy(s => s));
            Assert.Equal(0, home.YesterdayTotalCount);
        }
    }
}
