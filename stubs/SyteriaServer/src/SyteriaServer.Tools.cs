// 业务服务器替身(stand-in)的工具部分：通讯录、短信、账单、广播、备忘录、考勤与名片按客户端页面读取的形状回答，
// 名称、人数、天数和工资都从保存的数据算出；其余路由交给通用规则。短信套餐和付款方式是真实服务器自带、
// 客户端只读的数据，这里以最简单的形式随替身提供。短信服务始终未开通：openSaas给出支付链接，但订单从不完成。
// 没有连接考勤机，考勤机的操作日志始终为空。
using Newtonsoft.Json.Linq;
using Syteria.Cores;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syteria.Stubs.Server
{
    public partial class SyteriaServer
    {
        /// <summary>
        /// 付款/收款方式，Id为序号加一(与账单对话框的选项相同)
        /// </summary>
        private static readonly string[] PayTypes = { "现金", "转账", "微信", "支付宝", "支票" };

        /// <summary>
        /// 在售的短信套餐
        /// </summary>
        private static readonly JArray SmsPackages = new JArray(
            new JObject { ["Id"] = 1, ["Name"] = "短信100条", ["SaasCode"] = "sms", ["SaasConfigValue"] = "100", ["SaasMoney"] = 10, ["Enabled"] = true },
            new JObject { ["Id"] = 2, ["Name"] = "短信1000条", ["SaasCode"] = "sms", ["SaasConfigValue"] = "1000", ["SaasMoney"] = 90, ["Enabled"] = true });

        /// <summary>
        /// 班次：代码、名称、保存时的参数名(也是工资标准和工资的字段名前缀)
        /// </summary>
        private static readonly string[][] Shifts =
        {
            new[] { "work_morning_shift", "早班", "MorningShift" },
            new[] { "work_half_shift", "半班", "HalfShift" },
            new[] { "work_all_shift", "全班", "AllShift" }
        };

        /// <summary>
        /// 考勤规则：代码、名称、保存时的参数名
        /// </summary>
        private static readonly string[][] Rules =
        {
            new[] { "work_rule_repeat_invalid", "重复打卡无效时间", "RepeatInvalidTime" },
            new[] { "work_rule_late_limit_time", "迟到时限", "LateLimitTime" },
            new[] { "work_rule_leave_limit_time", "早退时限", "LeaveLimitTime" }
        };

        /// <summary>
        /// 空白的占位图片(1×1的白色PNG)：没有选图片的广播用它
        /// </summary>
        private static readonly byte[] BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        #region 工具：通讯录、短信、账单、广播、备忘录、考勤、名片
        /// <summary>
        /// 工具页面的请求：直接回答算出的数据，或把读请求的记录挑出来、补上名称等字段后交给通用规则；不是工具的请求返回null
        /// </summary>
        private string Tools(Route route, JObject q, JArray list)
        {
            string key = Source(route);
            IEnumerable<JObject> records = null;
            Action<JObject> join = null;
            switch (route.Path)
            {
                case "/api/PhoneBook/getPhoneBooks":
                    string keyword = (string)Get(q, "keyword") ?? "";
                    records = List(current, key).Where(r => new[] { (string)r["ContactName"], (string)r["Phone"] }.Any(s => (s ?? "").Contains(keyword)));
                    join = r => r["PhoneBookGroupName"] = GroupName(r);
                    break;
                case "/api/Sms/getSmsContacts":
                    var book = Records("/api/PhoneBook/createPhoneBook");
                    var names = Records("/api/PhoneBook/createPhoneBookGroup").Select(s => (string)s["GroupName"]).Concat(book.Select(GroupName)).Distinct();
                    return Reply(1000, null, new JArray(names.Select(n => new JObject
                    {
                        ["GroupName"] = n,
                        ["SmsContactList"] = new JArray(book.Where(c => GroupName(c) == n).Select(c => new JObject { ["ContactName"] = c["ContactName"], ["Phone"] = c["Phone"] }))
                    })));
                case "/api/Sms/getSentSms":
                    //已发送的包括定时发送的，发送时间为定的时间
                    records = List(current, key).Concat(Records("/api/Sms/sendTimingSms"));
                    goto case "/api/Sms/getDraftSms";
                case "/api/Sms/getDraftSms":
                    join = r =>
                    {
                        var phones = ((string)r["Phones"] ?? "").Split(',');
                        r["AccepterPhone"] = r["Phones"];
                        r["Accepter"] = !string.IsNullOrEmpty((string)r["Contacts"]) ? r["Contacts"]
                            : string.Join(",", Records("/api/PhoneBook/createPhoneBook").Where(c => phones.Contains((string)c["Phone"])).Select(c => (string)c["ContactName"]));
                        if (route.Name == "getSentSms") r["SendTime"] = r["Time"] ?? r["AddTime"];
                    };
                    break;
                case "/api/Sms/getTradeSmsConfig":
                    var config = List(current, key).LastOrDefault() ?? new JObject();
                    return Reply(1000, null, Conform(new JObject { ["SwitchState"] = config["OnOff"], ["SendTradeTime"] = config["TradeTime"], ["SmsContent"] = config["SmsContent"] }, route.Data));
                case "/api/Saas/getSmsAll":
                    return Reply(1000, null, Conform(SmsPackages, route.Data));
                case "/api/Saas/openSaas":
                    if (!SmsPackages.Any(s => (string)s["Id"] == (string)Get(q, "id"))) return Reply(1001, "短信套餐不存在");
                    long order = ++nextId;
                    return Reply(1000, null, new JObject { ["SaasOrderId"] = order, ["SaasOrderNumber"] = "S" + DateTime.Now.ToString("yyyyMMdd") + order, ["SaasPayUrl"] = "http://127.0.0.1:" + Port + "/pay/" + order });
                case "/api/Common/getCurrentPayTypes":
                    return Reply(1000, null, new JArray(PayTypes.Select((s, i) => new JObject { ["PayTypeId"] = i + 1, ["PayTypeName"] = s })));
                case "/api/AccountPayment/getAll":
                case "/api/AccountPayment/getAccountPayment":
                    join = r => Bill(r, "PayMoney", "PayerPhoneNumber", "PayType");
                    break;
                case "/api/AccountReceipt/getAll":
                case "/api/AccountReceipt/getAccountReceipt":
                    join = r => Bill(r, "ReceiptMoney", "PayeePhoneNumber", "ReceiptType");
                    break;
                case "/api/AccountClient/getSimpleAll":
                    //往来单位：账单里出现过的付款人和收款人
                    var clients = Records("/api/AccountPayment/createPayment").Select(s => new { Name = (string)s["Payer"], Phone = (string)s["Phone"] })
                        .Concat(Records("/api/AccountReceipt/createReceipt").Select(s => new { Name = (string)s["Payee"], Phone = (string)s["Phone"] }));
                    return Reply(1000, null, new JArray(clients.Distinct().Select(s => new JObject { ["Name"] = s.Name, ["Phone"] = s.Phone })));
                case "/api/Broadcast/createBroadcast":
                    //客户端打开广播时总是载入ImageUrl：没有选图片的广播用空白的占位图片
                    if (q["ImageUrl"] == null) q["ImageUrl"] = Picture(BlankPicture);
                    break;
                case "/api/Broadcast/getCommonBroadcast":
                case "/api/Broadcast/getBroadcast":
                    //广播大厅是所有账户共有的
                    records = stores.Values.Where(s => s.ContainsKey(key)).SelectMany(s => s[key]);
                    goto case "/api/Broadcast/getSelfBroadcast";
                case "/api/Broadcast/getSelfBroadcast":
                    join = r => r["FarmTypeName"] = DataConstants.FarmTypeDictionary.FirstOrDefault(s => s.Value.ToString() == (string)r["FarmTypeId"]).Key;
                    break;
                case "/api/Memo/getAlertMemoBy":
                    //提醒开着、提醒时间(提醒日期时间减提前分钟)已到、还没有为这个提醒时间提醒过的备忘录；每个只提醒一次
                    records = List(current, key).Where(r => string.Equals((string)r["IsAlert"], "true", StringComparison.OrdinalIgnoreCase)
                        && Date(r["AlertDate"] + " " + r["AlertTime"])?.AddMinutes(-(Num(r["AheadTime"]) ?? 0)) <= DateTime.Now
                        && (string)r["Reminded"] != r["AlertDate"] + " " + r["AlertTime"]).ToList();
                    foreach (var memo in records) memo["Reminded"] = memo["AlertDate"] + " " + memo["AlertTime"];
                    break;
                case "/api/EnterpriseCard/getEnterpriseCard":
                    join = r => r["Targets"] = new JArray(((string)r["ConfigValue"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "/api/WorkDept/getAll":
                case "/api/WorkDept/getDept":
                    join = r => r["EmployeeCount"] = Records("/api/WorkEmployee/createEmployee").Count(s => (string)s["DeptId"] == (string)r["Id"]);
                    break;
                case "/api/WorkEmployee/getAll":
                case "/api/WorkEmployee/getEmployee":
                    join = r =>
                    {
                        r.Merge(Staff(r));
                        r["CreateTime"] = r["AddTime"];
                    };
                    break;
                case "/api/WorkConfig/getWorkDeptSalaryAll":
                case "/api/WorkConfig/getWorkDeptSalary":
                    join = r => r["DeptName"] = DeptName(r["DeptId"]);
                    break;
                case "/api/WorkConfig/saveWorkShift":
                    foreach (var shift in Shifts)
                    {
                        var times = ((string)Get(q, shift[2]) ?? "").Split('-');
                        Coded(route.Key, "ShitfCode", shift[0], new JObject { ["ShiftName"] = shift[1], ["WorkStartTime"] = times[0], ["WorkEndTime"] = times.Last() });
                    }
                    return Reply(1000, null);
                case "/api/WorkConfig/saveWorkRule":
                    foreach (var rule in Rules) Coded(route.Key, "RuleCode", rule[0], new JObject { ["RuleName"] = rule[1], ["RuleValue"] = Get(q, rule[2]) });
                    return Reply(1000, null);
                case "/api/WorkSign/repairEmployeeSign":
                    return Repair(q);
                case "/api/WorkSign/getSignDetail":
                    join = r =>
                    {
                        var employee = Records("/api/WorkEmployee/createEmployee").FirstOrDefault(s => (string)s["Id"] == (string)r["EmployeeId"]);
                        foreach (var field in employee == null ? new JProperty[0] : Staff(employee).Properties().Where(s => r[s.Name] == null).ToArray()) r[field.Name] = field.Value;
                        r["WorkShiftName"] = ShiftName(r["WorkShiftCode"]);
                    };
                    break;
                case "/api/WorkSign/getWorkAttendance":
                    return Reply(1000, null, Conform(new JArray(Records("/api/WorkEmployee/createEmployee").Select(s => Sheet(s, (string)Get(q, "workTime") ?? ""))), route.Data));
                case "/api/WorkEmployeeSalary/getEmployeeSalary":
                    return Reply(1000, null, Conform(new JArray(Records("/api/WorkEmployee/createEmployee").Select(s => Salary(s, (string)Get(q, "sTime"), (string)Get(q, "eTime")))), route.Data));
            }
            return join == null && records == null ? null : Joined(route, q, list, records, join);
        }

        /// <summary>
        /// 把读请求的记录(没有挑出时为资源的全部记录)复制一份、用join补上字段后交给通用规则
        /// </summary>
        private string Joined(Route route, JObject q, JArray list, IEnumerable<JObject> records, Action<JObject> join)
        {
            string key = Source(route);
            var view = new Dictionary<string, List<JObject>>(current);
            view[key] = (records ?? List(current, key)).Select(r =>
            {
                var row = (JObject)r.DeepClone();
                join?.Invoke(row);
                return row;
            }).ToList();
            return Generic(route, q, list, view);
        }

        /// <summary>
        /// 当前账户在某个写接口下保存的记录
        /// </summary>
        private List<JObject> Records(string path)
        {
            return List(current, routes.First(s => s.Path == path).Key);
        }

        /// <summary>
        /// 联系人所在分组的名称，分组已删除时为“未分组”
        /// </summary>
        private string GroupName(JObject contact)
        {
            var group = Records("/api/PhoneBook/createPhoneBookGroup").FirstOrDefault(s => (string)s["Id"] == (string)contact["PhoneBookGroupId"]);
            return group == null ? "未分组" : (string)group["GroupName"];
        }

        /// <summary>
        /// 账单的金额、电话和付款方式名称(客户端以money、phone、payType/receiptType发送)
        /// </summary>
        private static void Bill(JObject bill, string money, string phone, string type)
        {
            bill[money] = bill["Money"];
            bill[phone] = bill["Phone"];
            bill[type + "Text"] = PayTypes.ElementAtOrDefault((int)(Num(bill[type]) ?? 0) - 1);
        }

        private string DeptName(JToken id)
        {
            return (string)Records("/api/WorkDept/createDept").FirstOrDefault(s => (string)s["Id"] == (string)id)?["DeptName"];
        }

        /// <summary>
        /// 员工的性别、部门名称和班次名称
        /// </summary>
        private JObject Staff(JObject employee)
        {
            return new JObject
            {
                ["EmployeeId"] = employee["Id"], ["EmployeeName"] = employee["EmployeeName"], ["EmployeeCode"] = employee["EmployeeCode"], ["Sex"] = employee["Sex"],
                ["DeptId"] = employee["DeptId"], ["DeptName"] = DeptName(employee["DeptId"]), ["WorkShiftCode"] = employee["WorkShiftCode"],
                ["WorkShiftName"] = ShiftName(employee["WorkShiftCode"])
            };
        }

        private static string ShiftName(JToken code)
        {
            return Shifts.FirstOrDefault(s => s[0] == (string)code)?[1];
        }

        /// <summary>
        /// 按代码保存一行设置：已有这个代码的行就修改，没有就添加
        /// </summary>
        private void Coded(string key, string field, string code, JObject fields)
        {
            fields[field] = code;
            var row = List(current, key).FirstOrDefault(s => (string)s[field] == code);
            if (row == null) Insert(List(current, key), fields);
            else Modify(row, fields);
        }

        private IEnumerable<JObject> Signs(JObject employee)
        {
            return Records("/api/WorkSign/repairEmployeeSign").Where(s => (string)s["EmployeeId"] == (string)employee["Id"]);
        }

        /// <summary>
        /// 补签：员工这一天按其班次的上下班时间签到一次(已签过的日子不再添加)
        /// </summary>
        private string Repair(JObject q)
        {
            var employee = Records("/api/WorkEmployee/createEmployee").FirstOrDefault(s => (string)s["Id"] == (string)Get(q, "employeeId"));
            if (employee == null) return Reply(1001, "员工不存在或已删除");
            string day = (string)Get(q, "workTime");
            if (Signs(employee).Any(s => (string)s["WorkTime"] == day)) return Reply(1000, null);
            var shift = Records("/api/WorkConfig/saveWorkShift").FirstOrDefault(s => (string)s["ShitfCode"] == (string)employee["WorkShiftCode"]) ?? new JObject();
            Insert(Records("/api/WorkSign/repairEmployeeSign"), new JObject
            {
                ["EmployeeId"] = employee["Id"], ["WorkTime"] = day, ["WorkShiftCode"] = employee["WorkShiftCode"], ["ShiftStartTime"] = shift["WorkStartTime"], ["ShiftEndTime"] = shift["WorkEndTime"],
                ["SignStartTime"] = (day + " " + shift["WorkStartTime"]).Trim(), ["SignEndTime"] = (day + " " + shift["WorkEndTime"]).Trim(), ["LateTime"] = 0, ["LeaveTime"] = 0
            });
            return Reply(1000, null);
        }

        /// <summary>
        /// 员工一个月(yyyy-MM)的考勤：签到的日子(状态1)、迟到早退的天数，以及入职后到今天为止没有签到的天数(缺勤)
        /// </summary>
        private JObject Sheet(JObject employee, string month)
        {
            var signs = Signs(employee).Where(s => ((string)s["WorkTime"] ?? "").StartsWith(month)).ToList();
            DateTime first = Date(month + "-01") ?? DateTime.Today, joined = Date(employee["AddTime"])?.Date ?? first;
            DateTime from = joined > first ? joined : first, to = first.AddMonths(1).AddDays(-1) < DateTime.Today ? first.AddMonths(1).AddDays(-1) : DateTime.Today;
            return new JObject
            {
                ["EmployeeId"] = employee["Id"], ["EmployeeName"] = employee["EmployeeName"], ["WorkDate"] = month, ["AttendanceDayCount"] = signs.Count,
                ["LateDayCount"] = signs.Count(s => Num(s["LateTime"]) > 0), ["LeaveDayCount"] = signs.Count(s => Num(s["LeaveTime"]) > 0),
                ["AbsentDayCount"] = Enumerable.Range(0, Math.Max((to - from).Days + 1, 0)).Count(i => signs.All(s => Date(s["WorkTime"]) != from.AddDays(i))),
                ["WorkAttendanceDayList"] = new JArray(signs.Select(s => new JObject { ["Day"] = Date(s["WorkTime"])?.Day, ["Status"] = 1 }))
            };
        }

        /// <summary>
        /// 员工在一段时间里的工资：各班次签到的天数乘部门(同性别优先)工资标准里同名的日工资，减去迟到、早退的扣款
        /// </summary>
        private JObject Salary(JObject employee, string sTime, string eTime)
        {
            DateTime? start = Date(sTime), end = Date(eTime);
            var row = Staff(employee);
            var signs = Signs(employee).Where(s => (start == null || Date(s["WorkTime"]) >= start) && (end == null || Date(s["WorkTime"]) <= end)).ToList();
            var rule = Records("/api/WorkConfig/createWorkDeptSalary").Where(s => (string)s["DeptId"] == (string)row["DeptId"])
                .OrderBy(s => (string)s["Sex"] != (string)row["Sex"]).FirstOrDefault() ?? new JObject();
            double total = 0;
            foreach (var shift in Shifts)
            {
                long days = signs.Count(s => (string)s["WorkShiftCode"] == shift[0]);
                double pay = days * (Num(rule[shift[2] + "Salary"]) ?? 0);
                row[shift[2] + "Day"] = days;
                row[shift[2] + "Salary"] = pay;
                total += pay;
            }
            row["LateChargeSalary"] = signs.Count(s => Num(s["LateTime"]) > 0) * (Num(rule["LateCharge"]) ?? 0);
            row["LeaveChargeSalary"] = signs.Count(s => Num(s["LeaveTime"]) > 0) * (Num(rule["LeaveCharge"]) ?? 0);
            row["EmployeeSalary"] = total - (double)row["LateChargeSalary"] - (double)row["LeaveChargeSalary"];
            row["WorkTime"] = string.Join(" ~ ", new[] { sTime, eTime }.Where(s => !string.IsNullOrEmpty(s)));
            return row;
        }
        #endregion
    }
}
