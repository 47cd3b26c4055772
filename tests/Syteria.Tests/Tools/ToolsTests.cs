using System;
using System.IO;
using System.Linq;
using System.Net;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Stubs.Server;
using Syteria.Tests.Server;
using Syteria.ViewModel;
using Xunit;

namespace Syteria.Tests.Tools
{
    /// <summary>
    /// 工具：通讯录、短信、账单、广播、备忘录、考勤与名片，经ServiceFactory连到业务服务器替身
    /// </summary>
    [Collection(StandIn.Collection)]
    public class ToolsTests
    {
        /// <summary>
        /// Renames one group and then removes it along with its user. The SMS contact picker must
        /// then list only the remaining group and its contact.
        /// </summary>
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
            // With -1 as the group, the name search covers every group and returns the user from
            // the other group along with that group's name.
            Assert.Equal("农户", book.GetPhoneBooks("李", -1).Single().PhoneBookGroupName);
            long user = book.GetPhoneBooks("", group).Single().Id;
            Assert.True(book.ModifyPhoneBookUser(user, "张三丰", "13900003333", group).Flag);
            Assert.Equal("张三丰", book.GetPhoneBooks("", group).Single().Name);
            Assert.True(book.RemovePhoneBookUser(user).Flag);
            Assert.Equal("李四", book.GetPhoneBooks("", -1).Single().Name);
            Assert.True(book.RemovePhoneBookGroup(group).Flag);
            Assert.Equal("农户", book.GetPhoneBookGroups().Single().GroupName);
            // The SMS contact picker reads the same phone book, grouped by phone-book group.
            var picker = ServiceFactory.GetSerivce<ISmsService>().GetSmsContacts().Single();
            Assert.Equal(new[] { "农户", "李四" }, new[] { picker.GroupName, picker.SmsContactList.Single().ContactName });
        }

        /// <summary>
        /// Sending fails while the server is unpaid. Both an immediate and a timed send succeed
        /// while it is paid, and a draft is saved afterwards.
        /// </summary>
        [Fact]
        public void Sms()
        {
            StandIn.Login();
            var sms = ServiceFactory.GetSerivce<ISmsService>();
            // A new account must not start with the SMS config open status set to 1.
            Assert.NotEqual(1, sms.GetPurchaserSmsConfig().OpenStatus);
            var saas = ServiceFactory.GetSerivce<ISaasService>();
            // Opening the first SMS package must give back a non-empty payment URL.
            Assert.False(string.IsNullOrEmpty(saas.OpenSaas(saas.GetSmsAll().First().Id, 1).SaasPayUrl));
            Assert.False(sms.SendSms("", "13900001111", "你好").Flag);
            string today = DateTime.Now.ToString("yyyy-MM-dd"), time = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 08:30:00";
            // Paid is static server state, so it is reset in finally to keep a failed assertion
            // from leaving later tests with a paid server.
            SyteriaServer.Paid = true;
            try
            {
                Assert.True(sms.SendSms("", "13900001111,13900002222", "你好").Flag);
                // The timed message is scheduled for tomorrow at 08:30, so it cannot fall within
                // today's range.
                Assert.True(sms.SendTimingSms("", "13900001111", "明天见", time).Flag);
            }
            finally
            {
                SyteriaServer.Paid = false;
            }
            Assert.True(sms.SaveDraftSms("", "13900003333", "草稿").Flag);
            //已发送里有定时发送的，发送时间为定的时间
            var sent = sms.GetSentSms("", "");
            // The sent list holds the immediate message and then the timed one, and the timed
            // message's send time is the scheduled time, not the time it was submitted.
            Assert.Equal(new[] { "你好", "明天见", time }, sent.Select(s => s.Content).Concat(new[] { sent[1].SendTime }));
            Assert.True(sms.RemoveSentSms(sent[0].Id).Flag);
            // Once the immediate message is removed, only the one scheduled for tomorrow remains,
            // so a search over today finds nothing.
            Assert.Empty(sms.GetSentSms(today + " 00:00:00", today + " 23:59:59"));
            var draft = sms.GetDraftSms("", "").Single();
            Assert.Equal(new[] { "草稿", "13900003333" }, new[] { draft.Content, draft.AccepterPhone });
            // The trade SMS switch, the delay of 10 and the text must read back unchanged.
            Assert.True(sms.SaveTradeSmsConfig(true, 10, "谢谢惠顾").Flag);
            var trade = sms.GetTradeSmsConfig();
            Assert.Equal(new object[] { true, 10d, "谢谢惠顾" }, new object[] { trade.SwitchState, trade.SendTradeTime, trade.SmsContent });
        }

