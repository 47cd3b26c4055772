using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Purchase
{
    /// <summary>
    /// 原皮购销与列表页的快捷时间段：经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class RawGarlicTests
    {
        /// <summary>
        /// 开票对话框的形状：每个原皮规格一行，只填了所选规格的重量
        /// </summary>
        private static CreateRawGarlicPurchaseOrderDto Purchase(string farmer, long shipperId, string shipperName, long specId, double netVolume, double unitPrice)
        {
            var dto = new CreateRawGarlicPurchaseOrderDto { ShipperId = shipperId, ShipperName = shipperName, FarmerName = farmer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-01 08:00:00", SerialNumber = "S001" };
            // Rough and net weight both get the given value on the chosen spec and 0 elsewhere;
            // the unit price is copied to every line.
            foreach (var spec in ServiceFactory.GetSerivce<ICommonService>().GetCurrentRawGarlicSpec())
                dto.RawGarlicPurchaseOrderItemList.Add(new CreateRawGarlicPurchaseOrderItemDto { SpecificationId = spec.SpecificationId, SpecificationName = spec.SpecificationName, RoughVolume = spec.SpecificationId == specId ? netVolume : 0, NetVolume = spec.SpecificationId == specId ? netVolume : 0, UnitPrice = unitPrice });
            return dto;
        }

        private static CreateRawGarlicSaleOrderDto Sale(string buyer, long shipperId, long specId, double netVolume, double unitPrice)
        {
            var dto = new CreateRawGarlicSaleOrderDto { ShipperId = shipperId, ShipperName = "老王", BuyerName = buyer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-02 08:00:00", SerialNumber = "S002" };
            // Sale lines carry only net weight: the chosen spec gets it and the others get 0.
            foreach (var spec in ServiceFactory.GetSerivce<ICommonService>().GetCurrentRawGarlicSpec())
                dto.RawGarlicSaleOrderItemList.Add(new CreateRawGarlicSaleOrderItemDto { SpecificationId = spec.SpecificationId, SpecificationName = spec.SpecificationName, NetVolume = spec.SpecificationId == specId ? netVolume : 0, UnitPrice = unitPrice });
            return dto;
        }

        [Fact]
        public void PurchaseOrders()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            // Both orders use ShipperId -1, so only the typed names 老王 and 老李 tell their shippers
            // apart.
            Assert.True(raw.CreatePurchaseOrder(Purchase("张三", -1, "老王", 101, 1000, 2)).Flag);
            Assert.True(raw.CreatePurchaseOrder(Purchase("李四", -1, "老李", 102, 500, 3)).Flag);
            // The date range spans the orders' whole day and the farmer filter is 张三; the last
            // argument is page 1.
            var root = raw.GetPurchaseOrder("2024-05-01 00:00:00", "2024-05-01 23:59:59", "张三", "", "", "", "", 1);
            var order = root.ListPage.Data.Single();
            Assert.Equal("老王", order.ShipperName);
            // Two orders at one per page, so page 2 holds one.
            Assert.Single(raw.GetPurchaseOrderPage("", "", "", "", "", "", "", 2, 1).Data);
            //按规格筛选留下有该规格的单子；手填的收购商(Id为-1)登记为账户的收购商，按它筛选只有它的单子
            Assert.Equal("李四", raw.GetPurchaseOrder("", "", "", "", "102", "", "", 1).ListPage.Data.Single().FarmerName);
            var shippers = ServiceFactory.GetSerivce<IShipperService>().GetShippers();
            // GetOrderShipperAll returns shippers by Id only, so names are looked up in the
            // account's shipper list; they are expected in the order they were first used.
            Assert.Equal(new[] { "老王", "老李" }, raw.GetOrderShipperAll().Select(s => shippers.Single(r => r.Id == s.Id).Name));
            // 老李's generated Id is passed as a string in the sixth argument.
            string typed = shippers.Single(s => s.Name == "老李").Id.ToString();
            Assert.Equal("李四", raw.GetPurchaseOrder("", "", "", "", "", typed, "", 1).ListPage.Data.Single().FarmerName);

            //没填重量的规格行不保存：详情里它们是Id为0的空行，编辑时填上的得到自己的Id
            var detail = raw.GetPurchaseOrderDetail(order.Id);
            // The detail has one row per current raw spec: 101, 102 and 103 in that order.
            Assert.Equal(new[] { 101L, 102L, 103L }, detail.RawGarlicPurchaseOrderItemList.Select(l => l.SpecificationId));
            var line = detail.RawGarlicPurchaseOrderItemList.Single(l => l.Id != 0);
            var modify = new ModifyRawGarlicPurchaseOrderDto { Id = order.Id, ShipperId = detail.ShipperId, ShipperName = "老王", FarmerName = "张三丰", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = detail.OrderTime };
            // The existing 大蒜 line keeps its Id and is rewritten to 800 at price 2.
            modify.RawGarlicPurchaseOrderItemList.Add(new ModifyRawGarlicPurchaseOrderItemDto { Id = line.Id, SpecificationId = 101, SpecificationName = "大蒜", NetVolume = 800, UnitPrice = 2 });
            // Id 0 adds a 小蒜 line of 100 at price 1.
            modify.RawGarlicPurchaseOrderItemList.Add(new ModifyRawGarlicPurchaseOrderItemDto { Id = 0, SpecificationId = 103, SpecificationName = "小蒜", NetVolume = 100, UnitPrice = 1 });
            Assert.True(raw.ModifyPurchaseOrder(modify).Flag);
            detail = raw.GetPurchaseOrderDetail(order.Id);
            Assert.Equal("张三丰", detail.FarmerName);
            // Two distinct stored Ids show the new row was saved on its own and not merged into
            // the old one.
            Assert.Equal(2, detail.RawGarlicPurchaseOrderItemList.Where(l => l.Id != 0).Select(l => l.Id).Distinct().Count());

            Assert.True(raw.RemovePurchaseOrderItem(line.Id).Flag);
            // Only the 小蒜 line's 100 remains; unfilled rows add 0 to the sum.
            Assert.Equal(100, raw.GetPurchaseOrderDetail(order.Id).RawGarlicPurchaseOrderItemList.Sum(l => l.NetVolume));
            Assert.True(raw.RemovePurchaserOrder(order.Id).Flag);
            // Asking for the deleted order's detail answers with Code 1001 instead of data.
            Assert.Equal(1001, raw.GetPurchaseOrderDetail(order.Id).Code);
            Assert.Equal("李四", raw.GetPurchaseOrder("", "", "", "", "", "", "", 1).ListPage.Data.Single().FarmerName);
        }

        [Fact]
        public void SaleOrders()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            // Both sales share shipper 1 but use different specs, 101 and 102.
            Assert.True(raw.CreateSaleOrder(Sale("赵六", 1, 101, 600, 3)).Flag);
            Assert.True(raw.CreateSaleOrder(Sale("钱七", 1, 102, 300, 4)).Flag);
            // The fourth argument filters by buyer name.
            var order = raw.GetSaleOrder("", "", "", "赵六", "", "", "", "", 1).ListPage.Data.Single();
            Assert.Single(raw.GetSaleOrderPage("", "", "", "", "", "", "", "", 2, 1).Data);

            var detail = raw.GetSaleOrderDetail(order.Id);
            var line = detail.RawGarlicSaleOrderItemList.Single(l => l.Id != 0);
            var modify = new ModifyRawGarlicSaleOrderDto { Id = order.Id, ShipperId = 1, ShipperName = "老王", BuyerName = "赵六", BuyerPhone = "13900001111", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = detail.OrderTime };
            // Only the existing line is sent, raised to 700; the check afterwards is on
            // BuyerPhone.
            modify.RawGarlicSaleOrderItemList.Add(new ModifyRawGarlicSaleOrderItemDto { Id = line.Id, SpecificationId = 101, SpecificationName = "大蒜", NetVolume = 700, UnitPrice = 3 });
            Assert.True(raw.ModifySaleOrder(modify).Flag);
            Assert.Equal("13900001111", raw.GetSaleOrderDetail(order.Id).BuyerPhone);

            Assert.True(raw.RemoveSaleOrderItem(line.Id).Flag);
            // After removing its only stored line, every detail row is an empty Id 0 row.
            Assert.All(raw.GetSaleOrderDetail(order.Id).RawGarlicSaleOrderItemList, l => Assert.Equal(0, l.Id));
            Assert.True(raw.RemoveSaleOrder(order.Id).Flag);
            Assert.Equal("钱七", raw.GetSaleOrder("", "", "", "", "", "", "", "", 1).ListPage.Data.Single().BuyerName);
        }

        [Fact]
        public void RemainAndStatistics()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            // Two purchases of spec 101 for shipper 7: 1000 and 500, both at price 2.
            Assert.True(raw.CreatePurchaseOrder(Purchase("张三", 7, "老王", 101, 1000, 2)).Flag);
            Assert.True(raw.CreatePurchaseOrder(Purchase("李四", 7, "老王", 101, 500, 2)).Flag);
            Assert.True(raw.CreateSaleOrder(Sale("赵六", 7, 101, 900, 3)).Flag);

            //余货与统计只有填了重量的规格：一行余货，两张收购单都记在大蒜下
            var remain = raw.GetRemain("", "", "", "", "7", "", 1);
            // One remain row: 1000 + 500 − 900 = 600.
            Assert.Equal(600, remain.ListPage.Data.Single().RemainVolume);
            var detail = raw.GetRemainDetail(7, 1).ShipperProductList.Single();
            // Bought 1500 at 2 = 3000, sold 900 at 3 = 2700, with 600 left.
            Assert.Equal(new double[] { 1500, 3000, 900, 2700, 600 }, new[] { detail.PurchaseVolume, detail.PurchaseTotalPrice, detail.SaleVolume, detail.SaleTotalPrice, detail.RemainVolume });

            var statistics = ServiceFactory.GetSerivce<IRawGarlicStatisticsService>().GetSpecStatisticsInfo("", "", "", "7", "");
            // Object arrays let one assert compare a double and a long; OrderCount 2 counts both
            // purchase orders under the one spec.
            Assert.Equal(new object[] { 3000d, 2L }, new object[] { statistics.PurchaserSpecStatisticsList.Single().TotalPrice, statistics.PurchaserSpecStatisticsList.Single().OrderCount });
            // The sale side totals the single 900 sale.
            Assert.Equal(900, statistics.SaleSpecStatisticsList.Single().TotalVolume);
        }

        [Fact]
        public void QuickDates()
        {
            //列表页按所选时间段点亮"今天/昨天/本周/本月"(Tag 101–104)；倒置的时间段不算任何一个
            string today = System.DateTime.Today.ToString("yyyy-MM-dd"), yesterday = System.DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // The cast to int lets the result be compared with the tag number directly.
            Assert.Equal(101, (int)TimeCheckUtils.CheckTimeQuantum(today + " 00:00:00", today + " 23:59:59"));
            Assert.Equal(102, (int)TimeCheckUtils.CheckTimeQuantum(yesterday + " 00:00:00", yesterday + " 23:59:59"));
            // A range that starts today and ends yesterday is inverted, so it yields None.
            Assert.Equal(TimeQuantum.None, TimeCheckUtils.CheckTimeQuantum(today + " 00:00:00", yesterday + " 23:59:59"));
            // An empty start also yields None.
            Assert.Equal(TimeQuantum.None, TimeCheckUtils.CheckTimeQuantum("", today));
        }
    }
}
