using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Settings
{
    /// <summary>
    /// 设置的工作：保存后读回，经ServiceFactory连到业务服务器替身；地区、单价模板和每件重量的行由服务器提供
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
            Assert.Contains("山东省", common.GetProvince().Select(s => s.Name));
            // Every province must return at least one city.
            Assert.All(common.GetProvince(), s => Assert.NotEmpty(common.GetCity(s.Code)));
            Assert.Contains("海淀区", common.GetDistrict("110100").Select(s => s.Name));
            Assert.Contains("济宁市", common.GetCity("370000").Select(s => s.Name));
            // Region codes are six-digit strings, and a district is looked up under its city's
            // code.
            Assert.Equal("金乡县", common.GetDistrict("370800").Single(s => s.Code == "370828").Name);
            // The seven fields are read back below in the same order they are passed here.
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
            //从未保存过的份数是客户端自己的默认值1
            Assert.Equal(1, common.GetCurrentPrintPageCount().DataValue);
            Assert.True(settings.SavePrintPageCount(2).Flag);
            Assert.Equal(2, common.GetCurrentPrintPageCount().DataValue);
            // The name and type saves are not checked; GetLocalPrinter returns them together with
            // the page count saved above.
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
            // After saving code "2", exactly one account type is Selected, and its name is 赊账.
            Assert.Equal("赊账", common.GetAccountTypes().Single(s => s.Selected).Name);
        }

        [Fact]
        public void SpecificationGroup()
        {
            StandIn.Login();
            // The spec group is passed and read back as a string.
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
            // Storage Ids are generated by the server, so they are looked up by name.
            long id = storage.GetAll("").First(s => s.Name == "A1").Id;
            Assert.True(storage.modifyStorage(id, "A3", "", "").Flag);
            Assert.True(storage.removeStorage(storage.GetAll("").First(s => s.Name == "B2").Id).Flag);
            // After A1 is renamed and B2 is removed, one storage remains: A3.
            Assert.Equal("A3", storage.GetAll("").Single().Name);
        }

        [Fact]
        public void UnitPrices()
        {
            StandIn.Login();
            // The account has one template, with one row per default spec.
            var template = settings.GetSpecPriceTemplate().Single();
            Assert.Equal(DataConstants.DefaultNetGarlicSpecDictionary.Values, template.SpecPriceTemplateRelationList.Select(s => s.SpecificationId));
            var rows = template.SpecPriceTemplateRelationList.Select(s => new SpecPriceTemplateRelationDto { Id = s.Id, SpecificationId = s.SpecificationId, SpecificationName = s.SpecificationName, Price = 3.5 }).ToList();
            // The rows are sent as JSON, encoded to UTF-8 bytes and then to one Base64 string.
            string saved = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rows)));
            // Saving against an Id other than the account's template fails.
            Assert.False(settings.SaveSpecPriceTemplateRelation(template.Id + 1, saved).Flag);
            Assert.True(settings.SaveSpecPriceTemplateRelation(template.Id, saved).Flag);
            // Every row now reads back with price 3.5.
            Assert.All(settings.GetSpecPriceTemplate().Single().SpecPriceTemplateRelationList, s => Assert.Equal(3.5, s.Price));
            //模板的行跟着当前的规格表
            Assert.True(settings.changeChoosedSpecGroup("20000").Flag);
            Assert.Equal(DataConstants.SevenNetGarlicSpecDictionary.Values, settings.GetSpecPriceTemplate().Single().SpecPriceTemplateRelationList.Select(s => s.SpecificationId));
            Assert.True(settings.changeChoosedSpecGroup("10000").Flag);
            // Switching the group back restores the default spec rows.
            Assert.Equal(DataConstants.DefaultNetGarlicSpecDictionary.Values, settings.GetSpecPriceTemplate().Single().SpecPriceTemplateRelationList.Select(s => s.SpecificationId));
        }

        [Fact]
        public void UnitVolumes()
        {
            StandIn.Login();
            var rows = settings.GetUnitSpecificationVolume();
            Assert.Equal(DataConstants.DefaultNetGarlicSpecDictionary.Keys, rows.Select(s => s.SpecificationName));
            // ForEach changes the returned list in place before it is saved.
            rows.ForEach(s => s.Volume = 20);
            Assert.True(settings.SaveUnitSpecificationVolume(rows).Flag);
            //换成7公分版：每个规格一行，已有规格的重量留着，7.0公分待填
            Assert.True(settings.changeChoosedSpecGroup("20000").Flag);
            var seven = settings.GetUnitSpecificationVolume();
            Assert.Equal(DataConstants.SevenNetGarlicSpecDictionary.Keys, seven.Select(s => s.SpecificationName));
            // The first spec keeps its saved 20, and the last row reads 0.
            Assert.Equal(new[] { 20.0, 0 }, new[] { seven.First().Volume, seven.Last().Volume });
        }
    }
}