        /// <summary>
        /// Creates, edits and removes payments and receipts, checking the money, the pay-type text
        /// and what remains afterwards.
        /// </summary>
        [Fact]
        public void Bills()
        {
            StandIn.Login();
            var payment = ServiceFactory.GetSerivce<IAccountPaymentService>();
            var receipt = ServiceFactory.GetSerivce<IAccountReceiptService>();
            Assert.True(payment.CreatePayment("张三", "13900001111", 1, 500, "2024-05-01 08:00:00", "定金").Flag);
            Assert.True(payment.CreatePayment("李四", "", 2, 300, "2024-05-02 08:00:00", "").Flag);
            // Only the first payment falls on its day, which picks out its id.
            long id = payment.GetAll("2024-05-01 00:00:00", "2024-05-01 23:59:59", "", "").Single().Id;
            Assert.True(payment.ModifyPayment(id, "张三", "13900001111", 3, 800, "2024-05-01 08:00:00", "尾款").Flag);
            var one = payment.GetAccountPayment(id);
            Assert.Equal(new object[] { 800d, "13900001111", "微信", "尾款" }, new object[] { one.PayMoney, one.PayerPhoneNumber, one.PayTypeText, one.Description });
            Assert.True(payment.RemovePayment(id).Flag);
            // The remaining payment was created with an empty description, and it reads back as an
            // empty string.
            Assert.Equal("", payment.GetAll("", "", "", "").Single().Description);

            Assert.True(receipt.CreateReceipt("王五", "13900002222", 1, 1000, "2024-05-03 08:00:00", "货款").Flag);
            long rid = receipt.GetAll("", "", "", "").Single().Id;
            Assert.True(receipt.ModifyReceipt(rid, "王五", "13900002222", 4, 1200, "2024-05-03 08:00:00", "余款").Flag);
            var two = receipt.GetAccountReceipt(rid);
            Assert.Equal(new object[] { 1200d, "支付宝", "余款" }, new object[] { two.ReceiptMoney, two.ReceiptTypeText, two.Description });
            Assert.True(receipt.RemoveReceipt(rid).Flag);
            Assert.Empty(receipt.GetAll("", "", "", ""));
            // After the other bills are removed, the simple client list holds only the payer who
            // still has a payment.
            Assert.Equal("李四", ServiceFactory.GetSerivce<IAccountClientService>().getSimpleAll().Single().Name);
            Assert.Equal("转账", ServiceFactory.GetSerivce<ICommonService>().GetCurrentPayTypes().Single(s => s.PayTypeId == 2).PayTypeName);
        }

        /// <summary>
        /// The first payer's phone contains dashes. Selecting that client alone and then the whole
        /// list must leave both clients' tags in selection order.
        /// </summary>
        [Fact]
        public void PaymentFilterKeepsTheTagOfAClientWhosePhoneHoldsADash()
        {
            StandIn.Login();
            var payment = ServiceFactory.GetSerivce<IAccountPaymentService>();
            Assert.True(payment.CreatePayment("张三", "139-0000-1111", 1, 500, "2024-05-01 08:00:00", "").Flag);
            Assert.True(payment.CreatePayment("李四", "13900002222", 1, 300, "2024-05-02 08:00:00", "").Flag);
            //付款页按所选的客户同步筛选标签：先选张三，再加选李四
            var clients = ServiceFactory.GetSerivce<IAccountClientService>().getSimpleAll().Select(s => new AccountClientVM { Name = s.Name, Phone = s.Phone }).ToList();
            var paymentVm = new PaymentVM();
            paymentVm.SyncAccountClient(clients.Where(s => s.Name == "张三").ToList());
            paymentVm.SyncAccountClient(clients);
            Assert.Equal(new[] { "张三", "李四" }, paymentVm.SearchTagList.Select(s => s.TagName));
        }

