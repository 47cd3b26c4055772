// 业务服务器替身(stand-in)的一部分：购销、首页、管理、设置页读回的专门回答，都从保存的数据算出。
// 净蒜规格表取自Syteria.Biz的DataConstants，省/市/区县列表取自随替身提供的Regions.txt。
using Newtonsoft.Json.Linq;
using Syteria.Biz.Entity.Remote;
using Syteria.Cores;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syteria.Stubs.Server
{
    public partial class SyteriaServer
    {
        /// <summary>
        /// 省/市/区县：代码和名称(Regions.txt，#开头的行是说明)
        /// </summary>
        private static readonly string[][] RegionRows = new StreamReader(typeof(SyteriaServer).Assembly.GetManifestResourceStream("Regions.txt"), Encoding.UTF8).ReadToEnd()
            .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(s => !s.StartsWith("#")).Select(s => s.Split(' ')).ToArray();

        #region 购销、首页、管理、设置
        /// <summary>
        /// 这些页面读回的专门回答；返回null时由通用规则回答
        /// </summary>
        private string Purchase(Route route, JObject q)
        {
            switch (route.Path)
            {
                case "/api/Home/getHomeReport":
                    return Home(route);
                case "/api/RawGarlic/getOrderShipperAll":
                case "/api/NetGarlic/getOrderShipperAll":
                    return OrderShippers(route, q);
                case "/api/RawGarlic/getPurchaseOrderDetail":
                case "/api/RawGarlic/getSaleOrderDetail":
                case "/api/NetGarlic/getPurchaseOrderDetail":
                case "/api/NetGarlic/getSaleOrderDetail":
                    return Detail(route, q);
                case "/api/NetGarlic/getPurchaseOrder":
                case "/api/NetGarlic/getPurchaseOrderPage":
                    //净蒜收购单列表的farmName是农户姓名
                    if (q["FarmName"] != null) q["FarmerName"] = q["FarmName"];
                    q.Remove("FarmName");
                    return null;
                case "/api/Common/getProvince":
                case "/api/Common/getCity":
                case "/api/Common/getDistrict":
                    string parent = (string)Get(q, "provinceCode") ?? (string)Get(q, "cityCode") ?? "";
                    return Reply(1000, null, Conform(new JArray(RegionRows.Where(s => Parent(s[0]) == parent).Select(s => new JObject { ["Code"] = s[0], ["Name"] = s[1] })), route.Data));
                case "/api/Settings/getSpecPriceTemplate":
                    //模板的行按当前净蒜规格表回答，别的规格表的行留着(切换回去时单价还在)
                    var template = (JObject)Template().DeepClone();
                    var prices = (JArray)template["SpecPriceTemplateRelationList"];
                    template["SpecPriceTemplateRelationList"] = new JArray(NetSpecs().Select(s => prices.First(r => (long)r["SpecificationId"] == s.Value)));
                    return Reply(1000, null, Conform(new JArray(template), route.Data));
                case "/api/Settings/saveSpecPriceTemplateRelation":
                    return SavePrices(q);
                case "/api/Settings/getUnitSpecificationVolume":
                    //当前净蒜规格表的每个规格一行(没有的规格添加一行，每件重量为0)，保存时整表替换
                    var volumes = List(current, route.Key);
                    return Joined(route, q, null, NetSpecs().Select(s => volumes.FirstOrDefault(r => (long?)r["SpecificationId"] == s.Value)
                        ?? Insert(volumes, new JObject { ["SpecificationId"] = s.Value, ["SpecificationName"] = s.Key, ["Volume"] = 0 })).ToList(), null);
                case "/api/Common/getCurrentPrintPageCount":
                    //从未保存过打印份数时为1份(客户端自己的默认值)
                    return Records("/api/Settings/savePrintPageCount").Count == 0 ? Reply(1000, null, 1) : null;
                case "/api/HandleLog/getAll":
                case "/api/HandleLog/getAllByPage":
                    return Logs(route, q);
            }
            return Regex.IsMatch(route.Controller, "^(Farmer|Buyer|StorageCustomer)$") && route.Action == "get" ? Trades(route, q) : null;
        }

        /// <summary>
        /// 首页报表：收购的今日/昨日/全年合计、近日笔数、近7天均价和各规格收购量取净蒜收购单，昨日各规格出售量取净蒜出售单
        /// </summary>
        private string Home(Route route)
        {
            var report = Aggregate(route.Data, Lines(List(current, "NetGarlic/PurchaseOrder"), 1).ToList(), route.Path);
            report["YesterdaySpecSaleVolumeList"] = new JArray(Groups(typeof(HomeSpecVolumeRM), Lines(List(current, "NetGarlic/SaleOrder"), -1).ToList(), "YesterdaySpecSaleVolumeList"));
            return Reply(1000, null, report);
        }

        /// <summary>
        /// 列表页可选的收购商：同一业务的订单里出现过的，可按名称查找
        /// </summary>
        private string OrderShippers(Route route, JObject q)
        {
            string name = (string)Get(q, "shipperName") ?? "";
            var shippers = writable.Where(s => s.StartsWith(route.Controller + "/") && s.EndsWith("Order")).SelectMany(s => List(current, s))
                .GroupBy(r => r["ShipperId"] + "|" + r["ShipperName"]).Select(g => g.First()).Where(r => Like(r["ShipperName"], name));
            return Reply(1000, null, Conform(new JArray(shippers.Select(r => new JObject { ["Id"] = r["ShipperId"], ["Name"] = r["ShipperName"] })), route.Data));
        }

        /// <summary>
        /// 订单详情：编辑对话框只显示详情里的行，而没有重量的行不保存，所以当前规格表里订单没有的规格各补一行空行
        /// (Id为0，编辑时填了重量就作为新行保存)
        /// </summary>
        private string Detail(Route route, JObject q)
        {
            string id = IdOf(route, q);
            var record = List(current, route.Key).FirstOrDefault(r => (string)r["Id"] == id);
            if (record == null) return Reply(1001, "数据不存在或已删除");
            var order = Shape(record, route.Data);
            var member = Members(route.Data).First(s => ListOf(s.Value) != null);
            var items = order[member.Key].OfType<JObject>().ToList();
            var rows = (route.Controller == "RawGarlic" ? DataConstants.RawGarlicSpecDictionary : NetSpecs()).Select(s => items.FirstOrDefault(i => (long?)i["SpecificationId"] == s.Value)
                ?? (JObject)Conform(new JObject { ["Id"] = 0, ["SpecificationId"] = s.Value, ["SpecificationName"] = s.Key }, ListOf(member.Value))).ToList();
            order[member.Key] = new JArray(rows.Concat(items.Except(rows)));
            return Reply(1000, null, order);
        }

        /// <summary>
        /// 管理页的往来合计：农户的交易为写着他姓名的收购单，买货方的为出售单，冷库客户的入库为他的入库单；
        /// 合计写进记录的副本(Joined)后交给通用规则，交易次数的范围(1-10…)也按它筛选。
        /// 时间范围(交易时间/入库时间)是单据的时间：有范围时只列出范围里有单据的人，合计也只算这些单据
        /// </summary>
        private string Trades(Route route, JObject q)
        {
            string own = route.Controller + "Name", named = own, orders = "Garlic/PurchaseOrder$", prefix = "Biz";
            if (route.Controller == "Buyer") orders = "Garlic/SaleOrder$";
            if (route.Controller == "StorageCustomer")
            {
                own = "CustomName"; named = "StorageCustomName"; orders = "^StorageObtain/"; prefix = "Obtain";
                q["SObtainCount"] = Get(q, "sBizCount");
                q["EObtainCount"] = Get(q, "eBizCount");
            }
            var lines = writable.Where(s => Regex.IsMatch(s, orders)).SelectMany(s => Lines(List(current, s), null)).Where(Within(q)).ToList();
            bool ranged = Date(Get(q, "sTime")) != null || Date(Get(q, "eTime")) != null;
            var people = List(current, Source(route)).Where(r => !ranged || lines.Any(s => (string)s[named] == (string)r[own])).ToList();
            q.Remove("STime");
            q.Remove("ETime");
            return Joined(route, q, null, people, r =>
            {
                var rows = lines.Where(s => (string)s[named] == (string)r[own]).ToList();
                foreach (var figure in new[] { "Count", "Volume", "Money", "Tunnage" }) r[prefix + figure] = Measure(prefix + figure, rows, "", false);
                r[prefix + "LastTime"] = rows.Select(DateOf).Max()?.ToString("yyyy-MM-dd HH:mm:ss");
            });
        }
        #endregion

        #region 只有真正的服务器提供的数据：规格单价模板、每件重量、地区
        /// <summary>
        /// 账户当前的净蒜规格表(设置 → 规格里选的版本，20000为7公分版)
        /// </summary>
        private Dictionary<string, long> NetSpecs()
        {
            var group = List(current, "Settings/ChoosedSpecGroup").LastOrDefault();
            return group != null && (string)group["GroupValue"] == "20000" ? DataConstants.SevenNetGarlicSpecDictionary : DataConstants.DefaultNetGarlicSpecDictionary;
        }

        /// <summary>
        /// 账户的规格单价模板(每个账户一个，没有时建立)：当前净蒜规格表的每个规格一行
        /// </summary>
        private JObject Template()
        {
            var templates = List(current, "Settings/SpecPriceTemplate");
            var template = templates.FirstOrDefault() ?? Insert(templates, new JObject { ["TemplateName"] = "默认模板", ["Enabled"] = true, ["Choosed"] = true, ["SpecPriceTemplateRelationList"] = new JArray() });
            var rows = (JArray)template["SpecPriceTemplateRelationList"];
            foreach (var spec in NetSpecs().Where(s => !rows.Any(r => (long)r["SpecificationId"] == s.Value)))
                rows.Add(new JObject { ["Id"] = ++nextId, ["SpecificationPriceTemplateId"] = template["Id"], ["SpecificationId"] = spec.Value, ["SpecificationName"] = spec.Key, ["Price"] = 0 });
            return template;
        }

        /// <summary>
        /// 保存模板的单价：各行为Base64编码的JSON，按行Id(没有时按规格)对上模板的行；别的模板Id不保存
        /// </summary>
        private string SavePrices(JObject q)
        {
            var template = Template();
            if ((string)template["Id"] != (string)Get(q, "templateId")) return Reply(1001, "数据不存在或已删除");
            var rows = (JArray)template["SpecPriceTemplateRelationList"];
            foreach (var item in JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)Get(q, "priceTemplateRelationList")))).OfType<JObject>())
            {
                var row = rows.FirstOrDefault(r => (string)r["Id"] == (string)item["Id"]) ?? rows.FirstOrDefault(r => (string)r["SpecificationId"] == (string)item["SpecificationId"]);
                if (row != null) row["Price"] = item["Price"];
            }
            template["LastUpdateTime"] = Now();
            return Reply(1000, null);
        }

        /// <summary>
        /// 地区的上一级代码：市的为省(前两位)，区县的为市(前四位)，省的为空
        /// </summary>
        private static string Parent(string code)
        {
            return code.EndsWith("0000") ? "" : code.EndsWith("00") ? code.Substring(0, 2) + "0000" : code.Substring(0, 4) + "00";
        }
        #endregion
    }
}
