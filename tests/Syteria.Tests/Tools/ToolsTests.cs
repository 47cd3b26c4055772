using System;
using System.Linq;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Stubs.Server;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Tools
{
    /// <summary>
    /// 工具(T1–T22)：通讯录、短信、账单、广播、备忘录与考勤，经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class ToolsTests
    {
        [Fact]
        public void PhoneBook()
        {
            StandIn.Login();
            var book = ServiceFactory.GetSerivce<IPhoneBookService>();
            Assert.True(book.CreatePhoneBookGroup("客户").Flag);
            Assert.True(book.CreatePhoneBookGroup("农户").Flag);
            long group = book.GetPhoneBookGroups().Single(s => s.GroupName == "客户").Id;
            Assert.True(book.ModifyPhoneBookGroup(group, "老客户").Flag);
            long other = book.GetPhoneBookGroups().Single(s => s.GroupName == "农户").Id;
            Assert.True(book.CreatePhoneBookUser("张三", "13900001111", group).Flag);
            Assert.True(book.CreatePhoneBookUser("李四", "13900002222", other).Flag);
            long user = book.GetPhoneBooks("", group).Single().Id;
            Assert.True(book.ModifyPhoneBookUser(user, "张三丰", "13900003333", group).Flag);
            Assert.Equal("张三丰", book.GetPhoneBooks("", group).Single().Name);
            Assert.True(book.RemovePhoneBookUser(user).Flag);
            Assert.Equal("李四", book.GetPhoneBooks("", -1).Single().Name);
            Assert.True(book.RemovePhoneBookGroup(group).Flag);
            Assert.Equal("农户", book.GetPhoneBookGroups().Single().GroupName);
        }

        [Fact]
        public void Sms()
        {
            StandIn.Login();
            var sms = ServiceFactory.GetSerivce<ISmsService>();
            Assert.NotEqual(1, sms.GetPurchaserSmsConfig().OpenStatus);
            var saas = ServiceFactory.GetSerivce<ISaasService>();
            Assert.True(saas.GetSmsAll().Flag);
            Assert.True(saas.OpenSaas(1, 1).Flag);
            SyteriaServer.Paid = true;
            try
            {
                Assert.True(sms.SendSms("", "13900001111,13900002222", "你好").Flag);
                Assert.True(sms.SendTimingSms("", "13900001111", "明天见", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss")).Flag);
            }
            finally
            {
                SyteriaServer.Paid = false;
            }
            Assert.True(sms.SaveDraftSms("", "13900003333", "草稿").Flag);
            var sent = sms.GetSentSms("", "");
            Assert.Equal("你好", sent.Single().Content);
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.True(sms.RemoveSentSms(sent.Single().Id).Flag);
            Assert.Empty(sms.GetSentSms(today + " 00:00:00", today + " 23:59:59"));
            Assert.Equal("草稿", sms.GetDraftSms("", "").Single().Content);
            Assert.True(sms.SaveTradeSmsConfig(true, 10, "谢谢惠顾").Flag);
            Assert.Equal("谢谢惠顾", sms.GetTradeSmsConfig().SmsContent);
        }

        [Fact]
        public void Bills()
        {
            StandIn.Login();
            var payment = ServiceFactory.GetSerivce<IAccountPaymentService>();
            var receipt = ServiceFactory.GetSerivce<IAccountReceiptService>();
            Assert.True(payment.CreatePayment("张三", "13900001111", 1, 500, "2024-05-01 08:00:00", "定金").Flag);
            Assert.True(payment.CreatePayment("李四", "", 2, 300, "2024-05-02 08:00:00", "").Flag);
            long id = payment.GetAll("2024-05-01 00:00:00", "2024-05-01 23:59:59", "", "").Single().Id;
            Assert.True(payment.ModifyPayment(id, "张三", "13900001111", 3, 800, "2024-05-01 08:00:00", "尾款").Flag);
            Assert.Equal("尾款", payment.GetAccountPayment(id).Description);
            Assert.True(payment.RemovePayment(id).Flag);
            Assert.Equal("", payment.GetAll("", "", "", "").Single().Description);

            Assert.True(receipt.CreateReceipt("王五", "13900002222", 1, 1000, "2024-05-03 08:00:00", "货款").Flag);
            long rid = receipt.GetAll("", "", "", "").Single().Id;
            Assert.True(receipt.ModifyReceipt(rid, "王五", "13900002222", 4, 1200, "2024-05-03 08:00:00", "余款").Flag);
            Assert.Equal("余款", receipt.GetAccountReceipt(rid).Description);
            Assert.True(receipt.RemoveReceipt(rid).Flag);
            Assert.Empty(receipt.GetAll("", "", "", ""));
            Assert.True(ServiceFactory.GetSerivce<IAccountClientService>().getSimpleAll().Flag);
        }

        [Fact]
        public void Broadcasts()
        {
            StandIn.Login();
            var broadcast = ServiceFactory.GetSerivce<IBroadcastService>();
            Assert.True(broadcast.CreateBroadcast(null, "13900001111", "收白皮蒜", "大量收购", 1, 50, "金乡").Flag);
            var mine = broadcast.GetSelfBroadcast("大量", -1, "", "").Single();
            Assert.Equal("收白皮蒜", broadcast.GetBroadcast(mine.Id).Title);
            Assert.True(broadcast.ModifyBroadcast(mine.Id, null, "13900001111", "收红皮蒜", "大量收购", 1, 80, "金乡").Flag);
            Assert.Equal(80, broadcast.GetBroadcast(mine.Id).Volume);
            Assert.True(broadcast.GetCommonBroadcast("", -1, "", "").Flag);
        }

        [Fact]
        public void Memos()
        {
            StandIn.Login();
            var memo = ServiceFactory.GetSerivce<IMemoService>();
            Assert.True(memo.CreateMemo("给张三付款", 10, 1, "2024-05-01", "08:30", true).Flag);
            long id = memo.GetAll(null, 0).Single().Id;
            Assert.True(memo.ModifyMemo(id, "给张三付尾款", 30, 1, "2024-05-02", "09:00", true).Flag);
            var one = memo.GetMemo(id);
            Assert.Equal(new object[] { "给张三付尾款", 30d, "2024-05-02" }, new object[] { one.Content, one.AheadTime, one.AlertDate });
            Assert.True(memo.GetAlertMemoBy().Flag);
            Assert.True(memo.RemoveMemo(id).Flag);
            Assert.Empty(memo.GetAll(null, 0));
        }

        [Fact]
        public void EmployeesAndDepartments()
        {
            StandIn.Login();
            var dept = ServiceFactory.GetSerivce<IWorkDeptService>();
            Assert.True(dept.CreateDept("冷库").Flag);
            Assert.True(dept.CreateDept("财务").Flag);
            long deptId = dept.GetAll(-1, "冷库", null).Single().Id;
            Assert.True(dept.ModifyDept(deptId, "冷库一部").Flag);
            var employee = ServiceFactory.GetSerivce<IWorkEmployeeService>();
            Assert.True(employee.CreateEmployee("张三", "370800199001010011", 1, "ALL", deptId, 2).Flag);
            long id = employee.GetAll("", "张三", null).Single().Id;
            Assert.True(employee.ModifyEmployee(id, "张三", 0, "HALF", deptId, 1).Flag);
            var one = employee.GetEmployee(id);
            Assert.Equal(new object[] { "HALF", 1 }, new object[] { one.WorkShiftCode, one.Identity });
            Assert.True(employee.RemoveEmployee(id).Flag);
            Assert.Empty(employee.GetAll("", "", null));
            Assert.True(dept.RemoveDept(deptId).Flag);
            Assert.Equal("财务", dept.GetAll(-1, null, null).Single().DeptName);
        }

        [Fact]
        public void AttendanceSettings()
        {
            StandIn.Login();
            var config = ServiceFactory.GetSerivce<IWorkConfigService>();
            Assert.True(config.SaveWorkShift("07:00-11:00", "07:00-12:00", "07:00-18:00").Flag);
            Assert.True(config.GetWorkShift().Flag);
            Assert.True(config.SaveWorkRule(5, 10, 15).Flag);
            Assert.True(config.GetWorkRule().Flag);
            Assert.True(config.CreateWorkDeptSalary(1, 1, 80, 100, 150, 10, 10).Flag);
            long id = config.GetWorkDeptSalaryAll().Single().Id;
            Assert.True(config.ModifyWorkDeptSalary(id, 1, 1, 90, 110, 160, 20, 20).Flag);
            Assert.Equal(160, config.GetWorkDeptSalary(id).AllShiftSalary);
            Assert.True(config.RemoveWorkDeptSalary(id).Flag);
            Assert.Empty(config.GetWorkDeptSalaryAll());
            Assert.True(ServiceFactory.GetSerivce<IWorkEmployeeSalaryService>().GetEmployeeSalary("2024-05-01", "2024-05-31").Flag);
        }

        [Fact]
        public void SignsAttendanceSheetAndLog()
        {
            StandIn.Login();
            var sign = ServiceFactory.GetSerivce<IWorkSignService>();
            Assert.True(sign.GetWorkAttendance(DateTime.Now.ToString("yyyy-MM")).Flag);
            Assert.True(sign.RepairEmployeeSign(1, DateTime.Now.ToString("yyyy-MM-dd")).Flag);
            Assert.True(sign.GetSignDetail("", "", "", -1, -1).Flag);
            Assert.True(ServiceFactory.GetSerivce<IWorkOperationLogService>().GetAll(null).Flag);
        }
    }
}