        /// <summary>
        /// Creates a broadcast with an image file, checks the stored image by download, and checks
        /// that an edit keeps the image when no new file is given. After logging in as another
        /// account, the broadcast must be missing from that account's own list but present in the
        /// shared list.
        /// </summary>
        [Fact]
        public void Broadcasts()
        {
            StandIn.Login();
            var broadcast = ServiceFactory.GetSerivce<IBroadcastService>();
            string picture = Path.GetTempFileName();
            // A deterministic 3000-byte file, so the downloaded image can be compared byte for
            // byte.
            var bytes = Enumerable.Range(0, 3000).Select(i => (byte)(i * 13)).ToArray();
            File.WriteAllBytes(picture, bytes);
            Assert.True(broadcast.CreateBroadcast(picture, "13900001111", "收白皮蒜", "大量收购", 1, 50, "金乡").Flag);
            //开始、结束都是今天(日期选择框的文字)的一天
            string today = DateTime.Now.ToString("yyyy/MM/dd");
            var mine = broadcast.GetSelfBroadcast("大量", -1, today, today).Single();
            Assert.Equal("收白皮蒜", broadcast.GetBroadcast(mine.Id).Title);
            Assert.Equal(bytes, new WebClient().DownloadData(mine.ImageUrl));
            //修改时没有选新图片的留着原来的图片
            Assert.True(broadcast.ModifyBroadcast(mine.Id, null, "13900001111", "收红皮蒜", "大量收购", 1, 80, "金乡").Flag);
            Assert.Equal(new object[] { 80d, mine.ImageUrl }, new object[] { broadcast.GetBroadcast(mine.Id).Volume, broadcast.GetBroadcast(mine.Id).ImageUrl });
            // Read from the snapshot fetched before the edit.
            Assert.Equal("白皮蒜", mine.FarmTypeName);
            // Logs in again as a different account.
            StandIn.Login();
            Assert.Empty(broadcast.GetSelfBroadcast("", -1, "", ""));
            Assert.Contains(broadcast.GetCommonBroadcast("", -1, "", ""), s => s.Id == mine.Id);
            Assert.Equal("收红皮蒜", broadcast.GetBroadcast(mine.Id).Title);
        }

        [Fact]
        public void Memos()
        {
            StandIn.Login();
            var memo = ServiceFactory.GetSerivce<IMemoService>();
            Assert.True(memo.CreateMemo("给张三付款", 10, 1, "2024-05-01", "08:30", true).Flag);
            Assert.True(memo.CreateMemo("盘点冷库", 10, 1, "2024-05-01", "08:30", false).Flag);
            Assert.True(memo.CreateMemo("年终结账", 10, 1, DateTime.Now.AddYears(1).ToString("yyyy-MM-dd"), "08:30", true).Flag);
            // Due memo: reminder on, with a past date. The other two are either switched off or
            // dated a year ahead.
            long id = memo.GetAll(null, 0).Single(s => s.Content == "给张三付款").Id;
            //只有提醒开着、时间已到的备忘录，且只提醒一次
            Assert.Equal(id, memo.GetAlertMemoBy().Single().Id);
            Assert.Empty(memo.GetAlertMemoBy());
            Assert.True(memo.ModifyMemo(id, "给张三付尾款", 30, 1, "2024-05-02", "09:00", true).Flag);
            var one = memo.GetMemo(id);
            Assert.Equal(new object[] { "给张三付尾款", 30d, "2024-05-02" }, new object[] { one.Content, one.AheadTime, one.AlertDate });
            // Editing the memo to another past date with its reminder on makes it alert again.
            Assert.Equal(id, memo.GetAlertMemoBy().Single().Id);
            Assert.True(memo.RemoveMemo(id).Flag);
            Assert.Equal(2, memo.GetAll(null, 0).Count);
        }

