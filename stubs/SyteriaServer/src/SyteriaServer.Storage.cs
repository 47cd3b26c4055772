// 业务服务器替身(stand-in)的冷库部分：库号按关键字查找，出库单带上客户(管理 → 客户里登记的)的电话，
// 余货按客户、库号、商品、类型、规格、单位和每件重量从入库单减出库单算出，出库开单时可选的商品、库号、规格、
// 每件重量和单位只列出所选客户还有余货的；其余路由交给通用规则。入库单上手填的客户登记为冷库客户(Counterpart)，按姓名对上。
using Newtonsoft.Json.Linq;
using Syteria.Biz.Entity.Remote;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Syteria.Stubs.Server
{
    public partial class SyteriaServer
    {
        #region 冷库：库号、出库单、余货、出库开单的选择
        /// <summary>
        /// 冷库页面的请求：直接回答算出的数据，或把读请求的记录挑出来(库号按关键字，出库开单的选择按客户的余货)、补上客户电话等字段后交给通用规则；不是冷库的请求返回null
        /// </summary>
        private string Storage(Route route, JObject q, JArray list)
        {
            switch (route.Path)
            {
                case "/api/Storage/getAll":
                    string keyword = (string)Get(q, "keyword") ?? "";
                    return Joined(route, q, list, List(current, Source(route)).Where(r => ((string)r["StorageName"] ?? "").Contains(keyword)), null);
                case "/api/StorageTake/getAll":
                    //出库列表以signleVolumes(原文如此)发送每件重量
                    if (q["SignleVolumes"] != null) q["SingleVolumes"] = q["SignleVolumes"];
                    goto case "/api/StorageTake/getStorageTake";
                case "/api/StorageTake/getAllByPage":
                case "/api/StorageTake/getStorageTake":
                    return Joined(route, q, list, null, r => r["StorageCustomPhone"] = Customer(r)?["Phone"] ?? r["StorageCustomPhone"]);
                case "/api/StorageRemain/getAll":
                case "/api/StorageRemain/getAllByPage":
                    var lines = Filter(StockLines(), q).ToList();
                    var remains = Remains(lines, route.Path).Where(r => Num(r["Amount"]) != 0 || Num(r["Volume"]) != 0);
                    if (ListOf(route.Data) != null) return Reply(1000, null, Page(remains, q, false));
                    var root = Aggregate(route.Data, lines, route.Path);
                    root["ListPage"] = Page(remains, q, true);
                    return Reply(1000, null, root);
                case "/api/StorageTake/getStorageProductSampleBy":
                    //商品的类型也只列出有余货的
                    var held = Held(q);
                    return Joined(route, q, list, Of(Records("/api/StorageProductSample/create"), held, "ProductSampleId"), r => r["StorageProductTypeList"] = new JArray(
                        Of(Records("/api/StorageProductType/create"), held.Where(s => (string)s["ProductSampleId"] == (string)r["Id"]).ToList(), "ProductTypeId").Select(s => Shape(s, typeof(StorageProductTypeRM)))));
                case "/api/StorageTake/getStorageCodeBy":
                    return Joined(route, q, list, Of(Records("/api/Storage/createStorage"), Held(q), "StorageId"), null);
                case "/api/StorageTake/getStorageProductSpecBy":
                    return Joined(route, q, list, Of(Records("/api/StorageProductSpec/create"), Held(q), "ProductSpecId"), null);
                case "/api/StorageTake/getSingleVolumes":
                    return Reply(1000, null, new JArray(Held(q).Select(r => Num(r["SingleVolume"])).Where(s => s != null).Distinct().OrderBy(s => s)));
                case "/api/StorageTake/getStorageProductUnitBy":
                    return Reply(1000, null, new JArray(Held(q).Select(r => (string)r["ProductUnit"]).Distinct().Select(s => new JObject { ["Unit"] = s })));
            }
            return null;
        }

        /// <summary>
        /// 票据的客户：出库单按客户Id，入库单按姓名找管理 → 客户里登记的客户，没有登记时为null
        /// </summary>
        private JObject Customer(JObject ticket)
        {
            var customers = Records("/api/StorageCustomer/createStorageCustomer");
            return customers.FirstOrDefault(s => (string)s["Id"] == (string)ticket["StorageCustomId"])
                ?? customers.FirstOrDefault(s => (string)s["CustomName"] == (string)ticket["StorageCustomName"]);
        }

        /// <summary>
        /// 入库行(收)和出库行(出)，每行带上客户的Id和电话(登记过的客户)，以及每件重量SingleVolume
        /// </summary>
        private List<JObject> StockLines()
        {
            var lines = Lines(Records("/api/StorageObtain/createStorageObtain"), 1).Concat(Lines(Records("/api/StorageTake/createStorageTake"), -1)).ToList();
            foreach (var line in lines)
            {
                var customer = Customer(line);
                line["StorageCustomId"] = customer?["Id"];
                line["StorageCustomPhone"] = customer?["Phone"] ?? line["StorageCustomPhone"];
                line["SingleVolume"] = line["ObtainSingleVolume"] ?? line["TakeSingleVolume"];
            }
            return lines;
        }

        /// <summary>
        /// 余货行：按客户、库号、商品、类型、规格、单位和每件重量分组，数量和重量为入库减出库
        /// </summary>
        private static IEnumerable<JObject> Remains(List<JObject> lines, string context)
        {
            var keys = new[] { "StorageCustomName", "StorageId", "ProductSampleId", "ProductTypeId", "ProductSpecId", "ProductUnit", "SingleVolume" };
            return lines.GroupBy(r => string.Join("|", keys.Select(k => r[k]))).Select(g => Aggregate(typeof(StorageRemainRM), g.ToList(), context));
        }

        /// <summary>
        /// 出库开单所选客户(customId为登记的客户，否则按customName)的余货中符合其余参数(商品、类型、规格、库号、单位、每件重量)的行
        /// </summary>
        private List<JObject> Held(JObject q)
        {
            var customer = Records("/api/StorageCustomer/createStorageCustomer").FirstOrDefault(s => (string)s["Id"] == (string)Get(q, "customId"));
            string name = (string)customer?["CustomName"] ?? (string)Get(q, "customName");
            var filters = new JObject(q.Properties().Where(p => !Regex.IsMatch(p.Name, "^(Custom|ProductName$|StorageName$)")));
            var lines = Filter(StockLines().Where(r => (string)r["StorageCustomName"] == name), filters).ToList();
            return Remains(lines, "Remain").Where(r => Num(r["Amount"]) > 0 || Num(r["Volume"]) > 0).ToList();
        }

        /// <summary>
        /// 记录中Id出现在行的某个字段里的
        /// </summary>
        private static IEnumerable<JObject> Of(IEnumerable<JObject> records, List<JObject> rows, string field)
        {
            return records.Where(r => rows.Any(s => (string)s[field] == (string)r["Id"]));
        }
        #endregion
    }
}
