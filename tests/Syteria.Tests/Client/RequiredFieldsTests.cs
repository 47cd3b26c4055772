/*
 * Reads the messages the detail and order view models return from their string indexer, keyed by
 * property name; null means the field passes.
 */
using Syteria.ViewModel;
using Xunit;

namespace Syteria.Tests.Client
{
    /// <summary>
    /// 表单的必填项：对话框保存前 GridForm.UpdateBindingSources() 从视图模型得到的“xx不能为空”
    /// </summary>
    public class RequiredFieldsTests
    {
        [Fact]
        public void ManageDetailAndRawGarlicOrderFormsRequireNameAndType()
        {
            var shipper = new ManagerShipperDetailVM();
            var farmer = new ManagerFarmerDetailVM();
            var buyer = new ManagerBuyerDetailVM();
            var storager = new ManagerStoragerDetailVM();
            var sale = new SaleRawGarlicOrderVM();
            var purchase = new PurchaseRawGarlicOrderVM();
            // Fresh view models have every field empty and FarmTypeId unset, so each required
            // field reports; the storage customer's required name is CustomName, and of the fields
            // checked the purchase form requires only FarmTypeId.
            Assert.Equal(new[] { "配送员名称不能为空", "姓名不能为空", "名称不能为空", "姓名不能为空", "买货方不能为空", "类型不能为空", "类型不能为空" },
                new[] { shipper["ShipperName"], farmer["FarmerName"], buyer["BuyerName"], storager["CustomName"], sale["BuyerName"], sale["FarmTypeId"], purchase["FarmTypeId"] });
            // 手机号、地址、备注可空；收购开票的农户空着时记作散客
            Assert.Equal(new string[6], new[] { shipper["Phone"], shipper["Address"], buyer["Description"], storager["CustomPhone"], sale["BuyerPhone"], purchase["FarmerName"] });
            // Any non-empty name and any FarmTypeId (1 or 2 here) clears the message, giving four
            // nulls.
            shipper.ShipperName = "张三";
            sale.BuyerName = "李四";
            sale.FarmTypeId = 1;
            purchase.FarmTypeId = 2;
            Assert.Equal(new string[4], new[] { shipper["ShipperName"], sale["BuyerName"], sale["FarmTypeId"], purchase["FarmTypeId"] });
        }
    }
}
