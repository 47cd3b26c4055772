using System.Collections.Generic;
using System.Linq;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Settings
{
    /// <summary>
    /// 设置的工作(C1–C6、C8)：保存后读回，经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class SettingsTests
    {
        private readonly ISettingsServicie settings = ServiceFactory.GetSerivce<ISettingsServicie>();
        private readonly ICommonService common = ServiceFactory.GetSerivce<ICommonService>();

        [Fact]
        public void CompanyInfo()
        {
            StandIn.Login();
            Assert.True(settings.SavePurchaserCompanyInfo("金乡蒜业", "13900001111", "370000", "370800", "370828", "城关镇", "王经理").Flag);
            var info = settings.GetPurchaserCompanyInfo();
            Assert.Equal(new[] { "金乡蒜业", "13900001111", "370000", "370800", "370828", "城关镇", "王经理" },
                new[] { info.CompanyName, info.CompanyPhone, info.ProvinceCode, info.CityCode, info.DistrictCode, info.CompanyDetailAddress, info.CompanyContact });
        }

        [Fact]
        public void LockScreenTime()
        {
            StandIn.Login();
            Assert.True(settings.SaveLockScreenTime(15).Flag);
            Assert.Equal(15, common.GetCurrentLockScreenTime().DataValue);
        }

        [Fact]
        public void Printer()
        {
            StandIn.Login();
            Assert.True(settings.SavePrintPageCount(2).Flag);
            Assert.Equal(2, common.GetCurrentPrintPageCount().DataValue);
            settings.SavePrinterName("小票机");
            settings.SavePrinterType(58);
            var printer = common.GetLocalPrinter();
            Assert.Equal(new object[] { "小票机", 58, 2 }, new object[] { printer.PrinterName, printer.PrinterType, printer.PageCount });
        }

        [Fact]
        public void Settlement()
        {
            StandIn.Login();
            Assert.True(settings.saveAccountType("2").Flag);
            Assert.Equal("赊账", common.GetAccountTypes().Single(s => s.Selected).Name);
        }

        [Fact]
        public void SpecificationGroup()
        {
            StandIn.Login();
            Assert.True(settings.changeChoosedSpecGroup("20000").Flag);
            Assert.Equal("20000", common.GetCurrentSpecGroup().DataValue);
        }

        [Fact]
        public void StorageCodes()
        {
            StandIn.Login();
            var storage = ServiceFactory.GetSerivce<IStorageService>();
            Assert.True(storage.createStorage("A1", "", "").Flag);
            Assert.True(storage.createStorage("B2", "", "").Flag);
            long id = storage.GetAll("").First(s => s.Name == "A1").Id;
            Assert.True(storage.modifyStorage(id, "A3", "", "").Flag);
            Assert.True(storage.removeStorage(storage.GetAll("").First(s => s.Name == "B2").Id).Flag);
            Assert.Equal("A3", storage.GetAll("").Single().Name);
        }

        [Fact]
        public void UnitVolumes()
        {
            StandIn.Login();
            var rows = new List<SpecificationVolumeDto> { new SpecificationVolumeDto { SpecificationId = 1, SpecificationName = "5.0公分", Volume = 20 }, new SpecificationVolumeDto { SpecificationId = 2, SpecificationName = "5.5公分", Volume = 25 } };
            Assert.True(settings.SaveUnitSpecificationVolume(rows).Flag);
            Assert.Equal(new[] { 20.0, 25.0 }, settings.GetUnitSpecificationVolume().Select(s => s.Volume));
        }
    }
}
