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
    /// 原皮购销(R1–R4, R7–R10, R13, R14, R17)与列表页的快捷时间段：经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class RawGarlicTests
    {
        private static CreateRawGarlicPurchaseOrderDto Purchase(string farmer, long shipperId, string shipperName, long specId, double netVolume, double unitPrice)
        {
            var dto = new CreateRawGarlicPurchaseOrderDto { ShipperId = shipperId, ShipperName = shipperName, FarmerName = farmer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-01 08:00:00", SerialNumber = "S001" };
            dto.RawGarlicPurchaseOrderItemList.Add(new CreateRawGarlicPurchaseOrderItemDto { SpecificationId = specId, SpecificationName = "规格" + specId, RoughVolume = netVolume, NetVolume = netVolume, UnitPrice = unitPrice });
            return dto;
        }

        private static CreateRawGarlicSaleOrderDto Sale(string buyer, long shipperId, long specId, double netVolume, double unitPrice)
        {
            var dto = new CreateRawGarlicSaleOrderDto { ShipperId = shipperId, ShipperName = "老王", BuyerName = buyer, FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = "2024-05-02 08:00:00", SerialNumber = "S002" };
            dto.RawGarlicSaleOrderItemList.Add(new CreateRawGarlicSaleOrderItemDto { SpecificationId = specId, SpecificationName = "规格" + specId, NetVolume = netVolume, UnitPrice = unitPrice });
            return dto;
        }

        [Fact]
        public void PurchaseOrders()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            Assert.True(raw.CreatePurchaseOrder(Purchase("张三", -1, "老王", 10, 1000, 2)).Flag);
            Assert.True(raw.CreatePurchaseOrder(Purchase("李四", -1, "老李", 11, 500, 3)).Flag);
            var root = raw.GetPurchaseOrder("2024-05-01 00:00:00", "2024-05-01 23:59:59", "张三", "", "", "", "", 1);
            var order = root.ListPage.Data.Single();
            Assert.Equal("老王", order.ShipperName);
            Assert.Single(raw.GetPurchaseOrderPage("", "", "", "", "", "", "", 2, 1).Data);

            var detail = raw.GetPurchaseOrderDetail(order.Id);
            var modify = new ModifyRawGarlicPurchaseOrderDto { Id = order.Id, ShipperId = detail.ShipperId, ShipperName = "老王", FarmerName = "张三丰", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = detail.OrderTime };
            var line = detail.RawGarlicPurchaseOrderItemList.Single();
            modify.RawGarlicPurchaseOrderItemList.Add(new ModifyRawGarlicPurchaseOrderItemDto { Id = line.Id, SpecificationId = 10, SpecificationName = "规格10", NetVolume = 800, UnitPrice = 2 });
            Assert.True(raw.ModifyPurchaseOrder(modify).Flag);
            Assert.Equal("张三丰", raw.GetPurchaseOrderDetail(order.Id).FarmerName);

            Assert.True(raw.RemovePurchaseOrderItem(line.Id).Flag);
            Assert.Empty(raw.GetPurchaseOrderDetail(order.Id).RawGarlicPurchaseOrderItemList);
            Assert.True(raw.RemovePurchaserOrder(order.Id).Flag);
            Assert.Equal("李四", raw.GetPurchaseOrder("", "", "", "", "", "", "", 1).ListPage.Data.Single().FarmerName);
        }

        [Fact]
        public void SaleOrders()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            Assert.True(raw.CreateSaleOrder(Sale("赵六", 1, 10, 600, 3)).Flag);
            Assert.True(raw.CreateSaleOrder(Sale("钱七", 1, 11, 300, 4)).Flag);
            var order = raw.GetSaleOrder("", "", "", "赵六", "", "", "", "", 1).ListPage.Data.Single();
            Assert.Single(raw.GetSaleOrderPage("", "", "", "", "", "", "", "", 2, 1).Data);

            var detail = raw.GetSaleOrderDetail(order.Id);
            var line = detail.RawGarlicSaleOrderItemList.Single();
            var modify = new ModifyRawGarlicSaleOrderDto { Id = order.Id, ShipperId = 1, ShipperName = "老王", BuyerName = "赵六", BuyerPhone = "13900001111", FarmTypeId = 1, FarmTypeName = "白皮", OrderTime = detail.OrderTime };
            modify.RawGarlicSaleOrderItemList.Add(new ModifyRawGarlicSaleOrderItemDto { Id = line.Id, SpecificationId = 10, SpecificationName = "规格10", NetVolume = 700, UnitPrice = 3 });
            Assert.True(raw.ModifySaleOrder(modify).Flag);
            Assert.Equal("13900001111", raw.GetSaleOrderDetail(order.Id).BuyerPhone);

            Assert.True(raw.RemoveSaleOrderItem(line.Id).Flag);
            Assert.Empty(raw.GetSaleOrderDetail(order.Id).RawGarlicSaleOrderItemList);
            Assert.True(raw.RemoveSaleOrder(order.Id).Flag);
            Assert.Equal("钱七", raw.GetSaleOrder("", "", "", "", "", "", "", "", 1).ListPage.Data.Single().BuyerName);
        }

        [Fact]
        public void RemainAndStatistics()
        {
            StandIn.Login();
            var raw = ServiceFactory.GetSerivce<IRawGarlicService>();
            Assert.True(raw.CreatePurchaseOrder(Purchase("张三", 7, "老王", 10, 1000, 2)).Flag);
            Assert.True(raw.CreateSaleOrder(Sale("赵六", 7, 10, 400, 3)).Flag);

            var remain = raw.GetRemain("", "", "", "", "7", "", 1);
            Assert.Equal(600, remain.SumRemainVolume);
            var detail = raw.GetRemainDetail(7, 1).ShipperProductList.Single();
            Assert.Equal(new double[] { 1000, 2000, 400, 1200, 600 }, new[] { detail.PurchaseVolume, detail.PurchaseTotalPrice, detail.SaleVolume, detail.SaleTotalPrice, detail.RemainVolume });

            var statistics = ServiceFactory.GetSerivce<IRawGarlicStatisticsService>().GetSpecStatisticsInfo("", "", "", "7", "");
            Assert.Equal(2000, statistics.PurchaserSpecStatisticsList.Single().TotalPrice);
            Assert.Equal(400, statistics.SaleSpecStatisticsList.Single().TotalVolume);
        }

        [Fact]
        public void QuickDates()
        {
            //列表页按所选时间段点亮"今天/昨天/本周/本月"(Tag 101–104)；倒置的时间段不算任何一个
            string today = System.DateTime.Today.ToString("yyyy-MM-dd"), yesterday = System.DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.Equal(101, (int)TimeCheckUtils.CheckTimeQuantum(today + " 00:00:00", today + " 23:59:59"));
            Assert.Equal(102, (int)TimeCheckUtils.CheckTimeQuantum(yesterday + " 00:00:00", yesterday + " 23:59:59"));
            Assert.Equal(TimeQuantum.None, TimeCheckUtils.CheckTimeQuantum(today + " 00:00:00", yesterday + " 23:59:59"));
            Assert.Equal(TimeQuantum.None, TimeCheckUtils.CheckTimeQuantum("", today));
        }
    }
}