        /// <summary>
        /// Renames a department, adds an employee to it, edits the employee, then removes both.
        /// Only the other department must remain.
        /// </summary>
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
            Assert.True(employee.CreateEmployee("张三", "370800199001010011", 1, "work_all_shift", deptId, 2).Flag);
            var row = employee.GetAll("", "张三", DateTime.Now.ToString("yyyy-MM-dd")).Single();
            Assert.Equal(new[] { "冷库一部", "全班" }, new[] { row.DeptName, row.WorkShiftName });
            // The department's employee count includes the new employee.
            Assert.Equal(1, dept.GetDept(deptId).EmployeeCount);
            Assert.True(employee.ModifyEmployee(row.Id, "张三", 0, "work_half_shift", deptId, 1).Flag);
            var one = employee.GetEmployee(row.Id);
            Assert.Equal(new object[] { "work_half_shift", 1, 0 }, new object[] { one.WorkShiftCode, one.Identity, one.Sex });
            Assert.True(employee.RemoveEmployee(row.Id).Flag);
            Assert.Empty(employee.GetAll("", "", null));
            Assert.True(dept.RemoveDept(deptId).Flag);
            Assert.Equal("财务", dept.GetAll(-1, null, null).Single().DeptName);
        }

        /// <summary>
        /// Saves the shifts twice: the second save replaces the all-shift times, and there are
        /// still three shifts.
        /// </summary>
        [Fact]
        public void AttendanceSettings()
        {
            StandIn.Login();
            var config = ServiceFactory.GetSerivce<IWorkConfigService>();
            Assert.True(config.SaveWorkShift("07:00-11:00", "07:00-12:00", "07:00-18:00").Flag);
            Assert.True(config.SaveWorkShift("07:00-11:00", "07:00-12:00", "06:30-17:30").Flag);
            var shifts = config.GetWorkShift();
            var all = shifts.Single(s => s.ShitfCode == "work_all_shift");
            // The third argument of SaveWorkShift supplies the all-shift start and end.
            Assert.Equal(new object[] { 3, "全班", "06:30", "17:30" }, new object[] { shifts.Count, all.ShiftName, all.WorkStartTime, all.WorkEndTime });
            Assert.True(config.SaveWorkRule(5, 10, 15).Flag);
            // The second value given to SaveWorkRule is stored as the late-limit rule and read
            // back as the text "10".
            Assert.Equal("10", config.GetWorkRule().Single(s => s.RuleCode == "work_rule_late_limit_time").RuleValue);
            var dept = ServiceFactory.GetSerivce<IWorkDeptService>();
            Assert.True(dept.CreateDept("财务").Flag);
            Assert.True(config.CreateWorkDeptSalary(dept.GetAll(-1, null, null).Single().Id, 1, 80, 100, 150, 10, 10).Flag);
            var rule = config.GetWorkDeptSalaryAll().Single();
            Assert.Equal("财务", rule.DeptName);
            Assert.True(config.ModifyWorkDeptSalary(rule.Id, rule.DeptId, 1, 90, 110, 160, 20, 20).Flag);
            Assert.Equal(160, config.GetWorkDeptSalary(rule.Id).AllShiftSalary);
            Assert.True(config.RemoveWorkDeptSalary(rule.Id).Flag);
            Assert.Empty(config.GetWorkDeptSalaryAll());
        }

        /// <summary>
        /// Sets up shifts, a department with salary rules for both sexes, and a half-shift employee
        /// of sex 1. It then checks sign-in repair, the monthly sheet, sign details, salary and the
        /// operation log.
        /// </summary>
        [Fact]
        public void SignsAttendanceSheetSalaryAndLog()
        {
            StandIn.Login();
            var config = ServiceFactory.GetSerivce<IWorkConfigService>();
            Assert.True(config.SaveWorkShift("07:00-11:00", "07:00-12:00", "07:00-18:00").Flag);
            var dept = ServiceFactory.GetSerivce<IWorkDeptService>();
            Assert.True(dept.CreateDept("冷库").Flag);
            long deptId = dept.GetAll(-1, null, null).Single().Id;
            Assert.True(config.CreateWorkDeptSalary(deptId, 0, 70, 90, 140, 10, 10).Flag);
            Assert.True(config.CreateWorkDeptSalary(deptId, 1, 80, 100, 150, 10, 10).Flag);
            var employee = ServiceFactory.GetSerivce<IWorkEmployeeService>();
            Assert.True(employee.CreateEmployee("张三", "370800199001010011", 1, "work_half_shift", deptId, 2).Flag);
            long id = employee.GetAll("", "", null).Single().Id;
            var sign = ServiceFactory.GetSerivce<IWorkSignService>();
            string today = DateTime.Now.ToString("yyyy-MM-dd"), month = DateTime.Now.ToString("yyyy-MM");
            // Repairing a sign-in for an id that does not exist fails.
            Assert.False(sign.RepairEmployeeSign(id + 1000, today).Flag);
            Assert.True(sign.RepairEmployeeSign(id, today).Flag);
            // Repairing the same day twice still counts one attendance day on the monthly sheet.
            Assert.True(sign.RepairEmployeeSign(id, today).Flag);
            var row = sign.GetWorkAttendance(month).Single();
            Assert.Equal(new object[] { "张三", 1L, 0L, DateTime.Now.Day }, new object[] { row.EmployeeName, row.AttendanceDayCount, row.AbsentDayCount, row.WorkAttendanceDayList.Single().Day });
            var detail = sign.GetSignDetail(today + " 00:00:00", today + " 23:59:59", "张", deptId, -1).Single();
            // The sign-out time is the end of the half shift saved as 07:00-12:00.
            Assert.Equal(new[] { "张三", "冷库", "半班", today + " 12:00" }, new[] { detail.EmployeeName, detail.DeptName, detail.WorkShiftName, detail.SignEndTime });
            // No sign-ins exist before today in this month, so that range is empty.
            Assert.Empty(sign.GetSignDetail(month + "-01 00:00:00", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59", "", -1, -1));
            //工资：按部门里同性别的工资标准，半班一天
            var salary = ServiceFactory.GetSerivce<IWorkEmployeeSalaryService>().GetEmployeeSalary(month + "-01", today).Single();
            // The sex-1 rule's half-shift rate is 100, so one half-shift day gives 100, with no
            // all-shift days.
            Assert.Equal(new object[] { 1L, 100d, 0L, 100d }, new object[] { salary.HalfShiftDay, salary.HalfShiftSalary, salary.AllShiftDay, salary.EmployeeSalary });
            Assert.Empty(ServiceFactory.GetSerivce<IWorkOperationLogService>().GetAll(null));
        }

        [Fact]
        public void BusinessCard()
        {
            StandIn.Login();
            var card = ServiceFactory.GetSerivce<IEnterpriseCardService>();
            // The comma-separated target string is read back as separate items after the phone
            // number.
            Assert.True(card.SaveEnterpriseCard("", "金乡蒜业", "金乡县", "0537-1234567", "NET_RAW_PUARCHASE,STORAGE_TAKE").Flag);
            var one = card.GetEnterpriseCard();
            Assert.Equal(new[] { "0537-1234567", "NET_RAW_PUARCHASE", "STORAGE_TAKE" }, new[] { one.PhoneNumber }.Concat(one.Targets));
            //约60 KB的二维码图片(Base64超过65,520个字符)
            string qrCode = Convert.ToBase64String(Enumerable.Range(0, 60000).Select(i => (byte)(i * 7)).ToArray());
            // Saving with an empty target string clears the targets, and the long QR code must
            // read back unchanged.
            Assert.True(card.SaveEnterpriseCard(qrCode, "金乡蒜业", "金乡县", "0537-1234567", "").Flag);
            Assert.Empty(card.GetEnterpriseCard().Targets);
            Assert.Equal(qrCode, card.GetEnterpriseCard().QrCode);
        }
    }
}
