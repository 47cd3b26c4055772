/*
 * Sits between client code and a remote raw-garlic API: it turns caller DTOs into remote models to
 * create, modify and remove purchase and sale orders, and turns remote replies about shippers,
 * orders and stock back into DTOs. Every remote call follows one pattern. A null response, HTTP
 * 408 or HTTP 417, and for most reads a null body, becomes Code 1500 with a fixed network message.
 * Otherwise the server's Code is copied, and 1000 is treated as success. Order serial numbers come
 * from per-user data dictionary entries: a Get method previews the next number, and the matching
 * Add method advances the stored daily counter.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Cores;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// 毛蒜的服务实现类
    /// </summary>
    [Service(typeof(IRawGarlicService))]
    public class RawGarlicService : IRawGarlicService
    {
        /// <summary>
        /// Remote client used by every order, shipper and stock method. Each of its calls returns a
        /// ResponseEntity whose Body is a RemoteModel carrying Code, Mistake and Data; the methods
        /// below read those three parts in a fixed order.
        /// </summary>
        private IRawGarlicRemote rawGarlicRemote;
        /// <summary>
        /// Key-value store for the per-user serial-number prefixes and daily counters. Each key is
        /// a fixed name with DataConstants.Username appended, so every user has a separate prefix
        /// and counter. Purchase keys and sale keys use different names and so stay apart.
        /// </summary>
        private IDataDictionaryService dataDictionaryService;

        /// <summary>
        /// Stores both dependencies as given. Nothing is checked here, so a null dependency only
        /// fails when a method first uses it.
        /// </summary>
        public RawGarlicService(IRawGarlicRemote rawGarlicRemote, IDataDictionaryService dataDictionaryService)
        {
            this.dataDictionaryService = dataDictionaryService;
            this.rawGarlicRemote = rawGarlicRemote;
        }

        /// <summary>
        /// 获取下一个毛蒜采购订单的编号
        /// </summary>
        /// <returns></returns>
        public DataDto<String> GetLatestPurchaseSerialNumber()
        {
            // Builds a preview of the next purchase serial number without advancing the stored
            // count. The result is the user's prefix followed by today's count plus one, padded to
            // three digits. Only AddLatestPurchaseSerialNumber moves the count forward, so two
            // calls with no save in between return the same number.
            string prefix = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_raw_purchase_prefix" + DataConstants.Username);
            if (string.IsNullOrWhiteSpace(prefix))
            {
                // No prefix is stored yet for this user. A new one is made once from 'S' plus
                // three characters picked from DataConstants.RandomChars and written back. Later
                // calls, here or in AddLatestPurchaseSerialNumber, then reuse that same
                // four-character prefix instead of drawing a new one.
                StringBuilder prefix_type2 = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; i++)
                {
                    // random.Next(0, Length) returns an index from 0 up to Length minus one, so
                    // each pick is a valid index as long as RandomChars is not empty.
                    prefix_type2.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                prefix = "S" + prefix_type2.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_raw_purchase_prefix" + DataConstants.Username, prefix);
            }
            // The stored counter has the form of today's date as yyyy-MM-dd, then a dash, then the
            // number of purchase orders saved that day, for example the date string followed by
            // '-4'.
            string tmp = dataDictionaryService.GetDataDictionaryValueByName("data_value_raw_purchase_number" + DataConstants.Username);
            string currentNumber;
            //如果数据字典处没有存储记录
            if (string.IsNullOrWhiteSpace(tmp))
            {
                // First use for this user. The counter is seeded as today's date with '-0' so that
                // a stored value exists, and the preview below becomes number 1, shown as 001.
                currentNumber = "0";
                tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + currentNumber;
                dataDictionaryService.AddDataDictionary("data_value_raw_purchase_number" + DataConstants.Username, tmp);
            }
            //如果是下单日期为今天，那么就根据今天的最大下单次数来生成一个新的采购单编号
            else
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                // Same day as the stored date. The date part is removed and the remaining dashes
                // are trimmed, so a stored date followed by '-4' leaves '4'. A stored value
                // holding only the date, with nothing after it, falls back to '0'.
                if (tmp.StartsWith(date, StringComparison.CurrentCultureIgnoreCase))
                {
                    currentNumber = tmp.Replace(date, "").Trim('-');
                    if (string.IsNullOrWhiteSpace(currentNumber))
                    {
                        currentNumber = "0";
                    }
                }
                //意味是隔声，应该重置
                else
                {
                    // A stored date other than today means a new day has started since the last
                    // save. The counter is rewritten as today with '-0' and numbering restarts, so
                    // the first preview of the day is 001.
                    tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + "0";
                    dataDictionaryService.AddDataDictionary("data_value_raw_purchase_number" + DataConstants.Username, tmp);
                    currentNumber = "0";
                }
            }
            DataDto<String> dataDto = new DataDto<string>();
            // This method sets Code 1000 in every case. A failure here comes out as an exception
            // instead, for example a FormatException from Convert.ToInt32 below when the stored
            // suffix is not a whole number.
            dataDto.Code = 1000;
            dataDto.Mistake = "";
            // Adds one to the parsed count and pads the result to three digits. A stored count of
            // 4 becomes '5' and then '005', so the result is the prefix followed by 005. PadLeft
            // never shortens a value, so a count of 999 yields '1000' and the number grows by one
            // character.
            currentNumber = Convert.ToString(Convert.ToInt32(currentNumber) + 1);
            //补全位数
            dataDto.DataValue = prefix + (currentNumber.PadLeft(3, '0'));
            return dataDto;
        }

        /// <summary>
        /// 在毛蒜采购订单得到确认保存时来修正编号
        /// </summary>
        public void AddLatestPurchaseSerialNumber()
        {
            // Advances the stored daily purchase count and works in step with
            // GetLatestPurchaseSerialNumber. The preview shows count plus one, this method stores
            // count plus one, and the next preview then shows count plus two. The prefix is
            // ensured here too, so a call before any preview still leaves a prefix for later
            // previews to reuse.
            string prefix = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_raw_purchase_prefix" + DataConstants.Username);
            if (string.IsNullOrWhiteSpace(prefix))
            {
                StringBuilder prefix_type2 = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; i++)
                {
                    prefix_type2.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                prefix = "S" + prefix_type2.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_raw_purchase_prefix" + DataConstants.Username, prefix);
            }
            // Reads the same counter key as the preview. The parsing below matches the preview's
            // parsing, so both methods agree on the current count.
            string tmp = dataDictionaryService.GetDataDictionaryValueByName("data_value_raw_purchase_number" + DataConstants.Username);
            string currentNumber;
            //如果数据字典处没有存储记录
            if (string.IsNullOrWhiteSpace(tmp))
            {
                // No counter stored yet, so counting starts from 0. The single write at the end
                // then stores today's date with '-1'.
                currentNumber = "0";
            }
            //如果是下单日期为今天，那么就根据今天的最大下单次数来生成一个新的采购单编号
            else
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                if (tmp.StartsWith(date, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Same day: the date is stripped and the dashes trimmed to get the count. For
                    // example, a stored date followed by '-4' gives 4, which is later written back
                    // as the date followed by '-5'.
                    currentNumber = tmp.Replace(date, "").Trim('-');
                    if (string.IsNullOrWhiteSpace(currentNumber))
                    {
                        currentNumber = "0";
                    }
                }
                //意味是隔声，应该默认从0开始
                else
                {
                    // The counter is from an earlier day, so counting restarts at 0 and the first
                    // saved order of the new day is stored as '-1'. Unlike the preview, this
                    // branch writes nothing itself; the write below covers every branch.
                    currentNumber = "0";
                }
            }
            // Increments the count and stores today's date with the new count under the same key.
            // Worked trace: the stored date ends in '-4', the preview shows the prefix with 005,
            // this call writes the date with '-5', and the next preview shows the prefix with 006.
            currentNumber = Convert.ToString(Convert.ToInt32(currentNumber) + 1);
            tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + currentNumber;
            dataDictionaryService.AddDataDictionary("data_value_raw_purchase_number" + DataConstants.Username, tmp);
        }

        /// <summary>
        /// 得到所有的毛蒜供应商
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns></returns>
        public RemoteCollection<ShipperDto> GetOrderShipperAll(string shipperName = null, bool? enabled = null)
        {
            // Fetches the shipper list, optionally filtered by name and enabled state, both passed
            // to the remote unchanged. The result is a RemoteCollection that carries the server's
            // Code and Mistake alongside the items.
            RemoteCollection<ShipperDto> remoteCollection = new RemoteCollection<ShipperDto>();
            ResponseEntity<RemoteModel<List<ShipperRM>>> response = rawGarlicRemote.GetOrderShipperAll(shipperName, enabled);
            // Only four cases count as transport failures: a null response, HTTP 408
            // RequestTimeout, HTTP 417 ExpectationFailed, or a missing body. Any other status code
            // falls through and the body is read as usual. The four failure cases become Code 1500
            // with a fixed message saying the network may be unstable.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<ShipperRM>> remoteModel = response.Body;
            // Code and Mistake are copied before the success test. A server-side rejection
            // therefore still reaches the caller with its own code and message, while the
            // collection stays empty.
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            // Items are mapped only when the server reports 1000. A null Data list on success
            // gives an empty collection with Code 1000.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                List<ShipperRM> shipperRMList = remoteModel.Data;
                if (shipperRMList != null)
                foreach (ShipperRM shipperRM in shipperRMList)
                {
                    ShipperDto shipperDto = new ShipperDto();
                    // Nullable remote fields are flattened with GetValueOrDefault, so a missing Id
                    // becomes 0 and a missing Enabled becomes false. Callers cannot tell these
                    // defaults apart from a real zero or a real false.
                    shipperDto.Id = shipperRM.Id.GetValueOrDefault();
                    shipperDto.Name = shipperRM.Name;
                    shipperDto.PhoneNumber = shipperRM.PhoneNumber;
                    shipperDto.Username = shipperRM.Username;
                    shipperDto.Address = shipperRM.Address;
                    shipperDto.AddTime = shipperRM.AddTime;
                    shipperDto.Enabled = shipperRM.Enabled.GetValueOrDefault();
                    remoteCollection.Add(shipperDto);
                }
            }
            return remoteCollection;
        }

        /// <summary>
        /// 新增毛蒜采购订单
        /// </summary>
        /// <param name="createRawGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        public BaseDto CreatePurchaseOrder(CreateRawGarlicPurchaseOrderDto createRawGarlicPurchaseOrderDto)
        {
            // Copies a new purchase order and its items into the remote model and submits it. The
            // returned BaseDto carries only a Code, plus the server's Mistake when that Code is
            // not 1000.
            BaseDto baseDto = new BaseDto();
            CreateRawGarlicPurchaseOrderRM createRawGarlicPurchaseOrderRM = new CreateRawGarlicPurchaseOrderRM();
            createRawGarlicPurchaseOrderRM.ShipperId = createRawGarlicPurchaseOrderDto.ShipperId;
            createRawGarlicPurchaseOrderRM.ShipperName = createRawGarlicPurchaseOrderDto.ShipperName;
            createRawGarlicPurchaseOrderRM.FarmTypeId = createRawGarlicPurchaseOrderDto.FarmTypeId;
            createRawGarlicPurchaseOrderRM.FarmTypeName = createRawGarlicPurchaseOrderDto.FarmTypeName;
            createRawGarlicPurchaseOrderRM.FarmerPhone = createRawGarlicPurchaseOrderDto.FarmerPhone;
            createRawGarlicPurchaseOrderRM.FarmerName = createRawGarlicPurchaseOrderDto.FarmerName;
            createRawGarlicPurchaseOrderRM.OrderTime = createRawGarlicPurchaseOrderDto.OrderTime;
            // The serial number is sent exactly as the caller gives it. This method neither
            // generates the number nor advances the counter; those are the separate steps
            // GetLatestPurchaseSerialNumber and AddLatestPurchaseSerialNumber.
            createRawGarlicPurchaseOrderRM.SerialNumber = createRawGarlicPurchaseOrderDto.SerialNumber;
            // The item list on the DTO must not be null, because foreach over null throws
            // NullReferenceException. An empty list sends an order with no items.
            foreach (CreateRawGarlicPurchaseOrderItemDto createRawGarlicPurchaseOrderItemDto in createRawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList)
            {
                CreateRawGarlicPurchaseOrderItemRM createRawGarlicPurchaseOrderItemRM = new CreateRawGarlicPurchaseOrderItemRM();
                createRawGarlicPurchaseOrderItemRM.SpecificationId = createRawGarlicPurchaseOrderItemDto.SpecificationId;
                createRawGarlicPurchaseOrderItemRM.SpecificationName = createRawGarlicPurchaseOrderItemDto.SpecificationName;
                // Each item sends only its specification, unit price, the three weights and pound
                // bottom. No Price is computed on this path, whereas ModifyPurchaseOrder sends
                // NetVolume multiplied by UnitPrice.
                createRawGarlicPurchaseOrderItemRM.UnitPrice = createRawGarlicPurchaseOrderItemDto.UnitPrice;
                createRawGarlicPurchaseOrderItemRM.RoughVolume = createRawGarlicPurchaseOrderItemDto.RoughVolume;
                createRawGarlicPurchaseOrderItemRM.TareVolume = createRawGarlicPurchaseOrderItemDto.TareVolume;
                createRawGarlicPurchaseOrderItemRM.NetVolume = createRawGarlicPurchaseOrderItemDto.NetVolume;
                createRawGarlicPurchaseOrderItemRM.PoundBottom = createRawGarlicPurchaseOrderItemDto.PoundBottom;
                createRawGarlicPurchaseOrderRM.RawGarlicPurchaseOrderItemList.Add(createRawGarlicPurchaseOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.CreatePurchaseOrder(createRawGarlicPurchaseOrderRM);
            // Here only a null response, 408 or 417 counts as a transport failure and gives Code
            // 1500. A null body is not part of this test.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteMode = response.Body;
            // On success only the Code is set, so Mistake keeps whatever value a new BaseDto
            // starts with.
            if (remoteMode != null && remoteMode.Code == 1000)
            {
                baseDto.Code = remoteMode.Code;
                return baseDto;
            }
            // Any code other than 1000 is passed through together with the server's message.
            baseDto.Code = remoteMode.Code;
            baseDto.Mistake = remoteMode.Mistake;
            return baseDto;
        }

        /// <summary>
        /// 修改毛蒜采购订单信息
        /// </summary>
        /// <param name="modifyRawGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        public BaseDto ModifyPurchaseOrder(ModifyRawGarlicPurchaseOrderDto modifyRawGarlicPurchaseOrderDto)
        {
            // Sends the edited header and every item to the remote modify endpoint, with the order
            // and each item identified by Id. SerialNumber is not copied into the modify model.
            BaseDto baseDto = new BaseDto();
            ModifyRawGarlicPurchaseOrderRM modifyRawGarlicPurchaseOrderRM = new ModifyRawGarlicPurchaseOrderRM();
            modifyRawGarlicPurchaseOrderRM.Id = modifyRawGarlicPurchaseOrderDto.Id;
            modifyRawGarlicPurchaseOrderRM.ShipperId = modifyRawGarlicPurchaseOrderDto.ShipperId;
            modifyRawGarlicPurchaseOrderRM.ShipperName = modifyRawGarlicPurchaseOrderDto.ShipperName;
            modifyRawGarlicPurchaseOrderRM.FarmTypeId = modifyRawGarlicPurchaseOrderDto.FarmTypeId;
            modifyRawGarlicPurchaseOrderRM.FarmTypeName = modifyRawGarlicPurchaseOrderDto.FarmTypeName;
            modifyRawGarlicPurchaseOrderRM.FarmerPhone = modifyRawGarlicPurchaseOrderDto.FarmerPhone;
            modifyRawGarlicPurchaseOrderRM.FarmerName = modifyRawGarlicPurchaseOrderDto.FarmerName;
            modifyRawGarlicPurchaseOrderRM.OrderTime = modifyRawGarlicPurchaseOrderDto.OrderTime;
            // Items are matched by their Id. The DTO's item list must be non-null for this
            // foreach.
            foreach (ModifyRawGarlicPurchaseOrderItemDto modifyRawGarlicPurchaseOrderItemDto in modifyRawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList)
            {
                ModifyRawGarlicPurchaseOrderItemRM modifyRawGarlicPurchaseOrderItemRM = new ModifyRawGarlicPurchaseOrderItemRM();
                modifyRawGarlicPurchaseOrderItemRM.Id = modifyRawGarlicPurchaseOrderItemDto.Id;
                modifyRawGarlicPurchaseOrderItemRM.SpecificationId = modifyRawGarlicPurchaseOrderItemDto.SpecificationId;
                modifyRawGarlicPurchaseOrderItemRM.SpecificationName = modifyRawGarlicPurchaseOrderItemDto.SpecificationName;
                modifyRawGarlicPurchaseOrderItemRM.RoughVolume = modifyRawGarlicPurchaseOrderItemDto.RoughVolume;
                modifyRawGarlicPurchaseOrderItemRM.UnitPrice = modifyRawGarlicPurchaseOrderItemDto.UnitPrice;
                modifyRawGarlicPurchaseOrderItemRM.TareVolume = modifyRawGarlicPurchaseOrderItemDto.TareVolume;
                modifyRawGarlicPurchaseOrderItemRM.NetVolume = modifyRawGarlicPurchaseOrderItemDto.NetVolume;
                // The line price is computed locally as net volume times unit price. For example,
                // net volume 1200 at unit price 3.5 gives 4200. Rough and tare volumes are sent
                // but play no part in the price.
                modifyRawGarlicPurchaseOrderItemRM.Price = modifyRawGarlicPurchaseOrderItemDto.NetVolume * modifyRawGarlicPurchaseOrderItemDto.UnitPrice;
                modifyRawGarlicPurchaseOrderItemRM.PoundBottom = modifyRawGarlicPurchaseOrderItemDto.PoundBottom;
                modifyRawGarlicPurchaseOrderRM.RawGarlicPurchaseOrderItemList.Add(modifyRawGarlicPurchaseOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.ModifyPurchaseOrder(modifyRawGarlicPurchaseOrderRM);
            // Same transport-failure test as CreatePurchaseOrder: a null response, 408 or 417
            // gives Code 1500.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteMode = response.Body;
            // A 1000 result returns the code alone. Any other code also carries the server's
            // Mistake.
            if (remoteMode != null && remoteMode.Code == 1000)
            {
                baseDto.Code = remoteMode.Code;
                return baseDto;
            }
            baseDto.Code = remoteMode.Code;
            baseDto.Mistake = remoteMode.Mistake;
            return baseDto;
        }

        #region 获取毛蒜采购订单详情
        /// <summary>
        /// Loads one purchase order with all of its items by order id and flattens nullable remote
        /// fields into the DTO.
        /// </summary>
        public RawGarlicPurchaseOrderDto GetPurchaseOrderDetail(long orderId)
        {
            RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto = new RawGarlicPurchaseOrderDto();
            ResponseEntity<RemoteModel<RawGarlicPurchaseOrderRM>> response = rawGarlicRemote.GetPurchaseOrderDetail(orderId);
            // The failure test here also covers a missing body, so a reply without a body is
            // reported as Code 1500 instead of being read.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                rawGarlicPurchaseOrderDto.Code = 1500;
                rawGarlicPurchaseOrderDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rawGarlicPurchaseOrderDto;
            }
            RemoteModel<RawGarlicPurchaseOrderRM> remoteModel = response.Body;
            // The server code is stored first. For anything other than 1000, the server's message
            // is added and the DTO returns with every order field at its default.
            rawGarlicPurchaseOrderDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                rawGarlicPurchaseOrderDto.Mistake = remoteModel.Mistake;
                return rawGarlicPurchaseOrderDto;
            }
            // On success the order in Data is mapped field by field. Nullable ids fall back to 0
            // through GetValueOrDefault, while names, phone, times and serial number are copied as
            // they are.
            RawGarlicPurchaseOrderRM rawGarlicPurchaseOrderRM = remoteModel.Data;
            rawGarlicPurchaseOrderDto.Id = rawGarlicPurchaseOrderRM.Id.GetValueOrDefault();
            rawGarlicPurchaseOrderDto.ShipperId = rawGarlicPurchaseOrderRM.ShipperId.GetValueOrDefault();
            rawGarlicPurchaseOrderDto.ShipperName = rawGarlicPurchaseOrderRM.ShipperName;
            rawGarlicPurchaseOrderDto.FarmTypeId = rawGarlicPurchaseOrderRM.FarmTypeId.GetValueOrDefault();
            rawGarlicPurchaseOrderDto.FarmTypeName = rawGarlicPurchaseOrderRM.FarmTypeName;
            rawGarlicPurchaseOrderDto.FarmerPhone = rawGarlicPurchaseOrderRM.FarmerPhone;
            rawGarlicPurchaseOrderDto.FarmerName = rawGarlicPurchaseOrderRM.FarmerName;
            rawGarlicPurchaseOrderDto.OrderTime = rawGarlicPurchaseOrderRM.OrderTime;
            rawGarlicPurchaseOrderDto.SerialNumber = rawGarlicPurchaseOrderRM.SerialNumber;
            rawGarlicPurchaseOrderDto.AddTime = rawGarlicPurchaseOrderRM.AddTime;
            // The reply's item list is iterated directly, so on success the server must return a
            // list, even if it is empty.
            List<RawGarlicPurchaseOrderItemRM> rawGarlicPurchaseOrderItemList = rawGarlicPurchaseOrderRM.RawGarlicPurchaseOrderItemList;
            foreach (RawGarlicPurchaseOrderItemRM rawGarlicPurchaseOrderItemRM in rawGarlicPurchaseOrderItemList)
            {
                RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto = new RawGarlicPurchaseOrderItemDto();
                rawGarlicPurchaseOrderItemDto.Id = rawGarlicPurchaseOrderItemRM.Id.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.RoughVolume = rawGarlicPurchaseOrderItemRM.RoughVolume.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.UnitPrice = rawGarlicPurchaseOrderItemRM.UnitPrice.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.TareVolume = rawGarlicPurchaseOrderItemRM.TareVolume.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.NetVolume = rawGarlicPurchaseOrderItemRM.NetVolume.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.TonNumber = rawGarlicPurchaseOrderItemRM.TonNumber.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.Price = rawGarlicPurchaseOrderItemRM.Price.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.SpecificationId = rawGarlicPurchaseOrderItemRM.SpecificationId.GetValueOrDefault();
                rawGarlicPurchaseOrderItemDto.SpecificationName = rawGarlicPurchaseOrderItemRM.SpecificationName;
                // This detail mapping copies both PoundBottom and TonNumber for each item. It is
                // the fullest item mapping among the purchase reads.
                rawGarlicPurchaseOrderItemDto.PoundBottom = rawGarlicPurchaseOrderItemRM.PoundBottom.GetValueOrDefault();
                rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Add(rawGarlicPurchaseOrderItemDto);
            }
            return rawGarlicPurchaseOrderDto;
        }
        #endregion

        #region 根据查询参数，获取毛蒜采购订单(用于统计)

        /// <summary>
        /// Statistics query for purchase orders. The filter strings and paging values go to the
        /// remote unchanged. The reply combines one page of orders with summary figures from the
        /// reply's root: summed price, volume, average price, tunnage and order count.
        /// </summary>
        public RawGarlicPurchaseOrderListRootDto GetPurchaseOrder(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            RawGarlicPurchaseOrderListRootDto responseRootDto = new RawGarlicPurchaseOrderListRootDto();
            // The page DTO is created before the call and attached to the result at the end. On
            // the success path the caller therefore gets a non-null ListPage even when the server
            // sends no data.
            ListPageDto<RawGarlicPurchaseOrderDto> responsePageDto = new ListPageDto<RawGarlicPurchaseOrderDto>();
            ResponseEntity<RemoteModel<RawGarlicPurchaseOrderListRootRM>> response = rawGarlicRemote.GetPurchaseOrder(sTime, eTime, farmName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                responseRootDto.Code = 1500;
                responseRootDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return responseRootDto;
            }
            RemoteModel<RawGarlicPurchaseOrderListRootRM> remoteModel = response.Body;
            responseRootDto.Code = remoteModel.Code;
            // Any code other than 1000 returns at once with the server's message, leaving ListPage
            // and the sums unset.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                responseRootDto.Mistake = remoteModel.Mistake;
                return responseRootDto;
            }
            RawGarlicPurchaseOrderListRootRM rawGarlicPurchaseOrderListRootRM = remoteModel.Data;
            // A null Data on success returns Code 1000 with an empty page object and the sums at
            // their defaults.
            if (rawGarlicPurchaseOrderListRootRM != null)
            {
                ListPageRM<RawGarlicPurchaseOrderRM> listPageResponse = rawGarlicPurchaseOrderListRootRM.ListPage;
                List<RawGarlicPurchaseOrderRM> rawGarlicPurchaseOrderList = listPageResponse.Data;
                List<RawGarlicPurchaseOrderDto> rawGarlicPurchaseOrderDtoList = new List<RawGarlicPurchaseOrderDto>();
                // A null or empty order list yields an empty Data list rather than null, and the
                // paging fields below are still copied.
                if (rawGarlicPurchaseOrderList != null && rawGarlicPurchaseOrderList.Count > 0)
                {
                    foreach (RawGarlicPurchaseOrderRM rawGarlicPurchaseOrderRM in rawGarlicPurchaseOrderList)
                    {
                        RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto = new RawGarlicPurchaseOrderDto();
                        rawGarlicPurchaseOrderDto.Id = rawGarlicPurchaseOrderRM.Id.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.ShipperId = rawGarlicPurchaseOrderRM.ShipperId.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.ShipperName = rawGarlicPurchaseOrderRM.ShipperName;
                        rawGarlicPurchaseOrderDto.FarmTypeId = rawGarlicPurchaseOrderRM.FarmTypeId.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.FarmTypeName = rawGarlicPurchaseOrderRM.FarmTypeName;
                        rawGarlicPurchaseOrderDto.FarmerPhone = rawGarlicPurchaseOrderRM.FarmerPhone;
                        rawGarlicPurchaseOrderDto.FarmerName = rawGarlicPurchaseOrderRM.FarmerName;
                        rawGarlicPurchaseOrderDto.OrderTime = rawGarlicPurchaseOrderRM.OrderTime;
                        rawGarlicPurchaseOrderDto.TotalPrice = rawGarlicPurchaseOrderRM.TotalPrice.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.TotalVolume = rawGarlicPurchaseOrderRM.TotalVolume.GetValueOrDefault();
                        // OrderNumber and SerialNumber both receive the server's serial number, so
                        // either property can be bound for display.
                        rawGarlicPurchaseOrderDto.OrderNumber = rawGarlicPurchaseOrderDto.SerialNumber = rawGarlicPurchaseOrderRM.SerialNumber;
                        rawGarlicPurchaseOrderDto.AddTime = rawGarlicPurchaseOrderRM.AddTime;
                        List<RawGarlicPurchaseOrderItemRM> rawGarlicPurchaseOrderItemList = rawGarlicPurchaseOrderRM.RawGarlicPurchaseOrderItemList;

                        // Each order's item list is iterated without a null check, so the server
                        // must send a list for every order. In this list mapping, items get no
                        // PoundBottom; only GetPurchaseOrderDetail fills it.
                        foreach (RawGarlicPurchaseOrderItemRM rawGarlicPurchaseOrderItemRM in rawGarlicPurchaseOrderItemList)
                        {
                            RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto = new RawGarlicPurchaseOrderItemDto();
                            rawGarlicPurchaseOrderItemDto.Id = rawGarlicPurchaseOrderItemRM.Id.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.RoughVolume = rawGarlicPurchaseOrderItemRM.RoughVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.UnitPrice = rawGarlicPurchaseOrderItemRM.UnitPrice.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.TareVolume = rawGarlicPurchaseOrderItemRM.TareVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.NetVolume = rawGarlicPurchaseOrderItemRM.NetVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.TonNumber = rawGarlicPurchaseOrderItemRM.TonNumber.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.Price = rawGarlicPurchaseOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.SpecificationId = rawGarlicPurchaseOrderItemRM.SpecificationId.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.SpecificationName = rawGarlicPurchaseOrderItemRM.SpecificationName;
                            rawGarlicPurchaseOrderItemDto.Price = rawGarlicPurchaseOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Add(rawGarlicPurchaseOrderItemDto);

                        }
                        rawGarlicPurchaseOrderDtoList.Add(rawGarlicPurchaseOrderDto);
                    }
                }
                // Paging metadata is copied unchanged from the server, so page numbering follows
                // whatever convention the server uses.
                responsePageDto.Data = rawGarlicPurchaseOrderDtoList;
                responsePageDto.HasNext = listPageResponse.HasNext;
                responsePageDto.HasPrevious = listPageResponse.HasPrevious;
                responsePageDto.TotalCount = listPageResponse.TotalCount;
                responsePageDto.TotalPage = listPageResponse.TotalPage;
                responsePageDto.PrePage = listPageResponse.PrePage;
                responsePageDto.NowPage = listPageResponse.NowPage;
                responsePageDto.PageSize = listPageResponse.PageSize;
                // Each total becomes 0 when the server leaves it null.
                responseRootDto.SumPrice = rawGarlicPurchaseOrderListRootRM.SumPrice.GetValueOrDefault();
                responseRootDto.SumVolume = rawGarlicPurchaseOrderListRootRM.SumVolume.GetValueOrDefault();
                responseRootDto.SumAvgPrice = rawGarlicPurchaseOrderListRootRM.SumAvgPrice.GetValueOrDefault();
                responseRootDto.SumTunnage = rawGarlicPurchaseOrderListRootRM.SumTunnage.GetValueOrDefault();
                responseRootDto.SumOrderCount = rawGarlicPurchaseOrderListRootRM.SumOrderCount.GetValueOrDefault();
            }
            responseRootDto.ListPage = responsePageDto;
            return responseRootDto;
        }

        /// <summary>
        /// Same request and order mapping as GetPurchaseOrder, but it returns only the page, with
        /// no summary figures. Code and Mistake sit on the page DTO itself.
        /// </summary>
        public ListPageDto<RawGarlicPurchaseOrderDto> GetPurchaseOrderPage(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            ListPageDto<RawGarlicPurchaseOrderDto> responsePageDto = new ListPageDto<RawGarlicPurchaseOrderDto>();
            ResponseEntity<RemoteModel<ListPageRM<RawGarlicPurchaseOrderRM>>> response = rawGarlicRemote.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            // A null response, 408, 417 or a missing body gives Code 1500 and an otherwise empty
            // page.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                responsePageDto.Code = 1500;
                responsePageDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return responsePageDto;
            }
            RemoteModel<ListPageRM<RawGarlicPurchaseOrderRM>> remoteModel = response.Body;
            responsePageDto.Code = remoteModel.Code;
            // Only 1000 goes on to mapping. Other codes return with the server's message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                responsePageDto.Mistake = remoteModel.Mistake;
                return responsePageDto;
            }
            ListPageRM<RawGarlicPurchaseOrderRM> listPageResponse = remoteModel.Data;
            // A null page in Data leaves the page DTO as constructed, apart from Code 1000.
            if (listPageResponse != null)
            {
                List<RawGarlicPurchaseOrderRM> rawGarlicPurchaseOrderList = listPageResponse.Data;
                List<RawGarlicPurchaseOrderDto> rawGarlicPurchaseOrderDtoList = new List<RawGarlicPurchaseOrderDto>();
                if (rawGarlicPurchaseOrderList != null && rawGarlicPurchaseOrderList.Count > 0)
                {
                    foreach (RawGarlicPurchaseOrderRM rawGarlicPurchaseOrderRM in rawGarlicPurchaseOrderList)
                    {
                        RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto = new RawGarlicPurchaseOrderDto();
                        rawGarlicPurchaseOrderDto.Id = rawGarlicPurchaseOrderRM.Id.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.ShipperId = rawGarlicPurchaseOrderRM.ShipperId.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.ShipperName = rawGarlicPurchaseOrderRM.ShipperName;
                        rawGarlicPurchaseOrderDto.FarmTypeId = rawGarlicPurchaseOrderRM.FarmTypeId.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.FarmTypeName = rawGarlicPurchaseOrderRM.FarmTypeName;
                        rawGarlicPurchaseOrderDto.FarmerPhone = rawGarlicPurchaseOrderRM.FarmerPhone;
                        rawGarlicPurchaseOrderDto.FarmerName = rawGarlicPurchaseOrderRM.FarmerName;
                        rawGarlicPurchaseOrderDto.OrderTime = rawGarlicPurchaseOrderRM.OrderTime;
                        rawGarlicPurchaseOrderDto.TotalPrice = rawGarlicPurchaseOrderRM.TotalPrice.GetValueOrDefault();
                        rawGarlicPurchaseOrderDto.TotalVolume = rawGarlicPurchaseOrderRM.TotalVolume.GetValueOrDefault();
                        // Both number properties get the same serial number, as in
                        // GetPurchaseOrder.
                        rawGarlicPurchaseOrderDto.OrderNumber = rawGarlicPurchaseOrderDto.SerialNumber = rawGarlicPurchaseOrderRM.SerialNumber;
                        rawGarlicPurchaseOrderDto.AddTime = rawGarlicPurchaseOrderRM.AddTime;
                        List<RawGarlicPurchaseOrderItemRM> rawGarlicPurchaseOrderItemList = rawGarlicPurchaseOrderRM.RawGarlicPurchaseOrderItemList;

                        // Item mapping matches GetPurchaseOrder, including leaving PoundBottom
                        // unset.
                        foreach (RawGarlicPurchaseOrderItemRM rawGarlicPurchaseOrderItemRM in rawGarlicPurchaseOrderItemList)
                        {
                            RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto = new RawGarlicPurchaseOrderItemDto();
                            rawGarlicPurchaseOrderItemDto.Id = rawGarlicPurchaseOrderItemRM.Id.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.RoughVolume = rawGarlicPurchaseOrderItemRM.RoughVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.UnitPrice = rawGarlicPurchaseOrderItemRM.UnitPrice.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.TareVolume = rawGarlicPurchaseOrderItemRM.TareVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.NetVolume = rawGarlicPurchaseOrderItemRM.NetVolume.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.TonNumber = rawGarlicPurchaseOrderItemRM.TonNumber.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.Price = rawGarlicPurchaseOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.SpecificationId = rawGarlicPurchaseOrderItemRM.SpecificationId.GetValueOrDefault();
                            rawGarlicPurchaseOrderItemDto.SpecificationName = rawGarlicPurchaseOrderItemRM.SpecificationName;
                            rawGarlicPurchaseOrderItemDto.Price = rawGarlicPurchaseOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Add(rawGarlicPurchaseOrderItemDto);

                        }
                        rawGarlicPurchaseOrderDtoList.Add(rawGarlicPurchaseOrderDto);
                    }
                }
                // Paging fields come straight from the server reply.
                responsePageDto.Data = rawGarlicPurchaseOrderDtoList;
                responsePageDto.HasNext = listPageResponse.HasNext;
                responsePageDto.HasPrevious = listPageResponse.HasPrevious;
                responsePageDto.TotalCount = listPageResponse.TotalCount;
                responsePageDto.TotalPage = listPageResponse.TotalPage;
                responsePageDto.PrePage = listPageResponse.PrePage;
                responsePageDto.NowPage = listPageResponse.NowPage;
                responsePageDto.PageSize = listPageResponse.PageSize;
            }
            return responsePageDto;
        }

        #endregion


        #region 移除毛蒜采购订单
        /// <summary>
        /// 移除毛蒜采购订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public BaseDto RemovePurchaserOrder(long orderId)
        {
            // Removes a whole purchase order by id. It returns only the outcome code, plus the
            // server's message when that code is not 1000.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.RemovePurchaserOrder(orderId);
            // Only a null response, 408 or 417 gives Code 1500 here. A null body is not part of
            // this test.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = response.Body;
            // A non-1000 code carries both code and message. A 1000 result carries the code alone.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion

        #region  移除采购订单子订单项
        /// <summary>
        /// 移除采购订单子订单项
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        public BaseDto RemovePurchaseOrderItem(long orderItemId)
        {
            // Removes a single purchase order item by item id. The outcome handling matches
            // RemovePurchaserOrder.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.RemovePurchaseOrderItem(orderItemId);
            // A null response, 408 or 417 maps to Code 1500 with the fixed network message.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = response.Body;
            // A non-1000 code returns with the server's code and message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion

        #region 的到下一个毛蒜销售订单的编号

        /// <summary>
        /// 的到下一个毛蒜销售订单的编号
        /// </summary>
        /// <returns></returns>
        public DataDto<String> GetLatestSaleSerialNumber()
        {
            // Previews the next sale serial number the same way GetLatestPurchaseSerialNumber
            // does, but with separate keys and a 'C' prefix. Purchase and sale numbering therefore
            // count independently for each user. Only AddLatestSaleSerialNumber advances this
            // counter.
            string prefix = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_raw_sale_prefix" + DataConstants.Username);
            if (string.IsNullOrWhiteSpace(prefix))
            {
                StringBuilder prefix_type2 = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; i++)
                {
                    prefix_type2.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                // The new sale prefix is 'C' plus three characters from DataConstants.RandomChars.
                // It is created once and stored for reuse.
                prefix = "C" + prefix_type2.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_raw_sale_prefix" + DataConstants.Username, prefix);
            }
            // The stored value is today's date, a dash, and the number of sale orders saved that
            // day.
            string tmp = dataDictionaryService.GetDataDictionaryValueByName("data_value_raw_sale_number" + DataConstants.Username);
            string currentNumber;
            //如果数据字典处没有存储记录
            if (string.IsNullOrWhiteSpace(tmp))
            {
                // First use seeds today with '-0', so the preview is the prefix followed by 001.
                currentNumber = "0";
                tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + currentNumber;
                dataDictionaryService.AddDataDictionary("data_value_raw_sale_number" + DataConstants.Username, tmp);
            }
            //如果是下单日期为今天，那么就根据今天的最大下单次数来生成一个新的采购单编号
            else
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                if (tmp.StartsWith(date, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Same day: for a stored date ending in '-7', the date is removed and the
                    // dashes trimmed to leave '7', and the preview shows 008.
                    currentNumber = tmp.Replace(date, "").Trim('-');
                    if (string.IsNullOrWhiteSpace(currentNumber))
                    {
                        currentNumber = "0";
                    }
                }
                //意味是隔声，应该重置
                else
                {
                    // An earlier stored date resets the counter to today with '-0', so the day's
                    // first preview is 001.
                    tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + "0";
                    dataDictionaryService.AddDataDictionary("data_value_raw_sale_number" + DataConstants.Username, tmp);
                    currentNumber = "0";
                }
            }
            DataDto<String> dataDto = new DataDto<string>();
            dataDto.Code = 1000;
            dataDto.Mistake = "";
            // Adds one and pads to three digits, so '0' becomes '1' and then '001'.
            currentNumber = Convert.ToString(Convert.ToInt32(currentNumber) + 1);
            //补全位数
            dataDto.DataValue = prefix + (currentNumber.PadLeft(3, '0'));
            return dataDto;
        }

        /// <summary>
        /// 在毛蒜销售成销售草稿得到确认保存时来修正编号
        /// </summary>
        public void AddLatestSaleSerialNumber()
        {
            // Advances the per-user sale counter. It shares the key and the parsing with
            // GetLatestSaleSerialNumber, so the next preview moves on by one.
            string prefix = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_raw_sale_prefix" + DataConstants.Username);
            if (string.IsNullOrWhiteSpace(prefix))
            {
                StringBuilder prefix_type2 = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; i++)
                {
                    prefix_type2.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                prefix = "C" + prefix_type2.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_raw_sale_prefix" + DataConstants.Username, prefix);
            }
            // Reads the same sale counter key that the preview reads and may have seeded.
            string tmp = dataDictionaryService.GetDataDictionaryValueByName("data_value_raw_sale_number" + DataConstants.Username);
            string currentNumber;
            //如果数据字典处没有存储记录
            if (string.IsNullOrWhiteSpace(tmp))
            {
                // No counter yet, so counting starts from 0 and the first stored value is today
                // with '-1'.
                currentNumber = "0";
            }
            //如果是下单日期为今天，那么就根据今天的最大下单次数来生成一个新的采购单编号
            else
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                if (tmp.StartsWith(date, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Same day: the count after the date is parsed here and stored plus one below.
                    currentNumber = tmp.Replace(date, "").Trim('-');
                    if (string.IsNullOrWhiteSpace(currentNumber))
                    {
                        currentNumber = "0";
                    }
                }
                //意味是隔声，应该默认从0开始
                else
                {
                    // The counter is from an earlier day, so counting restarts at 0 for today.
                    // Nothing is written until the single write below.
                    currentNumber = "0";
                }
            }
            // Stores today with the new count. A suffix that is not a whole number makes
            // Convert.ToInt32 throw FormatException, and then nothing is written.
            currentNumber = Convert.ToString(Convert.ToInt32(currentNumber) + 1);
            tmp = DateTime.Now.ToString("yyyy-MM-dd") + "-" + currentNumber;
            dataDictionaryService.AddDataDictionary("data_value_raw_sale_number" + DataConstants.Username, tmp);
        }

        #endregion


        /// <summary>
        /// 新增毛蒜销售订单
        /// </summary>
        /// <param name="createNetGarlicSaleOrderDto"></param>
        /// <returns></returns>
        public BaseDto CreateSaleOrder(CreateRawGarlicSaleOrderDto createNetGarlicSaleOrderDto)
        {
            // Submits a new sale order. The header describes a buyer instead of a farmer, and the
            // item fields match the purchase create path.
            BaseDto result = new BaseDto();
            //构建
            CreateRawGarlicSaleOrderRM createRawGarlicSaleOrderRM = new CreateRawGarlicSaleOrderRM();
            createRawGarlicSaleOrderRM.ShipperId = createNetGarlicSaleOrderDto.ShipperId;
            createRawGarlicSaleOrderRM.ShipperName = createNetGarlicSaleOrderDto.ShipperName;
            createRawGarlicSaleOrderRM.FarmTypeId = createNetGarlicSaleOrderDto.FarmTypeId;
            createRawGarlicSaleOrderRM.FarmTypeName = createNetGarlicSaleOrderDto.FarmTypeName;
            createRawGarlicSaleOrderRM.BuyerPhone = createNetGarlicSaleOrderDto.BuyerPhone;
            createRawGarlicSaleOrderRM.BuyerName = createNetGarlicSaleOrderDto.BuyerName;
            createRawGarlicSaleOrderRM.OrderTime = createNetGarlicSaleOrderDto.OrderTime;
            // The serial number is taken from the caller as is. Advancing the counter with
            // AddLatestSaleSerialNumber is a separate step.
            createRawGarlicSaleOrderRM.SerialNumber = createNetGarlicSaleOrderDto.SerialNumber;
            // The DTO's item list must be non-null. Each item is sent without a computed Price.
            foreach (CreateRawGarlicSaleOrderItemDto createRawGarlicSaleOrderItemDto in createNetGarlicSaleOrderDto.RawGarlicSaleOrderItemList)
            {
                CreateRawGarlicSaleOrderItemRM createRawGarlicSaleOrderItemRM = new CreateRawGarlicSaleOrderItemRM();
                createRawGarlicSaleOrderItemRM.UnitPrice = createRawGarlicSaleOrderItemDto.UnitPrice;
                createRawGarlicSaleOrderItemRM.RoughVolume = createRawGarlicSaleOrderItemDto.RoughVolume;
                createRawGarlicSaleOrderItemRM.TareVolume = createRawGarlicSaleOrderItemDto.TareVolume;
                createRawGarlicSaleOrderItemRM.NetVolume = createRawGarlicSaleOrderItemDto.NetVolume;
                createRawGarlicSaleOrderItemRM.SpecificationId = createRawGarlicSaleOrderItemDto.SpecificationId;
                createRawGarlicSaleOrderItemRM.SpecificationName = createRawGarlicSaleOrderItemDto.SpecificationName;
                createRawGarlicSaleOrderItemRM.PoundBottom = createRawGarlicSaleOrderItemDto.PoundBottom;
                createRawGarlicSaleOrderRM.RawGarlicSaleOrderItemList.Add(createRawGarlicSaleOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.CreateSaleOrder(createRawGarlicSaleOrderRM);
            // A null response, 408 or 417 gives Code 1500. A null body is not checked at this
            // point.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                result.Code = 1500;
                result.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return result;
            }
            RemoteModel<object> remoteModel = response.Body;
            // A non-1000 code returns with the server's message. A 1000 result returns the code
            // alone.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                result.Code = remoteModel.Code;
                result.Mistake = remoteModel.Mistake;
                return result;
            }
            result.Code = remoteModel.Code;
            return result;
        }

        /// <summary>
        /// 得到销售订单统计
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="buyerName"></param>
        /// <param name="farmTypeIds"></param>
        /// <param name="specificationIds"></param>
        /// <param name="shipperIds"></param>
        /// <param name="shipperNames"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public RawGarlicSaleOrderListRootDto GetSaleOrder(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            // Sale statistics query: one page of sale orders plus summary figures, mapped the same
            // way as GetPurchaseOrder but with buyer fields.
            RawGarlicSaleOrderListRootDto responseRootDto = new RawGarlicSaleOrderListRootDto();
            ListPageDto<RawGarlicSaleOrderDto> responsePageDto = new ListPageDto<RawGarlicSaleOrderDto>();
            // The filter strings and paging values go to the remote as they are listed in this
            // call.
            ResponseEntity<RemoteModel<RawGarlicSaleOrderListRootRM>> response = rawGarlicRemote.GetSaleOrder(sTime, eTime, buyerName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                responseRootDto.Code = 1500;
                responseRootDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return responseRootDto;
            }
            RemoteModel<RawGarlicSaleOrderListRootRM> remoteModel = response.Body;
            // Code is set first. A non-1000 code then returns with the server's message and no
            // ListPage.
            responseRootDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                responseRootDto.Mistake = remoteModel.Mistake;
                return responseRootDto;
            }
            RawGarlicSaleOrderListRootRM rawGarlicSaleOrderListRootRM = remoteModel.Data;
            // A null Data on success returns Code 1000 with an empty page object.
            if (rawGarlicSaleOrderListRootRM != null)
            {
                ListPageRM<RawGarlicSaleOrderRM> listPageResponse = rawGarlicSaleOrderListRootRM.ListPage;
                List<RawGarlicSaleOrderRM> rawGarlicSaleOrderList = listPageResponse.Data;
                List<RawGarlicSaleOrderDto> rawGarlicSaleOrderDtoList = new List<RawGarlicSaleOrderDto>();
                if (rawGarlicSaleOrderList != null && rawGarlicSaleOrderList.Count > 0)
                {
                    foreach (RawGarlicSaleOrderRM rawGarlicSaleOrderRM in rawGarlicSaleOrderList)
                    {
                        RawGarlicSaleOrderDto rawGarlicSaleOrderDto = new RawGarlicSaleOrderDto();
                        rawGarlicSaleOrderDto.Id = rawGarlicSaleOrderRM.Id.GetValueOrDefault();
                        rawGarlicSaleOrderDto.ShipperId = rawGarlicSaleOrderRM.ShipperId.GetValueOrDefault();
                        rawGarlicSaleOrderDto.ShipperName = rawGarlicSaleOrderRM.ShipperName;
                        rawGarlicSaleOrderDto.FarmTypeId = rawGarlicSaleOrderRM.FarmTypeId.GetValueOrDefault();
                        rawGarlicSaleOrderDto.FarmTypeName = rawGarlicSaleOrderRM.FarmTypeName;
                        rawGarlicSaleOrderDto.BuyerPhone = rawGarlicSaleOrderRM.BuyerPhone;
                        rawGarlicSaleOrderDto.BuyerName = rawGarlicSaleOrderRM.BuyerName;
                        rawGarlicSaleOrderDto.TotalPrice = rawGarlicSaleOrderRM.TotalPrice.GetValueOrDefault();
                        rawGarlicSaleOrderDto.TotalVolume = rawGarlicSaleOrderRM.TotalVolume.GetValueOrDefault();
                        rawGarlicSaleOrderDto.OrderTime = rawGarlicSaleOrderRM.OrderTime;
                        // OrderNumber and SerialNumber receive the same server serial number.
                        rawGarlicSaleOrderDto.OrderNumber = rawGarlicSaleOrderDto.SerialNumber = rawGarlicSaleOrderRM.SerialNumber;
                        rawGarlicSaleOrderDto.AddTime = rawGarlicSaleOrderRM.AddTime;
                        List<RawGarlicSaleOrderItemRM> rawGarlicSaleOrderItemList = rawGarlicSaleOrderRM.RawGarlicSaleOrderItemList;

                        // Sale list items carry TonNumber and Price but not PoundBottom. Each
                        // order's item list must be non-null for this loop.
                        foreach (RawGarlicSaleOrderItemRM rawGarlicSaleOrderItemRM in rawGarlicSaleOrderItemList)
                        {
                            RawGarlicSaleOrderItemDto rawGarlicSaleOrderItemDto = new RawGarlicSaleOrderItemDto();
                            rawGarlicSaleOrderItemDto.Id = rawGarlicSaleOrderItemRM.Id.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.SpecificationId = rawGarlicSaleOrderItemRM.SpecificationId.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.SpecificationName = rawGarlicSaleOrderItemRM.SpecificationName;
                            rawGarlicSaleOrderItemDto.UnitPrice = rawGarlicSaleOrderItemRM.UnitPrice.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.RoughVolume = rawGarlicSaleOrderItemRM.RoughVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.TareVolume = rawGarlicSaleOrderItemRM.TareVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.NetVolume = rawGarlicSaleOrderItemRM.NetVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.Price = rawGarlicSaleOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.TonNumber = rawGarlicSaleOrderItemRM.TonNumber.GetValueOrDefault();
                            rawGarlicSaleOrderDto.RawGarlicSaleOrderItemList.Add(rawGarlicSaleOrderItemDto);

                        }
                        rawGarlicSaleOrderDtoList.Add(rawGarlicSaleOrderDto);
                    }
                }
                // Paging metadata comes from the server unchanged, and the totals below become 0
                // when missing.
                responsePageDto.Data = rawGarlicSaleOrderDtoList;
                responsePageDto.HasNext = listPageResponse.HasNext;
                responsePageDto.HasPrevious = listPageResponse.HasPrevious;
                responsePageDto.TotalCount = listPageResponse.TotalCount;
                responsePageDto.TotalPage = listPageResponse.TotalPage;
                responsePageDto.PrePage = listPageResponse.PrePage;
                responsePageDto.NowPage = listPageResponse.NowPage;
                responsePageDto.PageSize = listPageResponse.PageSize;
                responseRootDto.SumPrice = rawGarlicSaleOrderListRootRM.SumPrice.GetValueOrDefault();
                responseRootDto.SumVolume = rawGarlicSaleOrderListRootRM.SumVolume.GetValueOrDefault();
                responseRootDto.SumAvgPrice = rawGarlicSaleOrderListRootRM.SumAvgPrice.GetValueOrDefault();
                responseRootDto.SumTunnage = rawGarlicSaleOrderListRootRM.SumTunnage.GetValueOrDefault();
                responseRootDto.SumOrderCount = rawGarlicSaleOrderListRootRM.SumOrderCount.GetValueOrDefault();
            }
            // ListPage is attached on the success path even when Data was null.
            responseRootDto.ListPage = responsePageDto;
            return responseRootDto;
        }

        /// <summary>
        /// Page-only variant of GetSaleOrder. It returns Code and Mistake on the page DTO, with no
        /// totals.
        /// </summary>
        public ListPageDto<RawGarlicSaleOrderDto> GetSaleOrderPage(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            ListPageDto<RawGarlicSaleOrderDto> responsePageDto = new ListPageDto<RawGarlicSaleOrderDto>();
            ResponseEntity<RemoteModel<ListPageRM<RawGarlicSaleOrderRM>>> response = rawGarlicRemote.GetSaleOrderPage(sTime, eTime, buyerName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            // A null response, 408, 417 or a missing body gives Code 1500.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                responsePageDto.Code = 1500;
                responsePageDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return responsePageDto;
            }
            RemoteModel<ListPageRM<RawGarlicSaleOrderRM>> remoteModel = response.Body;
            responsePageDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                responsePageDto.Mistake = remoteModel.Mistake;
                return responsePageDto;
            }
            ListPageRM<RawGarlicSaleOrderRM> listPageResponse = remoteModel.Data;
            // A null page in Data leaves the page DTO as constructed, with Code 1000.
            if (listPageResponse != null)
            {
                List<RawGarlicSaleOrderRM> rawGarlicSaleOrderList = listPageResponse.Data;
                List<RawGarlicSaleOrderDto> rawGarlicSaleOrderDtoList = new List<RawGarlicSaleOrderDto>();
                if (rawGarlicSaleOrderList != null && rawGarlicSaleOrderList.Count > 0)
                {
                    foreach (RawGarlicSaleOrderRM rawGarlicSaleOrderRM in rawGarlicSaleOrderList)
                    {
                        RawGarlicSaleOrderDto rawGarlicSaleOrderDto = new RawGarlicSaleOrderDto();
                        rawGarlicSaleOrderDto.Id = rawGarlicSaleOrderRM.Id.GetValueOrDefault();
                        rawGarlicSaleOrderDto.ShipperId = rawGarlicSaleOrderRM.ShipperId.GetValueOrDefault();
                        rawGarlicSaleOrderDto.ShipperName = rawGarlicSaleOrderRM.ShipperName;
                        rawGarlicSaleOrderDto.FarmTypeId = rawGarlicSaleOrderRM.FarmTypeId.GetValueOrDefault();
                        rawGarlicSaleOrderDto.FarmTypeName = rawGarlicSaleOrderRM.FarmTypeName;
                        rawGarlicSaleOrderDto.BuyerPhone = rawGarlicSaleOrderRM.BuyerPhone;
                        rawGarlicSaleOrderDto.BuyerName = rawGarlicSaleOrderRM.BuyerName;
                        rawGarlicSaleOrderDto.TotalPrice = rawGarlicSaleOrderRM.TotalPrice.GetValueOrDefault();
                        rawGarlicSaleOrderDto.TotalVolume = rawGarlicSaleOrderRM.TotalVolume.GetValueOrDefault();
                        rawGarlicSaleOrderDto.OrderTime = rawGarlicSaleOrderRM.OrderTime;
                        // Both number properties receive the server's serial number.
                        rawGarlicSaleOrderDto.OrderNumber = rawGarlicSaleOrderDto.SerialNumber = rawGarlicSaleOrderRM.SerialNumber;
                        rawGarlicSaleOrderDto.AddTime = rawGarlicSaleOrderRM.AddTime;
                        List<RawGarlicSaleOrderItemRM> rawGarlicSaleOrderItemList = rawGarlicSaleOrderRM.RawGarlicSaleOrderItemList;

                        foreach (RawGarlicSaleOrderItemRM rawGarlicSaleOrderItemRM in rawGarlicSaleOrderItemList)
                        {
                            RawGarlicSaleOrderItemDto rawGarlicSaleOrderItemDto = new RawGarlicSaleOrderItemDto();
                            rawGarlicSaleOrderItemDto.Id = rawGarlicSaleOrderItemRM.Id.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.SpecificationId = rawGarlicSaleOrderItemRM.SpecificationId.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.SpecificationName = rawGarlicSaleOrderItemRM.SpecificationName;
                            rawGarlicSaleOrderItemDto.UnitPrice = rawGarlicSaleOrderItemRM.UnitPrice.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.RoughVolume = rawGarlicSaleOrderItemRM.RoughVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.TareVolume = rawGarlicSaleOrderItemRM.TareVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.NetVolume = rawGarlicSaleOrderItemRM.NetVolume.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.Price = rawGarlicSaleOrderItemRM.Price.GetValueOrDefault();
                            rawGarlicSaleOrderItemDto.TonNumber = rawGarlicSaleOrderItemRM.TonNumber.GetValueOrDefault();
                            rawGarlicSaleOrderDto.RawGarlicSaleOrderItemList.Add(rawGarlicSaleOrderItemDto);

                        }
                        rawGarlicSaleOrderDtoList.Add(rawGarlicSaleOrderDto);
                    }
                }
                // Paging fields are copied from the reply unchanged.
                responsePageDto.Data = rawGarlicSaleOrderDtoList;
                responsePageDto.HasNext = listPageResponse.HasNext;
                responsePageDto.HasPrevious = listPageResponse.HasPrevious;
                responsePageDto.TotalCount = listPageResponse.TotalCount;
                responsePageDto.TotalPage = listPageResponse.TotalPage;
                responsePageDto.PrePage = listPageResponse.PrePage;
                responsePageDto.NowPage = listPageResponse.NowPage;
                responsePageDto.PageSize = listPageResponse.PageSize;
            }
            return responsePageDto;
        }

        /// <summary>
        /// 得到毛蒜销售订单详情
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public RawGarlicSaleOrderDto GetSaleOrderDetail(long orderId)
        {
            // Loads one sale order with its items. Transport failures, including a missing body,
            // give Code 1500.
            RawGarlicSaleOrderDto rawGarlicSaleOrderDto = new RawGarlicSaleOrderDto();
            ResponseEntity<RemoteModel<RawGarlicSaleOrderRM>> response = rawGarlicRemote.GetSaleOrderDetail(orderId);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                rawGarlicSaleOrderDto.Code = 1500;
                rawGarlicSaleOrderDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rawGarlicSaleOrderDto;
            }
            RemoteModel<RawGarlicSaleOrderRM> remoteModel = response.Body;
            // A non-1000 code returns with only Code and the server's message set.
            rawGarlicSaleOrderDto.Code = remoteModel.Code;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                rawGarlicSaleOrderDto.Mistake = remoteModel.Mistake;
                return rawGarlicSaleOrderDto;
            }
            // On success, missing nullable ids become 0. Buyer, serial number and time fields are
            // copied as they are.
            RawGarlicSaleOrderRM rawGarlicSaleOrderRM = remoteModel.Data;
            rawGarlicSaleOrderDto.Id = rawGarlicSaleOrderRM.Id.GetValueOrDefault();
            rawGarlicSaleOrderDto.ShipperId = rawGarlicSaleOrderRM.ShipperId.GetValueOrDefault();
            rawGarlicSaleOrderDto.ShipperName = rawGarlicSaleOrderRM.ShipperName;
            rawGarlicSaleOrderDto.FarmTypeId = rawGarlicSaleOrderRM.FarmTypeId.GetValueOrDefault();
            rawGarlicSaleOrderDto.FarmTypeName = rawGarlicSaleOrderRM.FarmTypeName;
            rawGarlicSaleOrderDto.BuyerPhone = rawGarlicSaleOrderRM.BuyerPhone;
            rawGarlicSaleOrderDto.BuyerName = rawGarlicSaleOrderRM.BuyerName;
            rawGarlicSaleOrderDto.SerialNumber = rawGarlicSaleOrderRM.SerialNumber;
            rawGarlicSaleOrderDto.AddTime = rawGarlicSaleOrderRM.AddTime;
            rawGarlicSaleOrderDto.OrderTime = rawGarlicSaleOrderRM.OrderTime;
            List<RawGarlicSaleOrderItemRM> rawGarlicSaleOrderItemList = rawGarlicSaleOrderRM.RawGarlicSaleOrderItemList;
            // Items come from a list the server must supply. The detail mapping copies PoundBottom
            // but not TonNumber.
            foreach (RawGarlicSaleOrderItemRM rawGarlicSaleOrderItemRM in rawGarlicSaleOrderItemList)
            {
                RawGarlicSaleOrderItemDto rawGarlicSaleOrderItemDto = new RawGarlicSaleOrderItemDto();
                rawGarlicSaleOrderItemDto.Id = rawGarlicSaleOrderItemRM.Id.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.SpecificationId = rawGarlicSaleOrderItemRM.SpecificationId.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.SpecificationName = rawGarlicSaleOrderItemRM.SpecificationName;
                rawGarlicSaleOrderItemDto.UnitPrice = rawGarlicSaleOrderItemRM.UnitPrice.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.RoughVolume = rawGarlicSaleOrderItemRM.RoughVolume.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.TareVolume = rawGarlicSaleOrderItemRM.TareVolume.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.NetVolume = rawGarlicSaleOrderItemRM.NetVolume.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.Price = rawGarlicSaleOrderItemRM.Price.GetValueOrDefault();
                rawGarlicSaleOrderItemDto.PoundBottom = rawGarlicSaleOrderItemRM.PoundBottom.GetValueOrDefault();
                rawGarlicSaleOrderDto.RawGarlicSaleOrderItemList.Add(rawGarlicSaleOrderItemDto);

            }
            return rawGarlicSaleOrderDto;
        }

        /// <summary>
        /// 修改毛蒜销售订单信息
        /// </summary>
        /// <param name="modifyRawGarlicSaleOrderDto"></param>
        /// <returns></returns>
        public BaseDto ModifySaleOrder(ModifyRawGarlicSaleOrderDto modifyRawGarlicSaleOrderDto)
        {
            // Sends an edited sale order with the order and every item identified by Id.
            // SerialNumber is not part of the modify model.
            BaseDto baseDto = new BaseDto();
            ModifyRawGarlicSaleOrderRM modifyRawGarlicSaleOrderRM = new ModifyRawGarlicSaleOrderRM();
            modifyRawGarlicSaleOrderRM.Id = modifyRawGarlicSaleOrderDto.Id;
            modifyRawGarlicSaleOrderRM.ShipperId = modifyRawGarlicSaleOrderDto.ShipperId;
            modifyRawGarlicSaleOrderRM.ShipperName = modifyRawGarlicSaleOrderDto.ShipperName;
            modifyRawGarlicSaleOrderRM.FarmTypeId = modifyRawGarlicSaleOrderDto.FarmTypeId;
            modifyRawGarlicSaleOrderRM.FarmTypeName = modifyRawGarlicSaleOrderDto.FarmTypeName;
            modifyRawGarlicSaleOrderRM.BuyerPhone = modifyRawGarlicSaleOrderDto.BuyerPhone;
            modifyRawGarlicSaleOrderRM.BuyerName = modifyRawGarlicSaleOrderDto.BuyerName;
            modifyRawGarlicSaleOrderRM.OrderTime = modifyRawGarlicSaleOrderDto.OrderTime;
            foreach (ModifyRawGarlicSaleOrderItemDto modifyRawGarlicSaleOrderItemDto in modifyRawGarlicSaleOrderDto.RawGarlicSaleOrderItemList)
            {
                ModifyRawGarlicSaleOrderItemRM modifyRawGarlicSaleOrderItemRM = new ModifyRawGarlicSaleOrderItemRM();
                modifyRawGarlicSaleOrderItemRM.Id = modifyRawGarlicSaleOrderItemDto.Id;
                modifyRawGarlicSaleOrderItemRM.SpecificationId = modifyRawGarlicSaleOrderItemDto.SpecificationId;
                modifyRawGarlicSaleOrderItemRM.SpecificationName = modifyRawGarlicSaleOrderItemDto.SpecificationName;
                modifyRawGarlicSaleOrderItemRM.RoughVolume = modifyRawGarlicSaleOrderItemDto.RoughVolume;
                modifyRawGarlicSaleOrderItemRM.UnitPrice = modifyRawGarlicSaleOrderItemDto.UnitPrice;
                modifyRawGarlicSaleOrderItemRM.TareVolume = modifyRawGarlicSaleOrderItemDto.TareVolume;
                modifyRawGarlicSaleOrderItemRM.NetVolume = modifyRawGarlicSaleOrderItemDto.NetVolume;
                // The line price is computed here as net volume times unit price. For example, net
                // volume 800 at unit price 2.5 gives 2000.
                modifyRawGarlicSaleOrderItemRM.Price = modifyRawGarlicSaleOrderItemDto.NetVolume * modifyRawGarlicSaleOrderItemDto.UnitPrice;
                modifyRawGarlicSaleOrderItemRM.PoundBottom = modifyRawGarlicSaleOrderItemDto.PoundBottom;
                modifyRawGarlicSaleOrderRM.RawGarlicSaleOrderItemList.Add(modifyRawGarlicSaleOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.ModifySaleOrder(modifyRawGarlicSaleOrderRM);
            // This modify path also treats a missing body as a transport failure and gives Code
            // 1500, unlike ModifyPurchaseOrder.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = response.Body;
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            // On success both Code and the server's Mistake are passed through.
            baseDto.Code = remoteModel.Code;
            baseDto.Mistake = remoteModel.Mistake;
            return baseDto;
        }

        #region 移除毛蒜销售订单
        /// <summary>
        /// 移除毛蒜销售订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public BaseDto RemoveSaleOrder(long orderId)
        {
            // Deletes a sale order by id and reports the server's code, with the server's message
            // on anything other than 1000.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.RemoveSaleOrder(orderId);
            // A null response, 408 or 417 maps to Code 1500.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = response.Body;
            // A non-1000 code returns with the server's code and message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion

        #region  移除毛蒜销售订单子订单项
        /// <summary>
        /// 移除毛蒜销售订单子订单项
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        public BaseDto RemoveSaleOrderItem(long orderItemId)
        {
            // Deletes one sale order item by item id. The outcome handling matches
            // RemoveSaleOrder.
            BaseDto baseDto = new BaseDto();
            ResponseEntity<RemoteModel<object>> response = rawGarlicRemote.RemoveSaleOrderItem(orderItemId);
            // A null response, 408 or 417 maps to Code 1500.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }
            RemoteModel<object> remoteModel = response.Body;
            // A non-1000 code returns with the server's code and message.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                baseDto.Code = remoteModel.Code;
                baseDto.Mistake = remoteModel.Mistake;
                return baseDto;
            }
            baseDto.Code = remoteModel.Code;
            return baseDto;
        }
        #endregion

        /// <summary>
        /// 得到毛蒜库存详情
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="farmTypeIds"></param>
        /// <param name="specificationIds"></param>
        /// <param name="shipperIds"></param>
        /// <param name="shipperNames"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public RawGarlicRemainRootDto GetRemain(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            // Stock overview: one page of shipper products, each with purchase, sale and remaining
            // figures. It also returns summed remaining volume, tunnage and average price from the
            // reply's root.
            RawGarlicRemainRootDto responseRootDto = new RawGarlicRemainRootDto();
            ListPageDto<ShipperProductDto> responsePageDto = new ListPageDto<ShipperProductDto>();
            // The product list is created before the call, so the page receives a list whenever
            // the reply's root is present. The list is empty when no rows come back.
            List<ShipperProductDto> shipperProductDtoList = new List<ShipperProductDto>();
            ResponseEntity<RemoteModel<RawGarlicRemainRootRM>> response = rawGarlicRemote.GetRemain(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                responseRootDto.Code = 1500;
                responseRootDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return responseRootDto;
            }

            // Unlike the order queries, the server's Code and Mistake are copied without a success
            // test. The data is mapped whenever it is present, whatever the code.
            RemoteModel<RawGarlicRemainRootRM> remoteModel = response.Body;
            RawGarlicRemainRootRM rawGarlicRemainRootRM = remoteModel.Data;
            responseRootDto.Code = remoteModel.Code;
            responseRootDto.Mistake = remoteModel.Mistake;
            if (rawGarlicRemainRootRM != null)
            {
                ListPageRM<ShipperProductRM> listPageResponse = rawGarlicRemainRootRM.ListPage;
                // A null or empty product list leaves the page with an empty list, while the
                // paging fields are still copied.
                List<ShipperProductRM> shipperProductList = listPageResponse.Data;
                if (shipperProductList != null && shipperProductList.Count > 0)
                {
                    foreach (ShipperProductRM shipperProduct in shipperProductList)
                    {
                        ShipperProductDto shipperProductDto = new ShipperProductDto();
                        shipperProductDto.Id = shipperProduct.Id.GetValueOrDefault();
                        shipperProductDto.ShipperId = shipperProduct.ShipperId.GetValueOrDefault();
                        shipperProductDto.ShipperName = shipperProduct.ShipperName;
                        shipperProductDto.SpecificationId = shipperProduct.SpecificationId.GetValueOrDefault();
                        shipperProductDto.SpecificationName = shipperProduct.SpecificationName;
                        shipperProductDto.FarmTypeId = shipperProduct.FarmTypeId.GetValueOrDefault();
                        shipperProductDto.FarmTypeName = shipperProduct.FarmTypeName;
                        shipperProductDto.AddTime = shipperProduct.AddTime;
                        shipperProductDto.LastUpdateTime = shipperProduct.LastUpdateTime;
                        // Purchase, sale and remaining figures are copied in groups of four:
                        // volume, tunnage, average price and total price. Any value the server
                        // leaves null becomes 0.
                        shipperProductDto.PurchaseVolume = shipperProduct.PurchaseVolume.GetValueOrDefault();
                        shipperProductDto.PurchaseTunnage = shipperProduct.PurchaseTunnage.GetValueOrDefault();
                        shipperProductDto.PurchaseAvgPrice = shipperProduct.PurchaseAvgPrice.GetValueOrDefault();
                        shipperProductDto.PurchaseTotalPrice = shipperProduct.PurchaseTotalPrice.GetValueOrDefault();
                        shipperProductDto.SaleTunnage = shipperProduct.SaleTunnage.GetValueOrDefault();
                        shipperProductDto.SaleVolume = shipperProduct.SaleVolume.GetValueOrDefault();
                        shipperProductDto.SaleAvgPrice = shipperProduct.SaleAvgPrice.GetValueOrDefault();
                        shipperProductDto.SaleTotalPrice = shipperProduct.SaleTotalPrice.GetValueOrDefault();
                        shipperProductDto.RemainTunnage = shipperProduct.RemainTunnage.GetValueOrDefault();
                        shipperProductDto.RemainVolume = shipperProduct.RemainVolume.GetValueOrDefault();
                        shipperProductDto.RemainAvgPrice = shipperProduct.RemainAvgPrice.GetValueOrDefault();
                        shipperProductDto.RemainTotalPrice = shipperProduct.RemainTotalPrice.GetValueOrDefault();
                        shipperProductDtoList.Add(shipperProductDto);
                    }
                }
                responsePageDto.Data = shipperProductDtoList;
                responsePageDto.HasNext = listPageResponse.HasNext;
                responsePageDto.HasPrevious = listPageResponse.HasPrevious;
                responsePageDto.TotalCount = listPageResponse.TotalCount;
                responsePageDto.TotalPage = listPageResponse.TotalPage;
                responsePageDto.PrePage = listPageResponse.PrePage;
                responsePageDto.NowPage = listPageResponse.NowPage;
                responsePageDto.PageSize = listPageResponse.PageSize;
                // Each remaining-stock sum becomes 0 when absent.
                responseRootDto.SumRemainVolume = rawGarlicRemainRootRM.SumRemainVolume.GetValueOrDefault();
                responseRootDto.SumRemainTunnage = rawGarlicRemainRootRM.SumRemainTunnage.GetValueOrDefault();
                responseRootDto.SumRemainAvgPrice = rawGarlicRemainRootRM.SumRemainAvgPrice.GetValueOrDefault();
            }
            // ListPage is attached whether or not the root was present.
            responseRootDto.ListPage = responsePageDto;
            return responseRootDto;
        }

        /// <summary>
        /// 得到库存表格数据(库存)
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="farmTypeIds"></param>
        /// <param name="specificationIds"></param>
        /// <param name="shipperIds"></param>
        /// <param name="shipperNames"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public RemoteCollection<ShipperProductDto> GetRemainPage(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize)
        {
            // Flat stock list for a table. It uses the same filters as GetRemain and returns a
            // RemoteCollection without paging metadata or sums.
            RemoteCollection<ShipperProductDto> remoteCollection = new RemoteCollection<ShipperProductDto>();
            ResponseEntity<RemoteModel<List<ShipperProductRM>>> response = rawGarlicRemote.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            // A null response, 408, 417 or a missing body gives Code 1500.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<ShipperProductRM>> remoteModel = response.Body;
            // Only the Code is copied here, not the message. Items are mapped from any non-empty
            // Data, whatever the code.
            remoteCollection.Code = remoteModel.Code;
            List<ShipperProductRM> shipperProductRMList = remoteModel.Data;
            if (shipperProductRMList != null && shipperProductRMList.Count > 0)
            {
                foreach (ShipperProductRM shipperProductRM in shipperProductRMList)
                {
                    ShipperProductDto shipperProductDto = new ShipperProductDto();
                    shipperProductDto.Id = shipperProductRM.Id.GetValueOrDefault();
                    shipperProductDto.ShipperId = shipperProductRM.ShipperId.GetValueOrDefault();
                    shipperProductDto.ShipperName = shipperProductRM.ShipperName;
                    shipperProductDto.SpecificationId = shipperProductRM.SpecificationId.GetValueOrDefault();
                    shipperProductDto.SpecificationName = shipperProductRM.SpecificationName;
                    shipperProductDto.FarmTypeId = shipperProductRM.FarmTypeId.GetValueOrDefault();
                    shipperProductDto.FarmTypeName = shipperProductRM.FarmTypeName;
                    shipperProductDto.AddTime = shipperProductRM.AddTime;
                    shipperProductDto.LastUpdateTime = shipperProductRM.LastUpdateTime;
                    shipperProductDto.PurchaseVolume = shipperProductRM.PurchaseVolume.GetValueOrDefault();
                    shipperProductDto.PurchaseTunnage = shipperProductRM.PurchaseTunnage.GetValueOrDefault();
                    shipperProductDto.PurchaseAvgPrice = shipperProductRM.PurchaseAvgPrice.GetValueOrDefault();
                    shipperProductDto.PurchaseTotalPrice = shipperProductRM.PurchaseTotalPrice.GetValueOrDefault();
                    shipperProductDto.SaleTunnage = shipperProductRM.SaleTunnage.GetValueOrDefault();
                    shipperProductDto.SaleVolume = shipperProductRM.SaleVolume.GetValueOrDefault();
                    shipperProductDto.SaleAvgPrice = shipperProductRM.SaleAvgPrice.GetValueOrDefault();
                    shipperProductDto.SaleTotalPrice = shipperProductRM.SaleTotalPrice.GetValueOrDefault();
                    shipperProductDto.RemainTunnage = shipperProductRM.RemainTunnage.GetValueOrDefault();
                    shipperProductDto.RemainVolume = shipperProductRM.RemainVolume.GetValueOrDefault();
                    shipperProductDto.RemainAvgPrice = shipperProductRM.RemainAvgPrice.GetValueOrDefault();
                    shipperProductDto.RemainTotalPrice = shipperProductRM.RemainTotalPrice.GetValueOrDefault();
                    remoteCollection.Add(shipperProductDto);
                }
            }
            return remoteCollection;
        }

        /// <summary>
        /// 得到毛蒜库存详情
        /// </summary>
        /// <param name="shipperId">供应商编号</param>
        /// <param name="farmTypeId">毛蒜类型编号</param>
        /// <returns></returns>
        public ShipperProductDetailDto GetRemainDetail(long shipperId, long farmTypeId)
        {
            // Stock detail for one shipper and farm type pair: header ids and names plus the
            // per-product rows.
            ShipperProductDetailDto shipperProductDetailDto = new ShipperProductDetailDto();
            ResponseEntity<RemoteModel<ShipperProductDetailRM>> response = rawGarlicRemote.GetRemainDetail(shipperId, farmTypeId);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                shipperProductDetailDto.Code = 1500;
                shipperProductDetailDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return shipperProductDetailDto;
            }
            RemoteModel<ShipperProductDetailRM> remoteModel = response.Body;
            // Code and Mistake are copied as they come, and the body's Data is mapped whenever it
            // is present.
            shipperProductDetailDto.Code = remoteModel.Code;
            shipperProductDetailDto.Mistake = remoteModel.Mistake;
            ShipperProductDetailRM shipperProductDetailRM = remoteModel.Data;
            if (shipperProductDetailRM != null)
            {
                shipperProductDetailDto.ShipperId = shipperProductDetailRM.ShipperId.GetValueOrDefault();
                shipperProductDetailDto.ShipperName = shipperProductDetailRM.ShipperName;
                shipperProductDetailDto.FarmTypeId = shipperProductDetailRM.FarmTypeId.GetValueOrDefault();
                shipperProductDetailDto.FarmTypeName = shipperProductDetailRM.FarmTypeName;
                List<ShipperProductRM> shipperProductList = shipperProductDetailRM.ShipperProductList;
                List<ShipperProductDto> shipperProductDtoList = new List<ShipperProductDto>();
                if (shipperProductList != null && shipperProductList.Count > 0)
                {
                    foreach (ShipperProductRM shipperProduct in shipperProductList)
                    {
                        ShipperProductDto shipperProductDto = new ShipperProductDto();
                        shipperProductDto.Id = shipperProduct.Id.GetValueOrDefault();
                        shipperProductDto.ShipperId = shipperProduct.ShipperId.GetValueOrDefault();
                        shipperProductDto.ShipperName = shipperProduct.ShipperName;
                        shipperProductDto.SpecificationId = shipperProduct.SpecificationId.GetValueOrDefault();
                        shipperProductDto.SpecificationName = shipperProduct.SpecificationName;
                        shipperProductDto.FarmTypeId = shipperProduct.FarmTypeId.GetValueOrDefault();
                        shipperProductDto.FarmTypeName = shipperProduct.FarmTypeName;
                        shipperProductDto.AddTime = shipperProduct.AddTime;
                        shipperProductDto.LastUpdateTime = shipperProduct.LastUpdateTime;
                        shipperProductDto.PurchaseVolume = shipperProduct.PurchaseVolume.GetValueOrDefault();
                        shipperProductDto.PurchaseTunnage = shipperProduct.PurchaseTunnage.GetValueOrDefault();
                        shipperProductDto.PurchaseAvgPrice = shipperProduct.PurchaseAvgPrice.GetValueOrDefault();
                        shipperProductDto.PurchaseTotalPrice = shipperProduct.PurchaseTotalPrice.GetValueOrDefault();
                        shipperProductDto.SaleTunnage = shipperProduct.SaleTunnage.GetValueOrDefault();
                        shipperProductDto.SaleVolume = shipperProduct.SaleVolume.GetValueOrDefault();
                        shipperProductDto.SaleAvgPrice = shipperProduct.SaleAvgPrice.GetValueOrDefault();
                        shipperProductDto.SaleTotalPrice = shipperProduct.SaleTotalPrice.GetValueOrDefault();
                        shipperProductDto.RemainTunnage = shipperProduct.RemainTunnage.GetValueOrDefault();
                        shipperProductDto.RemainVolume = shipperProduct.RemainVolume.GetValueOrDefault();
                        shipperProductDto.RemainAvgPrice = shipperProduct.RemainAvgPrice.GetValueOrDefault();
                        shipperProductDto.RemainTotalPrice = shipperProduct.RemainTotalPrice.GetValueOrDefault();
                        shipperProductDtoList.Add(shipperProductDto);
                    }
                }
                // The list is assigned even when empty, so ShipperProductList is non-null whenever
                // Data came back.
                shipperProductDetailDto.ShipperProductList = shipperProductDtoList;
            }
            return shipperProductDetailDto;
        }



        /// <summary>
        /// 得到毛蒜货龄库存统计
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="farmTypeId"></param>
        /// <returns></returns>
        public RemoteCollection<ShipperProductTimeDto> GetRemainTime(long shipperId, long farmTypeId)
        {
            // Stock-age breakdown for the same shipper and farm type pair as GetRemainDetail,
            // returned as a collection of remaining-stock rows.
            RemoteCollection<ShipperProductTimeDto> remoteCollection = new RemoteCollection<ShipperProductTimeDto>();
            ResponseEntity<RemoteModel<List<ShipperProductTimeRM>>> response = rawGarlicRemote.GetRemainTime(shipperId, farmTypeId);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed || response.Body == null)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<ShipperProductTimeRM>> remoteModel = response.Body;
            // Code and Mistake are copied without a success test. Rows are mapped from any
            // non-empty Data.
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            List<ShipperProductTimeRM> shipperProductTimeRMList = remoteModel.Data;
            if (shipperProductTimeRMList != null && shipperProductTimeRMList.Count > 0)
            {
                foreach (ShipperProductTimeRM shipperProductTimeRM in shipperProductTimeRMList)
                {
                    ShipperProductTimeDto shipperProductTimeDto = new ShipperProductTimeDto();
                    shipperProductTimeDto.Id = shipperProductTimeRM.Id.GetValueOrDefault();
                    shipperProductTimeDto.ShipperId = shipperProductTimeRM.ShipperId.GetValueOrDefault();
                    shipperProductTimeDto.ShipperName = shipperProductTimeRM.ShipperName;
                    shipperProductTimeDto.SpecificationId = shipperProductTimeRM.SpecificationId.GetValueOrDefault();
                    shipperProductTimeDto.SpecificationName = shipperProductTimeRM.SpecificationName;
                    // Each row carries only remaining tunnage, volume, average price and total
                    // price, and each is 0 when null.
                    shipperProductTimeDto.RemainTunnage = shipperProductTimeRM.RemainTunnage.GetValueOrDefault();
                    shipperProductTimeDto.RemainVolume = shipperProductTimeRM.RemainVolume.GetValueOrDefault();
                    shipperProductTimeDto.RemainAvgPrice = shipperProductTimeRM.RemainAvgPrice.GetValueOrDefault();
                    shipperProductTimeDto.RemainTotalPrice = shipperProductTimeRM.RemainTotalPrice.GetValueOrDefault();
                    remoteCollection.Add(shipperProductTimeDto);
                }
            }
            return remoteCollection;
        }
    }
}
