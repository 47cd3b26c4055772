// 业务服务器的替身(stand-in)：不是真正的业务服务器，只让客户端的远程接口在本机有处可连。
// 它是127.0.0.1上的内存HTTP服务(启动：mono SyteriaServer.exe <端口> [最新版本])，路由取自Syteria.Biz的I*Remote接口：
// create/save/modify/remove类请求按资源保存在内存里(每个账户一份)，get/list/page类请求从保存的数据回答，
// 数据按接口声明的实体类的形状输出；报表、统计、余货为已保存订单的合计。账户(注册、密码或短信验证码登录、找回密码)
// 是真实的用户表，“发送”的验证码打印在控制台上；没有有效token的请求得到Code 400。
// 购销、首页、管理、设置页读回的专门回答在SyteriaServer.Purchase.cs。
// 会员始终是未开通：只有测试代码可以把Paid设为true，本服务自己从不设置。
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Syteria.Stubs.Server
{
    public partial class SyteriaServer
    {
        /// <summary>
        /// 会员/短信服务的支付状态。只有测试代码可以设为true，本服务自己从不设置
        /// </summary>
        public static bool Paid { get; set; }

        /// <summary>
        /// 统计接口返回的字典的键(统计服务按这两个键读取)
        /// </summary>
        private static readonly string[] StatisticsKeys = { "PurchaserSpecStatisticsList", "SaleSpecStatisticsList" };
        private static readonly JsonSerializer Lenient = JsonSerializer.Create(new JsonSerializerSettings { Error = (s, e) => e.ErrorContext.Handled = true });

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();
        private readonly HashSet<string> writable = new HashSet<string>();
        private readonly Dictionary<Type, string> typeKeys = new Dictionary<Type, string>();
        private readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>(), codes = new Dictionary<string, string>();
        private readonly Dictionary<string, Dictionary<string, List<JObject>>> stores = new Dictionary<string, Dictionary<string, List<JObject>>>();
        private readonly Dictionary<string, byte[]> pictures = new Dictionary<string, byte[]>();
        private readonly Random random = new Random();
        private Dictionary<string, List<JObject>> current;
        private long nextId;

        public int Port { get; private set; }

        /// <summary>
        /// GET /api/Software/getLatest 回答的最新版本(启动时端口后的第二个参数)，为null时不回答版本
        /// </summary>
        public string LatestVersion { get; set; }

        public SyteriaServer(int port)
        {
            Port = port;
            foreach (var type in typeof(IAuthenticationRemote).Assembly.GetTypes().Where(s => s.IsInterface))
            {
                var http = type.GetCustomAttribute<HttpMappingAttribute>();
                foreach (var method in http == null ? new MethodInfo[0] : type.GetMethods())
                {
                    var mapping = method.GetCustomAttribute<RequestMappingAttribute>();
                    if (mapping != null) routes.Add(new Route(http.RouteName, mapping, method));
                }
            }
            foreach (var route in routes.Where(s => Regex.IsMatch(s.Action, "^(create|add|save|change|modify|increase|send|open|repair)$")))
                writable.Add(route.Key);
            foreach (var route in routes.Where(s => writable.Contains(s.Key) && Elem(s.Data) != null))
                if (!typeKeys.ContainsKey(Elem(route.Data))) typeKeys[Elem(route.Data)] = route.Key;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new SyteriaServer(port) { LatestVersion = args.Length > 1 ? args[1] : null }.Start();
            Console.WriteLine("业务服务器替身已启动：http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(s => Handle(context));
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// 最近一次“发送”到该手机号的验证码(同时打印在控制台上)，没有时为null
        /// </summary>
        public string CodeOf(string phone)
        {
            lock (codes) return codes.TryGetValue(phone, out var code) ? code : null;
        }

        #region 请求处理
        private void Handle(HttpListenerContext context)
        {
            string json;
            byte[] picture;
            try
            {
                json = Answer(context.Request);
            }
            catch (Exception e)
            {
                json = Reply(500, e.Message);
            }
            lock (pictures) pictures.TryGetValue(context.Request.Url.AbsolutePath, out picture);
            try
            {
                var response = context.Response;
                if (json == null && picture == null) response.StatusCode = 404;
                var bytes = picture ?? Encoding.UTF8.GetBytes(json ?? "");
                response.ContentType = picture != null ? "application/octet-stream" : "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception) { } //连接已断开
        }

        private string Answer(HttpListenerRequest request)
        {
            var q = new JObject();
            JArray list = null;
            AddPairs(q, request.Url.Query.TrimStart('?'));
            var stream = new MemoryStream();
            request.InputStream.CopyTo(stream);
            string body = Encoding.UTF8.GetString(stream.ToArray()), contentType = request.ContentType ?? "";
            if (contentType.StartsWith("application/json") && body.Length > 0)
            {
                var token = JToken.Parse(body);
                list = token as JArray;
                foreach (var property in token is JObject ? ((JObject)token).Properties() : new JProperty[0]) q[Pascal(property.Name)] = property.Value;
            }
            else if (contentType.StartsWith("multipart/form-data"))
            {
                //按字节拆分各部分(Latin1一个字符即一个字节)：文本按UTF-8解码，文件原样保存，记下本服务上取回它的地址(ImageUrl)
                var latin = Encoding.GetEncoding("ISO-8859-1");
                string boundary = Regex.Escape(Regex.Match(contentType, "boundary=(.*)$").Groups[1].Value);
                foreach (Match match in Regex.Matches(latin.GetString(stream.ToArray()), "name=\"([^\"]*)\"(; filename=[^\r]*\r\n[^\r]*)?\r\n\r\n(.*?)\r\n--" + boundary, RegexOptions.Singleline))
                {
                    var bytes = latin.GetBytes(match.Groups[3].Value);
                    if (match.Groups[2].Success) q["ImageUrl"] = Picture(bytes);
                    else q[Pascal(match.Groups[1].Value)] = Encoding.UTF8.GetString(bytes);
                }
            }
            else AddPairs(q, body);

            var route = routes.Where(s => s.Verb == request.HttpMethod && s.Path.Equals(request.Url.AbsolutePath, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(s => s.Params.Count(p => Get(q, p) != null)).ThenBy(s => s.Params.Length).FirstOrDefault();
            if (route == null) return null;
            lock (routes)
            {
                string user;
                tokens.TryGetValue(request.Headers["token"] ?? "", out user);
                if (user == null && !(route.Controller == "Auth" || route.Controller == "Software" || route.Name == "register" || route.Name.EndsWith("ValidCode")))
                    return Reply(400, "登录已失效，请重新登录");
                current = Store(user);
                Counterpart(route, q);
                string reply = Account(route, q, user) ?? Member(route, q) ?? Software(route) ?? Purchase(route, q) ?? Tools(route, q, list) ?? Storage(route, q, list) ?? Generic(route, q, list, current);
                Log(route, q, user, reply);
                return reply;
            }
        }

        /// <summary>
        /// 保存上传的图片，返回本服务上取回它的地址(GET这个地址得到同样的字节)
        /// </summary>
        private string Picture(byte[] bytes)
        {
            lock (pictures)
            {
                string path = "/picture/" + pictures.Count;
                pictures[path] = bytes;
                return "http://127.0.0.1:" + Port + path;
            }
        }

        private static string Reply(int code, string mistake, JToken data = null)
        {
            return new JObject { ["Code"] = code, ["Mistake"] = mistake, ["Data"] = data }.ToString(Formatting.None);
        }
        #endregion

        #region 账户：注册、登录、找回密码、验证码
        private string Account(Route route, JObject q, string user)
        {
            string phone = (string)Get(q, "phone") ?? (string)Get(q, "username") ?? "", password = (string)Get(q, "password");
            JObject account;
            users.TryGetValue(phone, out account);
            switch (route.Path)
            {
                case "/api/Purchaser/getRegisterValidCode":
                    return phone.Length == 0 ? Reply(1001, "手机号不能为空") : account != null ? Reply(1001, "该手机号已注册") : SendCode(phone);
                case "/api/Auth/sendLoginValidCode":
                case "/api/Purchaser/getForgetPasswordValidCode":
                    return account == null ? Reply(1001, "该手机号还未注册") : SendCode(phone);
                case "/api/Purchaser/register":
                case "/api/Auth/findPassword":
                    if ((account != null) == (route.Name == "register")) return Reply(1001, account != null ? "该手机号已注册" : "该手机号还未注册");
                    if (string.IsNullOrEmpty(password) || password != (string)Get(q, "confirmPassword")) return Reply(1001, "两次密码不一致");
                    if (!UseCode(phone, (string)Get(q, "validCode"))) return Reply(1001, "验证码错误或已过期");
                    account = account ?? (users[phone] = new JObject { ["Id"] = ++nextId, ["Username"] = phone, ["Nickname"] = phone, ["RegisterTime"] = Now(), ["AddTime"] = Now(), ["Enabled"] = true, ["IsDeleted"] = false });
                    account["Password"] = password;
                    return Reply(1000, null);
                case "/api/Auth/login":
                    return account != null && (string)account["Password"] == password ? Login(account) : Reply(1001, "用户名或密码错误");
                case "/api/Auth/loginByCode":
                    return account != null && UseCode(phone, (string)Get(q, "phoneCode")) ? Login(account) : Reply(1001, "验证码错误或已过期");
                case "/api/Purchaser/unLockScreen":
                    return (string)users[user]["Password"] == password ? Reply(1000, null) : Reply(500400400, "密码错误");
                case "/api/Purchaser/getPurchaserInfo":
                    return Reply(1000, null, Shape(users[user], route.Data));
            }
            return null;
        }

        private string SendCode(string phone)
        {
            string code = random.Next(100000, 1000000).ToString();
            lock (codes) codes[phone] = code;
            Console.WriteLine("[短信] 发送到 " + phone + " 的验证码：" + code);
            return Reply(1000, null);
        }

        private bool UseCode(string phone, string code)
        {
            lock (codes) return code != null && CodeOf(phone) == code && codes.Remove(phone);
        }

        private string Login(JObject account)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = (string)account["Username"];
            account["LastLoginTime"] = Now();
            return Reply(1000, null, token);
        }
        #endregion

        #region 会员：始终未开通
        private string Member(Route route, JObject q)
        {
            var products = new JArray(
                new JObject { ["Id"] = "1", ["Name"] = "月度会员", ["ShortName"] = "月度", ["Recommended"] = 0, ["Remark"] = "开通一个月", ["SalePrice"] = 30, ["SavePrice"] = 0, ["AddTime"] = Now(), ["LastUpdateTime"] = Now() },
                new JObject { ["Id"] = "2", ["Name"] = "年度会员", ["ShortName"] = "年度", ["Recommended"] = 1, ["Remark"] = "开通一年", ["SalePrice"] = 300, ["SavePrice"] = 60, ["AddTime"] = Now(), ["LastUpdateTime"] = Now() });
            switch (route.Path)
            {
                case "/api/MemberCenter/check":
                    //客户端把Opened == 1读作未开通(随后显示购买会员的对话框)
                    return Reply(1000, null, Conform(new JObject { ["Opened"] = Paid ? 0 : 1, ["SysMemberProductList"] = products }, route.Data));
                case "/api/MemberCenter/memberProductList":
                    return Reply(1000, null, Conform(products, route.Data));
                case "/api/MemberCenter/create":
                    var product = products.FirstOrDefault(s => (string)s["Id"] == (string)Get(q, "memberProductId"));
                    if (product == null) return Reply(1001, "会员商品不存在");
                    long id = ++nextId;
                    return Reply(1000, null, Conform(new JObject { ["Id"] = id.ToString(), ["Sn"] = "M" + DateTime.Now.ToString("yyyyMMdd") + id, ["MemberProductId"] = product["Id"], ["MemberProductName"] = product["Name"], ["MemberProductShortName"] = product["ShortName"], ["SalePrice"] = product["SalePrice"], ["SavePrice"] = product["SavePrice"], ["PayChannel"] = "stand-in", ["PayUrl"] = "http://127.0.0.1:" + Port + "/pay/" + id }, route.Data));
                case "/api/MemberCenter/orderStatus":
                    //3为已支付
                    return Reply(1000, null, Paid ? 3 : 1);
            }
            return null;
        }
        #endregion

        #region 软件版本：启动时给出的最新版本
        private string Software(Route route)
        {
            if (route.Path != "/api/Software/getLatest" || LatestVersion == null) return null;
            return Reply(1000, null, Conform(new JObject { ["Id"] = 1, ["Title"] = "Syteria " + LatestVersion, ["Version"] = LatestVersion, ["FileUrl"] = "http://127.0.0.1:" + Port + "/software/app." + LatestVersion + ".zip", ["Addtime"] = Now() }, route.Data));
        }
        #endregion

        #region 开票时手填的往来方
        /// <summary>
        /// 收购单上没有选收购商(Id为-1)时按手填的名称归到账户里同名的收购商，入库单没有客户Id时按手填的姓名归到同名的冷库客户；
        /// 没有同名的就登记一个(收购商只有名称，客户带上手填的电话)，单据记下它的Id
        /// </summary>
        private void Counterpart(Route route, JObject q)
        {
            if (!Regex.IsMatch(route.Action, "^(create|modify)$")) return;
            string shipper = (string)Get(q, "shipperName"), customer = (string)Get(q, "storageCustomName");
            if (Num(Get(q, "shipperId")) == -1 && !string.IsNullOrEmpty(shipper))
                q["ShipperId"] = Registered("/api/Shipper/createShipper", "ShipperName", shipper, new JObject { ["Enabled"] = true })["Id"];
            if (route.Controller == "StorageObtain" && (Num(Get(q, "storageCustomId")) ?? 0) == 0 && !string.IsNullOrEmpty(customer))
                q["StorageCustomId"] = Registered("/api/StorageCustomer/createStorageCustomer", "CustomName", customer, new JObject { ["Phone"] = Get(q, "storageCustomPhone") })["Id"];
        }

        /// <summary>
        /// 账户在某个写接口下保存的、某字段为这个名称的记录，没有时以这个名称和其余字段登记一个
        /// </summary>
        private JObject Registered(string path, string field, string name, JObject fields)
        {
            var records = Records(path);
            fields[field] = name;
            return records.FirstOrDefault(s => (string)s[field] == name) ?? Insert(records, fields);
        }
        #endregion

        #region 操作日志：登录和成功的新增、修改、删除
        /// <summary>
        /// 操作日志的类型：路由(路径的正则)、类型代码、类型名称(与操作日志页的选项相同)；没有对上的操作不记录
        /// </summary>
        private static readonly string[][] LogTypes =
        {
            new[] { "^/api/Auth/login", "Login", "登录" },
            new[] { "^/api/Auth/findPassword$", "SafeSettings", "安全设置" },
            new[] { "^/api/(Farmer|Buyer|Shipper|StorageCustomer)/", "Manager", "管理" },
            new[] { "^/api/(RawGarlic|NetGarlic)/", "PurchaserAndSeller", "购销" },
            new[] { "^/api/Storage", "Storage", "冷库" },
            new[] { "^/api/Account", "Account", "记账本" },
            new[] { "^/api/Settings/", "Settings", "设置" }
        };

        /// <summary>
        /// 记录的操作：路由动词(的正则)、日志里的说法；别的动词(读取等)不记录
        /// </summary>
        private static readonly string[][] LogVerbs =
        {
            new[] { "^login$", "登录" }, new[] { "^find$", "修改密码" }, new[] { "^(create|add)$", "新增" },
            new[] { "^(save|change)$", "保存" }, new[] { "^(modify|increase)$", "修改" }, new[] { "^(remove|delete|deleted)$", "删除" }
        };

        /// <summary>
        /// 操作成功(Code 1000)时给账户记一行日志：登录，以及新增、修改、删除
        /// </summary>
        private void Log(Route route, JObject q, string user, string reply)
        {
            var type = LogTypes.FirstOrDefault(s => Regex.IsMatch(route.Path, s[0]));
            string verb = LogVerbs.FirstOrDefault(s => Regex.IsMatch(route.Action, s[0]))?[1];
            if (type == null || verb == null || reply == null || (int?)JObject.Parse(reply)["Code"] != 1000) return;
            user = user ?? (string)Get(q, "phone") ?? (string)Get(q, "username");
            Insert(List(Store(user), "HandleLog"), new JObject { ["TypeCode"] = type[1], ["TypeName"] = type[2], ["Description"] = type[2] + "：" + verb + "(" + route.Controller + "/" + route.Name + ")" });
        }

        /// <summary>
        /// 操作日志页：按日期(dayTime)和类型(typeCode)筛选，新的在前
        /// </summary>
        private string Logs(Route route, JObject q)
        {
            DateTime? day = Date(Get(q, "dayTime"));
            string type = (string)Get(q, "typeCode");
            var logs = List(current, "HandleLog").Where(r => (day == null || Date(r["AddTime"])?.Date == day) && (string.IsNullOrEmpty(type) || (string)r["TypeCode"] == type));
            return Reply(1000, null, Build(route.Data, route, q, logs.Reverse().ToList(), null, route.Path));
        }
        #endregion

        #region 通用：按路由动词处理资源
        private string Generic(Route route, JObject q, JArray list, Dictionary<string, List<JObject>> store)
        {
            string id = IdOf(route, q);
            JObject record = null;
            switch (route.Action)
            {
                case "send":
                    if (route.Controller == "Sms" && !Paid) return Reply(1001, "短信服务未开通");
                    goto case "create";
                case "create": case "add": case "open": case "repair":
                    record = Insert(List(store, route.Key), q);
                    break;
                case "save": case "change":
                    if (list != null)
                    {
                        List(store, route.Key).Clear();
                        foreach (var item in list.OfType<JObject>()) Insert(List(store, route.Key), item);
                    }
                    else record = id != null && Find(store, id) != null ? Modify(Find(store, id), q) : Insert(List(store, route.Key), q);
                    break;
                case "modify": case "increase":
                    if (id == null || Find(store, id) == null) return Reply(1001, "数据不存在或已删除");
                    record = Modify(Find(store, id), q);
                    break;
                case "remove": case "delete": case "deleted":
                    if (id != null) Remove(store, id);
                    else if (q.HasValues) List(store, route.Key).RemoveAll(r => q.Properties().All(p => Like(Get(r, p.Name), (string)p.Value)));
                    break;
                default:
                    string key = Source(route);
                    var records = key == null ? null : Narrow(Filter(List(store, key), q).ToList(), q);
                    if (id != null && records != null && Elem(route.Data) == route.Data && !records.Any(r => (string)r["Id"] == id)) return Reply(1001, "数据不存在或已删除");
                    var rows = Filter(records != null ? Lines(records, Kind(key)) : OrderLines(store, route.Controller), q).ToList();
                    return Reply(1000, null, Build(route.Data, route, q, records, rows, route.Path));
            }
            if (record != null && Kind(route.Key) != null) Weighed(record);
            return Reply(1000, null, record == null || route.Data == typeof(object) ? null : Shape(record, route.Data));
        }

        /// <summary>
        /// 读请求的数据来源：同名资源，或同一控制器里名称为其结尾的资源，或保存同一实体类的资源，或其它控制器里同名的资源，
        /// 或控制器里唯一的资源(数值列表除外：它取同一业务的所有订单行，如出库时可选的每件重量)
        /// </summary>
        private string Source(Route route)
        {
            string key;
            if (writable.Contains(route.Key)) return route.Key;
            var own = writable.Where(s => s.StartsWith(route.Controller + "/")).ToList();
            key = own.Where(s => route.Noun.EndsWith(s.Substring(route.Controller.Length + 1))).OrderByDescending(s => s.Length).FirstOrDefault();
            if (key != null || Elem(route.Data) != null && typeKeys.TryGetValue(Elem(route.Data), out key)) return key;
            return (route.Noun.Length == 0 ? null : writable.FirstOrDefault(s => s.EndsWith("/" + route.Noun))) ?? (own.Count == 1 && ListOf(route.Data) != typeof(double) ? own[0] : null);
        }

        private JToken Build(Type type, Route route, JObject q, List<JObject> records, List<JObject> rows, string context)
        {
            Type item = ListOf(type);
            if (type == typeof(object)) return null;
            if (IsScalar(type))
            {
                //当前设置(getCurrentXxx)取以Xxx结尾的资源最后保存的值，如changeChoosedSpecGroup
                records = records ?? writable.Where(s => route.Noun.Length > 0 && s.EndsWith(route.Noun)).SelectMany(s => List(current, s)).ToList();
                var value = records.Select(r => r.Properties().FirstOrDefault(p => !Regex.IsMatch(p.Name, "^(Id|AddTime|LastUpdateTime)$"))).LastOrDefault(p => p != null);
                var scalar = (value == null ? null : value.Value.ToObject(type, Lenient)) ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
                return scalar == null ? null : JToken.FromObject(scalar);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                return new JObject(StatisticsKeys.Select(s => new JProperty(s, Build(type.GetGenericArguments()[1], route, q, null, rows, s + " " + context))));
            if (item != null && IsScalar(item))
            {
                string suffix = Regex.Replace(route.Noun, "Purchase|Sale|Used", "");
                int? kind = Kind(route.Noun) ?? Kind(route.Controller);
                return new JArray(rows.Where(r => kind == null || kind == 0 || (int?)r["__k"] == kind)
                    .Select(r => Num(r.Properties().FirstOrDefault(p => p.Name.EndsWith(suffix))?.Value)).Where(s => s != null).Distinct().OrderBy(s => s));
            }
            if (item != null) return Page(Items(item, route, records, rows, context), q, false);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ListPageRM<>))
                return Page(Items(type.GetGenericArguments()[0], route, records, rows, context), q, true);
            var listPage = type.GetProperty("ListPage");
            if (listPage != null)
            {
                var root = Aggregate(type, rows, context);
                root["ListPage"] = Build(listPage.PropertyType, route, q, records, rows, context);
                return root;
            }
            if (records != null)
            {
                string id = IdOf(route, q);
                var record = records.LastOrDefault(r => id == null || (string)r["Id"] == id);
                return Shape(record ?? new JObject(), type);
            }
            return IsReport(route) ? Aggregate(type, rows, context) : Conform(new JObject(), type);
        }

        private IEnumerable<JObject> Items(Type type, Route route, List<JObject> records, List<JObject> rows, string context)
        {
            if (records != null) return records.Select(r => Shape(r, type));
            return IsReport(route) ? Groups(type, rows, context) : new JObject[0];
        }

        private static bool IsReport(Route route)
        {
            return Regex.IsMatch(route.Path, "Report|Statistic|Remain|Home");
        }

        private static JToken Page(IEnumerable<JObject> items, JObject q, bool wrap)
        {
            var all = items.ToList();
            long size = (long?)Num(Get(q, "pageSize")) ?? 0, index = Math.Max((long?)Num(Get(q, "pageIndex")) ?? 1, 1);
            if (size <= 0) { size = Math.Max(all.Count, 1); index = 1; }
            var data = new JArray(all.Skip((int)Math.Min((index - 1) * size, int.MaxValue)).Take((int)Math.Min(size, int.MaxValue)));
            if (!wrap) return data;
            long total = (all.Count + size - 1) / size;
            return new JObject
            {
                ["Data"] = data, ["PrePage"] = Math.Max(index - 1, 1), ["HasPrevious"] = index > 1, ["NowPage"] = index, ["NextPage"] = index < total ? index + 1 : total,
                ["HasNext"] = index < total, ["PageSize"] = size, ["TotalPage"] = total, ["TotalCount"] = all.Count
            };
        }
        #endregion

        #region 保存的数据
        private Dictionary<string, List<JObject>> Store(string user)
        {
            Dictionary<string, List<JObject>> store;
            if (!stores.TryGetValue(user ?? "", out store)) stores[user ?? ""] = store = new Dictionary<string, List<JObject>>();
            return store;
        }

        private static List<JObject> List(Dictionary<string, List<JObject>> store, string key)
        {
            List<JObject> list;
            if (!store.TryGetValue(key, out list)) store[key] = list = new List<JObject>();
            return list;
        }

        private JObject Insert(List<JObject> list, JObject fields)
        {
            var record = (JObject)fields.DeepClone();
            record.Remove("Id");
            record["AddTime"] = record["LastUpdateTime"] = Now();
            AssignIds(record);
            list.Add(record);
            return record;
        }

        private JObject Modify(JObject record, JObject fields)
        {
            var lines = ItemsOf(record);
            foreach (var property in fields.Properties().Where(s => s.Name != "Id")) record[property.Name] = property.Value.DeepClone();
            record["LastUpdateTime"] = Now();
            //编辑时留下的行保留它的创建时间
            foreach (var item in ItemsOf(record)) item["AddTime"] = lines.FirstOrDefault(s => (string)s["Id"] == (string)item["Id"])?["AddTime"] ?? item["AddTime"];
            AssignIds(record);
            return record;
        }

        /// <summary>
        /// 记录和它的明细行没有Id时编上Id，新的明细行记下创建时间
        /// </summary>
        private void AssignIds(JObject record)
        {
            if (record["Id"] == null || record["Id"].Type == JTokenType.Null || Num(record["Id"]) == 0) record["Id"] = ++nextId;
            foreach (var item in ItemsOf(record))
            {
                if (string.IsNullOrEmpty((string)item["AddTime"])) item["AddTime"] = Now();
                AssignIds(item);
            }
        }

        /// <summary>
        /// 订单行(票据行)中既没有重量也没有件数的行不保存：开票对话框为每个规格都发一行，没填的行重量为0
        /// </summary>
        private static void Weighed(JObject record)
        {
            foreach (var line in ItemsOf(record).Where(s => s.Properties().Any(p => Regex.IsMatch(p.Name, "Volume|Amount")) && Volume(s) == 0 && Amount(s) == 0)) line.Remove();
        }

        private static JObject Find(Dictionary<string, List<JObject>> store, string id)
        {
            return store.Values.SelectMany(s => s).FirstOrDefault(r => (string)r["Id"] == id);
        }

        private static void Remove(Dictionary<string, List<JObject>> store, string id)
        {
            foreach (var list in store.Values)
            {
                list.RemoveAll(r => (string)r["Id"] == id);
                foreach (var item in list.SelectMany(ItemsOf).Where(s => (string)s["Id"] == id).ToList()) item.Remove();
            }
        }

        /// <summary>
        /// 请求里的Id：id参数，或唯一的xxxId参数
        /// </summary>
        private static string IdOf(Route route, JObject q)
        {
            var ids = route.Params.Where(s => s.EndsWith("Id")).ToList();
            var id = Get(q, "id") ?? (ids.Count == 1 ? Get(q, ids[0]) : null);
            return id == null || id.Type == JTokenType.Null ? null : id.ToString();
        }

        /// <summary>
        /// 按请求参数筛选：sTime/eTime为时间范围，其余参数名对应(或结尾于)记录字段时筛选(xxxIds为逗号分隔的列表，
        /// sXxx/eXxx为以Xxx结尾的字段的查找或下限/上限，如sName)
        /// </summary>
        private static IEnumerable<JObject> Filter(IEnumerable<JObject> records, JObject q)
        {
            var within = Within(q);
            var filters = q.Properties().Where(p => !Regex.IsMatch(p.Name, "^(PageIndex|PageSize|STime|ETime)$") && !Regex.IsMatch((string)p.Value ?? "", "^(|0|-1)$")).ToList();
            return records.Where(r => within(r) && filters.All(p =>
            {
                string single = p.Name.EndsWith("s") ? p.Name.Substring(0, p.Name.Length - 1) : null;
                var field = Get(r, p.Name) ?? r.Properties().FirstOrDefault(f => f.Name.EndsWith(p.Name))?.Value;
                if (field != null) return field is JContainer || Like(field, (string)p.Value);
                field = single == null ? null : Get(r, single) ?? r.Properties().FirstOrDefault(f => f.Name.EndsWith(single))?.Value;
                if (field != null) return field is JContainer || ((string)p.Value).Split(',').Contains(field.ToString());
                var range = Regex.Match(p.Name, "^([SE])([A-Z].*)$");
                field = range.Success ? r.Properties().FirstOrDefault(f => f.Name.EndsWith(range.Groups[2].Value))?.Value : null;
                double? a = Num(field), b = Num(p.Value);
                return field == null || field is JContainer || (a != null && b != null ? range.Groups[1].Value == "S" ? a >= b : a <= b : Like(field, (string)p.Value));
            }));
        }

        /// <summary>
        /// 记录的业务时间是否在请求的时间范围(sTime/eTime)里：结束日期没有时刻时包括那一整天
        /// </summary>
        private static Func<JObject, bool> Within(JObject q)
        {
            DateTime? start = Date(Get(q, "sTime")), end = Date(Get(q, "eTime"));
            if (end != null && !((string)Get(q, "eTime")).Contains(":")) end = end.Value.AddDays(1).AddTicks(-1);
            return r => (start == null || DateOf(r) >= start) && (end == null || DateOf(r) <= end);
        }

        private static bool Like(JToken field, string value)
        {
            double? a = Num(field), b = Num(value);
            return a != null && b != null ? a == b : field != null && field.ToString().IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// 按订单行(票据行)的字段筛选：参数对应的字段记录本身没有而行里有时(如规格、每件重量、库号)，
        /// 只留下有相符的行的记录，记录里也只留下相符的行(列表页按行显示)
        /// </summary>
        private static List<JObject> Narrow(List<JObject> records, JObject q)
        {
            var lines = records.SelectMany(ItemsOf).ToList();
            var filters = new JObject(q.Properties().Where(p => !Regex.IsMatch(p.Name, "^(Id|PageIndex|PageSize|STime|ETime)$") && !Regex.IsMatch((string)p.Value ?? "", "^(|0|-1)$")
                && lines.Any(l => Names(l, p.Name)) && !records.Any(r => Names(r, p.Name))));
            if (!filters.HasValues) return records;
            var result = new List<JObject>();
            foreach (var record in records.Select(r => (JObject)r.DeepClone()))
            {
                var items = ItemsOf(record);
                foreach (var item in items.Except(Filter(items, filters)).ToList()) item.Remove();
                if (ItemsOf(record).Any()) result.Add(record);
            }
            return result;
        }

        /// <summary>
        /// 记录本身(不算明细行)有参数对应的字段：同名或以其结尾，xxxIds/xxxs对应xxxId/xxx
        /// </summary>
        private static bool Names(JObject record, string name)
        {
            string single = Regex.Replace(name, "s$", "");
            return record.Properties().Any(f => !(f.Value is JArray) && (f.Name.EndsWith(single) || f.Name.Equals(single, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// 记录的明细行(订单行、票据行)
        /// </summary>
        private static List<JObject> ItemsOf(JObject record)
        {
            return record.Properties().Select(s => s.Value).OfType<JArray>().SelectMany(s => s).OfType<JObject>().ToList();
        }
        #endregion

        #region 合计：报表、统计、余货、列表的汇总
        /// <summary>
        /// 订单行：每条明细带上所属订单的字段，__k为收(1)/出(-1)，__o为订单Id
        /// </summary>
        private static IEnumerable<JObject> Lines(IEnumerable<JObject> records, int? kind)
        {
            foreach (var record in records)
            {
                var head = new JObject(record.Properties().Where(s => !(s.Value is JArray)).Select(s => new JProperty(s.Name, s.Value))) { ["__k"] = kind, ["__o"] = record["Id"] };
                var items = record.Properties().Select(s => s.Value).OfType<JArray>().FirstOrDefault(s => s.Any());
                foreach (var item in items == null ? new[] { new JObject() } : items.OfType<JObject>())
                {
                    var line = (JObject)head.DeepClone();
                    line.Merge(item);
                    var date = DateOf(line);
                    line["Month"] = date?.Month;
                    line["Day"] = date?.Day;
                    yield return line;
                }
            }
        }

        /// <summary>
        /// 与控制器同一业务(RawGarlic…、Storage…)的订单行，没有时为所有订单行
        /// </summary>
        private IEnumerable<JObject> OrderLines(Dictionary<string, List<JObject>> store, string controller)
        {
            var keys = writable.Where(s => Regex.IsMatch(s, "Order|Obtain|Take|Receipt|Payment") && Kind(s) != null).ToList();
            string family = Regex.Match(controller, "^[A-Z][a-z]*").Value;
            if (keys.Any(s => s.StartsWith(family))) keys = keys.Where(s => s.StartsWith(family)).ToList();
            return keys.SelectMany(s => Lines(List(store, s), Kind(s)));
        }

        private static JObject Aggregate(Type type, List<JObject> rows, string context)
        {
            var result = new JObject();
            foreach (var member in Members(type))
            {
                Type item = ListOf(member.Value), plain = Nullable.GetUnderlyingType(member.Value) ?? member.Value;
                if (item != null && !IsScalar(item)) result[member.Key] = new JArray(Groups(item, rows, member.Key + " " + context));
                else if (IsScalar(plain)) result[member.Key] = (IsNumeric(plain) ? Measure(member.Key, rows, context, true) : null) ?? rows.Select(r => r[member.Key]).FirstOrDefault();
            }
            return (JObject)Conform(result, type);
        }

        /// <summary>
        /// 按类型的xxxId(及Month/Day)字段中每行都有的字段分组合计
        /// </summary>
        private static IEnumerable<JObject> Groups(Type type, List<JObject> rows, string context)
        {
            int? kind = Kind(context);
            rows = During(rows, context).Where(r => kind == null || kind == 0 || (int?)r["__k"] == kind).ToList();
            var keys = Members(type).Select(s => s.Key).Where(s => (s == "Month" || s == "Day" || s.EndsWith("Id") && s != "Id") && rows.All(r => r[s] != null && r[s].Type != JTokenType.Null)).ToList();
            return rows.GroupBy(r => string.Join("|", keys.Select(k => r[k]))).OrderBy(g => g.Key).Select(g => Aggregate(type, g.ToList(), context));
        }

        /// <summary>
        /// 按字段名合计：xxxCount为订单数，AvgPrice/UnitPrice为均价，Tunnage为吨数，Volume为重量，Price/Money为金额，Amount为件数；
        /// 名称中的Purchase/Obtain/Receipt只计收入，Sale/Take/Payment只计出去，Remain/Diff为两者之差(统计的RemainVolume为各行零头之和)，Today/Yesterday/Week/Year为时间段
        /// </summary>
        private static JToken Measure(string name, List<JObject> rows, string context, bool kinds)
        {
            int? kind = kinds ? Kind(name) ?? Kind(context) : null;
            var lines = During(rows, name).Where(r => kind == null || kind == 0 || (int?)r["__k"] == kind).ToList();
            Func<JObject, double> sign = r => kind == 0 ? ((int?)r["__k"] ?? 1) : 1;
            double volume = lines.Sum(r => sign(r) * Volume(r)), money = lines.Sum(r => sign(r) * Money(r)), amount = lines.Sum(r => sign(r) * Amount(r));
            if (name.Contains("Count")) return lines.Select(r => (string)r["__o"] ?? r.ToString()).Distinct().LongCount();
            if (name == "RemainVolume" && context.Contains("Statistics")) return lines.Sum(r => Num(r["RemnantVolume"]) ?? 0);
            if (Regex.IsMatch(name, "AvgPrice|UnitPrice")) return volume == 0 ? 0 : Math.Round(money / volume, 2);
            if (Regex.IsMatch(name, "Tunnage|TonNumber")) return volume / 2000;
            if (name.EndsWith("SingleVolume")) return null;
            if (Regex.IsMatch(name, "Volume|Valume")) return volume;
            if (Regex.IsMatch(name, "Price|Money")) return money;
            return name.Contains("Amount") ? (JToken)amount : null;
        }

        private static double Volume(JObject r)
        {
            var volume = First(r, "NetVolume", "Volume", "ObtainVolume", "TakeVolume", "TotalVolume", "ObtainTotalVolume", "TakeTotalVolume");
            var single = Num(r.Properties().FirstOrDefault(s => s.Name.EndsWith("SingleVolume"))?.Value);
            return volume ?? (single != null ? Amount(r) * single.Value + (Num(r["RemnantVolume"]) ?? 0) : 0);
        }

        private static double Money(JObject r)
        {
            var unitPrice = Num(r["UnitPrice"]);
            return unitPrice != null ? unitPrice.Value * Volume(r) : First(r, "Price", "ReceiptMoney", "PaymentMoney", "Money", "TotalPrice") ?? 0;
        }

        private static double Amount(JObject r)
        {
            return First(r, "Amount", "ObtainAmount", "TakeAmount", "ObtainTotalAmount", "TakeTotalAmount") ?? 0;
        }

        private static double? First(JObject r, params string[] names)
        {
            return names.Select(s => Num(r[s])).FirstOrDefault(s => s != null);
        }

        private static IEnumerable<JObject> During(IEnumerable<JObject> rows, string text)
        {
            DateTime today = DateTime.Today, from = DateTime.MinValue, to = DateTime.MaxValue;
            if (Regex.IsMatch(text, "today", RegexOptions.IgnoreCase)) { from = today; to = today.AddDays(1); }
            else if (text.Contains("Yesterday")) { from = today.AddDays(-1); to = today; }
            else if (text.Contains("Week")) from = today.AddDays(-6);
            else if (text.Contains("Year")) from = today.AddYears(-1);
            return rows.Where(r => from == DateTime.MinValue && to == DateTime.MaxValue || DateOf(r) >= from && DateOf(r) < to);
        }

        private static int? Kind(string text)
        {
            if (text == null) return null;
            if (Regex.IsMatch(text, "Purchase|Obtain|Receipt")) return 1;
            if (Regex.IsMatch(text, "Sale|Take|Payment")) return -1;
            return Regex.IsMatch(text, "Remain|Diff") ? 0 : (int?)null;
        }
        #endregion

        #region 按实体类输出
        /// <summary>
        /// 把保存的记录输出为实体类的形状：同义的参数名(farmerName→Name，phone→PhoneNumber)对上字段，缺的合计字段算出来，
        /// 空的List&lt;U&gt;填入保存U的资源里xxxId等于本记录Id的记录
        /// </summary>
        private JObject Shape(JObject record, Type type)
        {
            var source = (JObject)record.DeepClone();
            foreach (var member in Members(type).Where(s => s.Value == typeof(string) && Get(source, s.Key) == null))
            {
                var match = source.Properties().FirstOrDefault(p => p.Name != "Id" && (p.Name.EndsWith(member.Key) || member.Key.StartsWith(p.Name) || member.Key.EndsWith(p.Name)));
                if (match != null) source[member.Key] = match.Value;
            }
            var result = (JObject)Conform(source, type);
            Derive(result, type, Lines(new[] { record }, null).ToList());
            foreach (var member in Members(type).Where(s => ListOf(s.Value) != null && typeKeys.ContainsKey(ListOf(s.Value)) && !result[s.Key].HasValues))
                result[member.Key] = new JArray(List(current, typeKeys[ListOf(member.Value)])
                    .Where(r => r.Properties().Any(p => p.Name.EndsWith("Id") && p.Name != "Id" && p.Value.ToString() == (string)record["Id"])).Select(r => Shape(r, ListOf(member.Value))));
            return result;
        }

        private static void Derive(JObject result, Type type, List<JObject> rows)
        {
            foreach (var member in Members(type))
            {
                Type item = ListOf(member.Value);
                if (IsNumeric(Nullable.GetUnderlyingType(member.Value) ?? member.Value) && result[member.Key]?.Type == JTokenType.Null && Regex.IsMatch(member.Key, "Total|^(Price|TonNumber|Volume|ObtainVolume|TakeVolume)$"))
                    result[member.Key] = Measure(member.Key, rows, "", false);
                if (item != null && !IsScalar(item) && result[member.Key] is JArray)
                    foreach (var element in result[member.Key].OfType<JObject>()) Derive(element, item, new List<JObject> { element });
            }
        }

        private static JToken Conform(JToken source, Type type)
        {
            return JToken.FromObject(source.ToObject(type, Lenient));
        }

        private static Type Elem(Type type)
        {
            if (type == typeof(object) || IsScalar(type)) return null;
            if (ListOf(type) != null) return Elem(ListOf(type));
            if (type.IsGenericType) return Elem(type.GetGenericArguments().Last());
            return type.GetProperty("ListPage") != null ? Elem(type.GetProperty("ListPage").PropertyType) : type;
        }

        private static IEnumerable<KeyValuePair<string, Type>> Members(Type type)
        {
            return type.GetProperties().Select(s => new KeyValuePair<string, Type>(s.Name, s.PropertyType))
                .Concat(type.GetFields().Select(s => new KeyValuePair<string, Type>(s.Name, s.FieldType)));
        }

        private static Type ListOf(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
        }

        private static bool IsNumeric(Type type)
        {
            return IsScalar(type) && type != typeof(string) && type != typeof(bool) && type != typeof(char);
        }
        #endregion

        #region 小工具
        private static void AddPairs(JObject q, string text)
        {
            foreach (var pair in text.Split('&').Where(s => s.Length > 0))
            {
                int i = pair.IndexOf('=');
                q[Pascal(Unescape(i < 0 ? pair : pair.Substring(0, i)))] = i < 0 ? "" : Unescape(pair.Substring(i + 1));
            }
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static string Pascal(string name)
        {
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        private static JToken Get(JObject record, string name)
        {
            return record.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private static double? Num(object value)
        {
            double result;
            var text = value is JToken ? ((JToken)value).Type == JTokenType.Null ? null : value.ToString() : value as string;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : (double?)null;
        }

        private static DateTime? Date(JToken value)
        {
            DateTime result;
            return DateTime.TryParse(value == null ? null : value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }

        /// <summary>
        /// 记录的业务时间(xxxTime/xxxDate)，没有时为添加时间
        /// </summary>
        private static DateTime? DateOf(JObject record)
        {
            return record.Properties().Where(p => Regex.IsMatch(p.Name, "(Time|Date)$") && !Regex.IsMatch(p.Name, "^(AddTime|LastUpdateTime)$"))
                .Select(p => Date(p.Value)).FirstOrDefault(s => s != null) ?? Date(record["AddTime"]);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion

        /// <summary>
        /// 一个远程接口方法的路由：路径、动词(get/create/…)、名词(资源)、数据类型
        /// </summary>
        private class Route
        {
            public string Verb, Path, Controller, Name, Action, Noun, Key;
            public Type Data;
            public string[] Params;

            public Route(string classPath, RequestMappingAttribute mapping, MethodInfo method)
            {
                Name = mapping.RouteName ?? "";
                Path = Name.Length == 0 ? classPath : classPath + "/" + Name;
                Verb = mapping.HttpMethod.ToString();
                Controller = classPath.Substring(classPath.LastIndexOf('/') + 1);
                var match = Regex.Match(Name, "^([a-z]*)(.*)$");
                Action = match.Groups[1].Value;
                Noun = Regex.Replace(match.Groups[2].Value, "^Current|(ByPage|Page|Detail|All|s)+$", "");
                Key = Controller + "/" + (Controller.EndsWith(Noun) ? Controller : Noun);
                Data = method.ReturnType.GetGenericArguments()[0].GetGenericArguments()[0];
                Params = method.GetParameters().Select(s => s.Name).ToArray();
            }
        }
    }
}
