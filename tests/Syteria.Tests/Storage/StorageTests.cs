using System;
using System.Collections.Generic;
using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Storage
{
    /// <summary>
    /// 仓储的工作：商品目录和库号、入库单、出库单、余货与出入库统计，经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class StorageTests
    {
        /// <summary>
        /// Shared by the In and Out helpers and the tests, so all of them use the same in-ticket
        /// and out-ticket service instances.
        /// </summary>
        private readonly IStorageObtainService obtain = ServiceFactory.GetSerivce<IStorageObtainService>();
        private readonly IStorageTakeService take = ServiceFactory.GetSerivce<IStorageTakeService>();

        /// <summary>
        /// 新账户里建一个商品(带类型和规格)和一个库号
        /// </summary>
        private StorageProductSampleDto Catalogue(out StorageDto store)
        {
            // Logging in again gives an empty account, which lets the lookups below call Single
            // without matching rows left by other tests.
            StandIn.Login();
            var sample = ServiceFactory.GetSerivce<IStorageProductSampleService>();
            Assert.True(sample.Create("大蒜", "").Flag);
            // The type and spec below are attached to the sample by this id, so the sample has to
            // be created and read back first.
            long id = sample.getAll("大蒜").Single().Id;
            Assert.True(ServiceFactory.GetSerivce<IStorageProductTypeService>().Create(id, "红皮", "").Flag);
            Assert.True(ServiceFactory.GetSerivce<IStorageProductSpecService>().Create(id, "5cm", "").Flag);
            var storage = ServiceFactory.GetSerivce<IStorageService>();
            Assert.True(storage.createStorage("A1", "北区", "").Flag);
            store = storage.GetAll("A1").Single();
            // The detail lookup returns the sample together with its type and spec lists, and the
            // helpers read their first entries.
            return sample.GetDetailAll("").Single();
        }

        /// <summary>
        /// 管理里登记的客户，入库单按姓名记在他名下
        /// </summary>
        private StorageCustomerDto Customer()
        {
            // The customer is registered under a name and looked up again by that name, which
            // gives Out the id it needs.
            Assert.True(ServiceFactory.GetSerivce<IStorageCustomerService>().CreateStorageCustomer("张三", "13900000000", "").Flag);
            return take.GetStorageCustomerBy("张三").Single();
        }

        /// <summary>
        /// Posts an in ticket with one line of the given amount at a per-piece volume of 50, for
        /// example 10 pieces giving 500. It returns the id of the last row on page 1 of that
        /// customer's in tickets, so the new ticket is expected to be that row.
        /// </summary>
        private long In(StorageProductSampleDto p, StorageDto store, string custom, long amount)
        {
            var item = new CreateStorageOrderObtainItemDto { StorageId = store.Id, StorageName = store.Name, ProductSpecId = p.StorageProductSpecList[0].Id, ProductSpecName = "5cm", ProductUnit = "件", ObtainAmount = amount, ObtainSingleVolume = 50 };
            Assert.True(obtain.CreateStorageObtain(new CreateStorageOrderObtainDto { StorageCustomName = custom, StorageCustomPhone = "13900000000", ObtainTime = "2024-03-01", ProductSampleId = p.Id, ProductSampleName = p.Name, ProductTypeId = p.StorageProductTypeList[0].Id, ProductTypeName = "红皮", StorageOrderObtainItemDtoList = new List<CreateStorageOrderObtainItemDto> { item } }).Flag);
            return obtain.GetAll("", "", custom, "", "", "", "", "", "", 1).ListPage.Data.Last().Id;
        }

        /// <summary>
        /// Out-ticket version of In: the customer is identified by id and name instead of a
        /// hand-typed name, and the returned id is the last out ticket on page 1 for that name.
        /// </summary>
        private long Out(StorageProductSampleDto p, StorageDto store, StorageCustomerDto custom, long amount)
        {
            var item = new CreateStorageOrderTakeItemDto { StorageId = store.Id, StorageName = store.Name, ProductSpecId = p.StorageProductSpecList[0].Id, ProductSpecName = "5cm", ProductUnit = "件", TakeAmount = amount, TakeSingleVolume = 50 };
            Assert.True(take.CreateStorageTake(new CreateStorageOrderTakeDto { StorageCustomId = custom.Id, StorageCustomName = custom.CustomName, TakeTime = "2024-03-02", ProductSampleId = p.Id, ProductSampleName = p.Name, ProductTypeId = p.StorageProductTypeList[0].Id, ProductTypeName = "红皮", StorageOrderTakeItemDtoList = new List<CreateStorageOrderTakeItemDto> { item } }).Flag);
            return take.GetAll("", "", custom.CustomName, "", "", "", "", "", "", 1).ListPage.Data.Last().Id;
        }

        /// <summary>
        /// Removes the spec and type before the sample, so the sample is deleted with no children
        /// left. Removing store A1 must leave only A2.
        /// </summary>
        [Fact]
        public void ProductCatalogueAndStores()
        {
            StorageDto store;
            var p = Catalogue(out store);
            Assert.Equal(new[] { "大蒜", "红皮", "5cm", "北区" }, new[] { p.Name, p.StorageProductTypeList.Single().Name, p.StorageProductSpecList.Single().Name, store.Location });
            var storage = ServiceFactory.GetSerivce<IStorageService>();
            Assert.True(storage.createStorage("A2", "南区", "").Flag);
            Assert.Equal("A2", storage.GetAll("A2").Single().Name);
            Assert.True(ServiceFactory.GetSerivce<IStorageProductSpecService>().Remove(p.StorageProductSpecList[0].Id).Flag);
            Assert.True(ServiceFactory.GetSerivce<IStorageProductTypeService>().Remove(p.StorageProductTypeList[0].Id).Flag);
            Assert.Empty(ServiceFactory.GetSerivce<IStorageProductSpecService>().getAll(p.Id));
            Assert.Empty(ServiceFactory.GetSerivce<IStorageProductTypeService>().getAll(p.Id, ""));
            Assert.True(ServiceFactory.GetSerivce<IStorageProductSampleService>().Remove(p.Id).Flag);
            Assert.Empty(ServiceFactory.GetSerivce<IStorageProductSampleService>().GetDetailAll(""));
            Assert.True(storage.removeStorage(store.Id).Flag);
            Assert.Equal("A2", storage.GetAll("").Single().Name);
        }

        /// <summary>
        /// Checks the in-ticket sums and filters, then line edits, line removal and order removal.
        /// </summary>
        [Fact]
        public void StorageInTicket()
        {
            StorageDto store;
            var p = Catalogue(out store);
            long id = In(p, store, "张三", 10);
            In(p, store, "李四", 3);
            // Filters by the ticket day, customer, store id, spec id and a per-piece volume of 50.
            // This leaves one order of 10 pieces, so the volume is 10 × 50 = 500.
            var root = obtain.GetAll("2024-03-01 00:00:00", "2024-03-01 23:59:59", "张三", "", store.Id.ToString(), "", "", p.StorageProductSpecList[0].Id.ToString(), "50", 1);
            Assert.Equal(new long[] { 1, 10, 500 }, new[] { root.SumOrderCount, root.SumAmount, (long)root.SumVolume });
            // Unfiltered, both customers' tickets are listed, giving two rows.
            Assert.Equal(2, obtain.GetAllByPage("", "", "", "", "", "", "", "", "", 1).Count);
            //库号、规格、每件重量只留下有相符的行的入库单
            foreach (var other in new[] { new[] { "999999", "", "" }, new[] { "", "999999", "" }, new[] { "", "", "60" } })
                Assert.Empty(obtain.GetAll("", "", "", "", other[0], "", "", other[1], other[2], 1).ListPage.Data);

            var order = obtain.GetStorageObtain(id);
            var line = order.StorageOrderObtainItemDtoList.Single();
            // Builds a modify row for this order. An Id of 0 marks a new line, and an existing Id
            // edits that line in place.
            Func<long, long, ModifyStorageOrderObtainItemDto> row = (lineId, amount) => new ModifyStorageOrderObtainItemDto { Id = lineId, StorageId = store.Id, ProductSpecId = line.ProductSpecId, ProductUnit = "件", ObtainAmount = amount, ObtainSingleVolume = 50 };
            Assert.True(obtain.ModifyStorageObtain(new ModifyStorageOrderObtainDto { Id = id, StorageCustomName = "张三", ObtainTime = order.ObtainTime, ProductSampleId = p.Id, ProductTypeId = order.ProductTypeId, StorageOrderObtainItemDtoList = new List<ModifyStorageOrderObtainItemDto> { row(line.Id, 12), row(0, 1), row(0, 2) } }).Flag);
            var lines = obtain.GetStorageObtain(id).StorageOrderObtainItemDtoList;
            Assert.Equal(new long[] { 12, 1, 2 }, lines.Select(s => s.ObtainAmount));
            Assert.Equal(3, lines.Select(s => s.Id).Distinct().Count());
            //每行带着创建时间，留下的行保留原来的
            Assert.Equal(line.AddTime, lines[0].AddTime);
            Assert.All(lines, s => Assert.False(string.IsNullOrEmpty(s.AddTime)));

            //删除当前项只删这一行
            Assert.True(obtain.RemoveStorageOrderObtainItem(lines[1].Id).Flag);
            // Only the removed line of 1 is gone, and the 12 and 2 lines remain in their order.
            Assert.Equal(new long[] { 12, 2 }, obtain.GetStorageObtain(id).StorageOrderObtainItemDtoList.Select(s => s.ObtainAmount));
            Assert.True(obtain.RemoveStorageOrderObtain(id).Flag);
            // After the order is removed, looking it up returns result code 1001 instead of the
            // ticket.
            Assert.Equal(1001, obtain.GetStorageObtain(id).Code);
            // The removed ticket no longer counts toward this customer's order total.
            Assert.Equal(0, obtain.GetAll("", "", "张三", "", "", "", "", "", "", 1).SumOrderCount);
            // Modifying an order that no longer exists must fail and report a non-empty Mistake
            // message.
            var gone = obtain.ModifyStorageObtain(new ModifyStorageOrderObtainDto { Id = id, StorageOrderObtainItemDtoList = new List<ModifyStorageOrderObtainItemDto>() });
            Assert.False(gone.Flag);
            Assert.NotEmpty(gone.Mistake);
        }

        /// <summary>
        /// Checks which choices the out-ticket pickers offer a customer, then posting, editing and
        /// removing an out ticket.
        /// </summary>
        [Fact]
        public void StorageOutTicket()
        {
            StorageDto store;
            var p = Catalogue(out store);
            var custom = Customer();
            //出库时只列出这个客户有余货的；入库单上手填的客户登记为冷库客户
            In(p, store, "李四", 3);
            // The name typed on the other customer's in ticket is now a registered customer, with
            // the phone from that ticket.
            Assert.Equal("13900000000", take.GetStorageCustomerBy("李四").Single().CustomPhone);
            // The registered customer has no stock yet, so both the product and store pickers are
            // empty.
            Assert.Empty(take.GetStorageProductSampleBy(custom.Id, custom.CustomName, custom.CustomPhone, ""));
            Assert.Empty(take.GetStorageCodeBy(custom.Id, custom.CustomName, custom.CustomPhone, p.Id, 0, 0, "", 0, ""));
            In(p, store, "张三", 10);
            // After that customer's in ticket, the product, store, spec and per-piece volume
            // pickers each offer exactly what the ticket holds.
            Assert.Equal(p.Id, take.GetStorageProductSampleBy(custom.Id, custom.CustomName, custom.CustomPhone, "").Single().Id);
            Assert.Equal(store.Id, take.GetStorageCodeBy(custom.Id, custom.CustomName, custom.CustomPhone, p.Id, 0, 0, "", 0, "").Single().Id);
            Assert.Equal("5cm", take.GetStorageProductSpecBy(custom.Id, custom.CustomName, custom.CustomPhone, p.Id, 0, store.Id, "", 0).Single().Name);
            Assert.Equal(new[] { 50d }, take.GetSingleVolumes(custom.Id, custom.CustomName, custom.CustomPhone, p.Id, 0, 0, store.Id, "").ToArray());

            // Takes 4 of the customer's 10 pieces.
            long id = Out(p, store, custom, 4);
            // Filtering by store id sums to the 4 pieces taken, and a per-piece volume filter of
            // 60 matches no line.
            Assert.Equal(4, take.GetAll("", "", "", "", store.Id.ToString(), "", "", "", "", 1).SumAmount);
            Assert.Empty(take.GetAll("", "", "", "", "", "", "", "", "60", 1).ListPage.Data);
            // The out-ticket row carries the phone of the registered customer given by id.
            Assert.Equal("13900000000", take.GetAll("", "", "", "", "", "", "", "", "", 1).ListPage.Data.Single().StorageCustomPhone);
            var line = take.GetStorageTake(id).StorageOrderTakeItemDtoList.Single();
            // Edits the only line to 5 pieces at 45 per piece, keeping its line id.
            Assert.True(take.ModifyStorageTake(new ModifyStorageOrderTakeDto { Id = id, StorageCustomId = custom.Id, StorageCustomName = "张三", TakeTime = "2024-03-02", ProductSampleId = p.Id, StorageOrderTakeItemDtoList = new List<ModifyStorageOrderTakeItemDto> { new ModifyStorageOrderTakeItemDto { Id = line.Id, StorageId = store.Id, ProductSpecId = line.ProductSpecId, ProductUnit = "件", TakeAmount = 5, TakeSingleVolume = 45 } } }).Flag);
            Assert.Equal(5, take.GetStorageTake(id).StorageOrderTakeItemDtoList.Single().TakeAmount);
            //入库列表的每件重量只取入库单的
            Assert.Equal(new[] { 50d }, obtain.getSingleVolumes(0, "", "").ToArray());

            // Removing the only line leaves the order in place with an empty line list, and the
            // order is then removed separately.
            Assert.True(take.RemoveStorageOrderTakeItem(line.Id).Flag);
            Assert.Empty(take.GetStorageTake(id).StorageOrderTakeItemDtoList);
            Assert.True(take.RemoveStorageOrderTake(id).Flag);
            Assert.Empty(take.GetAllByPage("", "", "", "", "", "", "", "", "", 1));
            // A removed out ticket is looked up with the same 1001 code as a removed in ticket.
            Assert.Equal(1001, take.GetStorageTake(id).Code);
        }

        /// <summary>
        /// Posts 10 and 3 pieces in for two customers and 4 out for one, then checks remaining
        /// stock and statistics.
        /// </summary>
        [Fact]
        public void StockBalanceAndStatistics()
        {
            StorageDto store;
            var p = Catalogue(out store);
            var custom = Customer();
            In(p, store, "张三", 10);
            In(p, store, "李四", 3);
            Out(p, store, custom, 4);

            //余货按客户分行，每件重量为行里的每件重量
            var remain = ServiceFactory.GetSerivce<IStorageRemainService>().GetAll("", "", "", "", "", "", 1);
            // Remaining stock keeps one row per customer: 10 − 4 = 6 for the one who took goods
            // out, and 3 for the other.
            Assert.Equal(new[] { "张三 6", "李四 3" }, remain.ListPage.Data.Select(s => s.StorageCustomName + " " + s.Amount));
            var row = remain.ListPage.Data[0];
            // For the first row, 6 pieces × 50 gives a volume of 300. The asserted tunnage of 0.15
            // equals 300 divided by 2000.
            Assert.Equal(new[] { 300, 50, 0.15 }, new[] { row.Volume, row.SingleVolume, row.Tunnage });

            var statistics = ServiceFactory.GetSerivce<IStorageStatisticsService>().GetAll("2024-03-01 00:00:00", "2024-03-31 23:59:59", store.Id.ToString(), "", "", "", 1);
            // Over the month for this store, 10 + 3 = 13 pieces went in and 4 went out, leaving 9
            // on the single statistics row.
            Assert.Equal(new long[] { 13, 4, 9 }, new[] { statistics.TotalSumObtainAmount, statistics.TotalSumTakeAmount, statistics.ListPage.Data.Single().RemainTotalAmount });
            // The volumes follow the per-piece value of 50: 13 × 50 = 650 in and 4 × 50 = 200 out.
            Assert.Equal(new[] { 650d, 200d }, new[] { statistics.TotalSumObtainVolume, statistics.TotalSumTakeVolume });
            //统计列表按页取：每页1行时第1页有那一行，第2页已无行
            var pages = ServiceFactory.GetSerivce<IStorageStatisticsService>();
            // The last two arguments are page and page size. With one row in total, page 2 at size
            // 1 is empty, both from GetAll and from GetAllByPage.
            Assert.Empty(pages.GetAll("2024-03-01 00:00:00", "2024-03-31 23:59:59", store.Id.ToString(), "", "", "", 2, 1).ListPage.Data);
            Assert.Single(pages.GetAllByPage("2024-03-01 00:00:00", "2024-03-31 23:59:59", store.Id.ToString(), "", "", "", 1, 1));
            Assert.Empty(pages.GetAllByPage("2024-03-01 00:00:00", "2024-03-31 23:59:59", store.Id.ToString(), "", "", "", 2, 1));
        }
    }
}
