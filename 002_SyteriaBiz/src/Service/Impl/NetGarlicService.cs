/*
 * Wraps a remote order service for purchase orders, sale orders, remaining stock, shippers and
 * buyers, and also issues per-user daily order serial numbers. Each remote method copies a local
 * DTO into a remote model, calls INetGarlicRemote, and then turns the ResponseEntity into a DTO. A
 * null reply, HTTP 408, HTTP 417 or, in the query methods, a missing body becomes local code 1500;
 * otherwise the body's code is passed on, with 1000 meaning success. The serial-number pairs share
 * data dictionary keys suffixed with DataConstants.Username. Each Get method previews the next
 * number without storing it, and only the matching Add method advances the stored counter.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Cores;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(INetGarlicService))]
    public class NetGarlicService : INetGarlicService
    {
        /// <summary>
        /// Remote client through which every order, stock, shipper and buyer call in this class
        /// passes. Its ResponseEntity results carry both the HTTP status and the RemoteModel body,
        /// and both are inspected below.
        /// </summary>
        private INetGarlicRemote netGarlicRemote;
        /// <summary>
        /// Key-value store used only by the four serial-number methods. Prefixes and daily counters
        /// are read and written under key names ending in DataConstants.Username, so each user
        /// keeps separate purchase and sale sequences.
        /// </summary>
        private IDataDictionaryService dataDictionaryService;
        /// <summary>
        /// Both dependencies are stored as given, with no null checks. A null remote therefore
        /// shows up only when the first remote call dereferences it, not at construction.
        /// </summary>
        public NetGarlicService(INetGarlicRemote netGarlicRemote, IDataDictionaryService dataDictionaryService)
        {
            this.netGarlicRemote = netGarlicRemote;
            this.dataDictionaryService = dataDictionaryService;
        }

        /// <summary>
        /// Returns the next purchase order number without consuming it: the stored prefix, followed
        /// by today's last used counter plus one, padded to three digits. The incremented value is
        /// never written here, so repeated calls on the same day return the same number until
        /// AddLatestPurchaseSerialNumber advances the counter. The only writes are creating a
        /// missing prefix and resetting a missing or earlier-day counter to today with zero.
        /// </summary>
        public DataDto<string> GetLatestPurchaseSerialNumber()
        {
            //系统中不存在前缀 则 生成前缀 并 修改前缀
            var prefixStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_net_purchase_prefix" + DataConstants.Username);
            // A null, empty or whitespace value counts as absent, so a new prefix is generated and
            // stored. Once stored, the same prefix is reused by every later call for this user,
            // across days.
            if (string.IsNullOrWhiteSpace(prefixStr))
            {
                StringBuilder sbPrefix = new StringBuilder();
                // A new Random is made on each call, but it is used only when no prefix exists
                // yet.
                Random random = new Random();
                for (int i = 0; i < 3; ++i)
                {
                    // random.Next(0, Length) returns an index from 0 to Length minus 1, so each of
                    // the three picks is a valid position in DataConstants.RandomChars. The same
                    // character can be picked more than once.
                    sbPrefix.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                // Purchase prefixes start with S and sale prefixes with C, so the two sequences
                // never share a prefix. Each prefix is four characters long.
                prefixStr = "S" + sbPrefix.ToString();
                // Persisting the prefix before the counter is read means that even a later failure
                // in this method leaves the prefix fixed for future calls.
                dataDictionaryService.AddDataDictionary("data_value_order_net_purchase_prefix" + DataConstants.Username, prefixStr);
            }
            //得到 最新的购单后缀
            var latestSerialNumberStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_net_purchase_number" + DataConstants.Username);
            // Holds the last used number for today, as text, until it is incremented at the end.
            string numberStr;
            // No stored counter yet means this is the first number ever issued for this user.
            if (string.IsNullOrWhiteSpace(latestSerialNumberStr))
            {
                numberStr = "0";
                // The counter is stored as the local date in yyyy-MM-dd form, a hyphen, and the
                // last used number. Starting at 0 means the first number handed out today is 001.
                latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-" + numberStr;
                dataDictionaryService.AddDataDictionary("data_value_net_purchase_number" + DataConstants.Username, latestSerialNumberStr);
            }else
            {
                string nowTimeStr = DateTime.Now.ToString("yyyy-MM-dd");
                // Only a stored value that begins with today's date continues the sequence. A
                // value from any other day goes to the else branch and restarts at zero, which is
                // how the numbering resets daily. Ignoring case changes nothing here, because the
                // text is digits and hyphens.
                if (latestSerialNumberStr.StartsWith(nowTimeStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Removing the date and trimming hyphens leaves just the number. For example,
                    // today's date followed by -12 becomes -12 after Replace and 12 after Trim.
                    numberStr = latestSerialNumberStr.Replace(nowTimeStr, "").Trim(new char[] { '-' });
                    // A stored value that holds only today's date, with nothing after it, is read
                    // as 0, so the next number is 001.
                    if (string.IsNullOrWhiteSpace(numberStr))
                    {
                        numberStr = "0";
                    }
                }
                else
                {
                    // A counter from an earlier day is overwritten with today's date and zero
                    // before numbering continues. This way the preview reflects today's sequence
                    // even before anything is consumed.
                    latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-0";
                    dataDictionaryService.AddDataDictionary("data_value_net_purchase_number" + DataConstants.Username, latestSerialNumberStr);
                    numberStr = "0";
                }
            }
            var dto = new DataDto<string>();
            // 1000 is the success code that the remote methods below also test for. This method
            // never reports a soft failure: it either returns 1000 or lets a FormatException from
            // Convert.ToInt32 escape when the stored suffix is not a whole number.
            dto.Code = 1000;
            dto.Mistake = "";
            // Worked example: a stored suffix of 4 parses to 4, and adding one gives 5. A suffix
            // beyond the int range would make Convert.ToInt32 throw an OverflowException rather
            // than wrap around.
            numberStr = Convert.ToString(Convert.ToInt32(numberStr) + 1);
            // PadLeft(3, '0') widens the number to three digits but never truncates it: 5 becomes
            // 005, 42 becomes 042, and 1000 stays 1000. The result is the four-character prefix
            // followed by that number, so the first order of a day reads S plus three random
            // characters plus 001.
            dto.DataValue = prefixStr + numberStr.PadLeft(3, '0');
            return dto;
        }

        /// <summary>
        /// Advances and stores today's purchase counter, consuming the number that
        /// GetLatestPurchaseSerialNumber previewed. It reads the counter with the same date rules,
        /// adds one, and writes back today's date with the new number. Unlike the preview, it does
        /// not store a reset value first, because the single final write covers every branch.
        /// </summary>
        public void AddLatestPurchaseSerialNumber()
        {
            //系统中不存在前缀 则 生成前缀 并 修改前缀
            var prefixStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_net_purchase_prefix" + DataConstants.Username);
            // The prefix is created here as well, so calling this before any preview still leaves
            // a prefix in place. The local prefixStr is not used again after this block.
            if (string.IsNullOrWhiteSpace(prefixStr))
            {
                StringBuilder sbPrefix = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; ++i)
                {
                    sbPrefix.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                prefixStr = "S" + sbPrefix.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_net_purchase_prefix" + DataConstants.Username, prefixStr);
            }
            //得到 最新的购单后缀
            var latestSerialNumberStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_net_purchase_number" + DataConstants.Username);
            // Holds the last used number for today before it is incremented and written.
            string numberStr;
            if (string.IsNullOrWhiteSpace(latestSerialNumberStr))
            {
                // With no stored counter, the last used number is taken as 0, so the value written
                // below ends in -1.
                numberStr = "0";
            }
            else
            {
                var nowTimeStr = DateTime.Now.ToString("yyyy-MM-dd");
                // Same date test as the preview. A value that starts with today's date continues,
                // and anything else starts over from zero.
                if (latestSerialNumberStr.StartsWith(nowTimeStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Strips the date and surrounding hyphens, leaving only the digits of the last
                    // used number.
                    numberStr = latestSerialNumberStr.Replace(nowTimeStr, "").Trim(new char[] { '-' });
                    if (string.IsNullOrWhiteSpace(numberStr))
                    {
                        numberStr = "0";
                    }
                }
                else
                {
                    // A counter from an earlier day restarts at zero here and becomes 1 below. The
                    // stale date is replaced by the same write.
                    numberStr = "0";
                }
            }
            // Example: a stored value of today's date followed by -4 gives 4, then 5. The value
            // written is today's date followed by -5, which matches the 005 that the preview
            // returned just before.
            numberStr = Convert.ToString(Convert.ToInt32(numberStr) + 1);
            latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-" + numberStr;
            // Written under the same key that GetLatestPurchaseSerialNumber reads. The preview
            // moves on to the next number only after this write.
            dataDictionaryService.AddDataDictionary("data_value_net_purchase_number" + DataConstants.Username, latestSerialNumberStr);
        }

        /// <summary>
        /// Fetches the purchase single-volume values for the range sTime to eTime, passing both
        /// strings to the remote unchanged. A transport failure gives code 1500 and an empty
        /// collection. A code other than 1000 gives that code, its message and an empty collection.
        /// On success the values are appended in the order the remote returned them.
        /// </summary>
        public RemoteCollection<double> GetPurchaseSingleVolume(string sTime, string eTime)
        {
            var dto = new RemoteCollection<double>();
            ResponseEntity<RemoteModel<List<double>>> result = netGarlicRemote.GetPurchaseSingleVolume(sTime, eTime);
            // A null result, HTTP 408 Request Timeout, HTTP 417 Expectation Failed and a missing
            // body are all reported the same way, as a network failure with local code 1500. Any
            // other HTTP status falls through and is judged by the body's own code.
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // The body code is copied before the success test, so a rejected call returns the
            // remote's code rather than 1500.
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            // Reached only when the code is 1000, so the returned values are the remote's data for
            // that range.
            List<double> dataList = body.Data;
            dto.AddRange(dataList);
            return dto;
        }

        /// <summary>
        /// Same flow as GetPurchaseSingleVolume, but against the remote sale single-volume
        /// endpoint. On success Mistake stays at its default, because only failures copy it.
        /// </summary>
        public RemoteCollection<double> GetSaleSingleVolume(string sTime, string eTime)
        {
            var dto = new RemoteCollection<double>();
            // The sale variant of the single-volume request; sTime and eTime are forwarded
            // unchanged.
            ResponseEntity<RemoteModel<List<double>>> result = netGarlicRemote.GetSaleSingleVolume(sTime, eTime);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // The remote code is kept even on success, so callers read 1000 directly from the
            // result.
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            List<double> dataList = body.Data;
            dto.AddRange(dataList);
            return dto;
        }

        /// <summary>
        /// Follows the same flow as the two single-volume methods above, with one difference:
        /// Mistake is copied from the body before the success test, so a successful reply also
        /// carries the remote's message text.
        /// </summary>
        public RemoteCollection<double> GetRemainSingleVolume(string sTime, string eTime)
        {
            var dto = new RemoteCollection<double>();
            ResponseEntity<RemoteModel<List<double>>> result = netGarlicRemote.GetPurchaseSingleVolume(sTime, eTime);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            dto.Code = body.Code;
            // Copying the message here, before the code is checked, is what lets a code-1000 reply
            // return a non-empty Mistake.
            dto.Mistake = body.Mistake;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            List<double> dataList = body.Data;
            dto.AddRange(dataList);
            return dto;
        }

        /// <summary>
        /// Lists shippers, with an optional name filter and enabled flag. A null shipperName or
        /// enabled is forwarded as null. Code and Mistake are copied before the success test.
        /// Entries are converted only when the code is 1000 and the data list is non-null, so any
        /// other outcome returns an empty collection that carries the remote code.
        /// </summary>
        public RemoteCollection<ShipperDto> GetOrderShipperAll(string shipperName = null, bool? enabled = null)
        {
            var dto = new RemoteCollection<ShipperDto>();
            ResponseEntity<RemoteModel<List<ShipperRM>>> result = netGarlicRemote.GetOrderShipperAll(shipperName, enabled);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            dto.Code = body.Code;
            dto.Mistake = body.Mistake;
            // Only a code of 1000 leads to mapping. Any other code returns the empty collection
            // with the code and message already set above.
            if (body != null && body.Code == 1000)
            {
                List<ShipperRM> tList = body.Data;
                // This if has no braces and guards the whole foreach, so a null data list yields
                // an empty collection instead of an exception.
                if (tList != null)
                foreach (var entity in tList)
                {
                    ShipperDto s = new ShipperDto();
                    // GetValueOrDefault turns a missing Id into 0 and a missing Enabled into
                    // false. Callers therefore cannot tell an absent value from a real 0 or false.
                    s.Id = entity.Id.GetValueOrDefault();
                    s.Name = entity.Name;
                    s.PhoneNumber = entity.PhoneNumber;
                    s.Username = entity.Username;
                    s.Address = entity.Address;
                    s.AddTime = entity.AddTime;
                    s.Enabled = entity.Enabled.GetValueOrDefault();
                    dto.Add(s);
                }
            }
            return dto;
        }


        #region 采购
        /// <summary>
        /// 新增采购单
        /// </summary>
        /// <param name="createNetGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        public BaseDto CreatePurchaseOrder(CreateNetGarlicPurchaseOrderDto createNetGarlicPurchaseOrderDto)
        {
            // Copies the order header and each line from the DTO into a create model and sends it.
            // Lines are sent in list order, and each carries amount, unit price, single and
            // remnant volume, and specification, with no Id. The result is only a status: 1500 for
            // a transport failure, otherwise the remote's code and message.
            BaseDto dto = new BaseDto();

            CreateNetGarlicPurchaseOrderRM CreateNetGarlicPurchaseOrderRM = new CreateNetGarlicPurchaseOrderRM();
            CreateNetGarlicPurchaseOrderRM.ShipperId = createNetGarlicPurchaseOrderDto.ShipperId;
            CreateNetGarlicPurchaseOrderRM.ShipperName = createNetGarlicPurchaseOrderDto.ShipperName;
            CreateNetGarlicPurchaseOrderRM.FarmTypeId = createNetGarlicPurchaseOrderDto.FarmTypeId;
            CreateNetGarlicPurchaseOrderRM.FarmTypeName = createNetGarlicPurchaseOrderDto.FarmTypeName;
            CreateNetGarlicPurchaseOrderRM.FarmerPhone = createNetGarlicPurchaseOrderDto.FarmerPhone;
            CreateNetGarlicPurchaseOrderRM.FarmerName = createNetGarlicPurchaseOrderDto.FarmerName;
            CreateNetGarlicPurchaseOrderRM.OrderTime = createNetGarlicPurchaseOrderDto.OrderTime;
            // The serial number is taken from the caller as is. This method neither generates nor
            // advances it; the stored counter moves only when AddLatestPurchaseSerialNumber runs.
            CreateNetGarlicPurchaseOrderRM.SerialNumber = createNetGarlicPurchaseOrderDto.SerialNumber;
            // The item list is iterated directly, so it must not be null. An empty list sends an
            // order with no lines.
            foreach (var item in createNetGarlicPurchaseOrderDto.NetGarlicPurchaseOrderItemList)
            {
                CreateNetGarlicPurchaseOrderItemRM CreateNetGarlicPurchaseOrderItemRM = new CreateNetGarlicPurchaseOrderItemRM();
                CreateNetGarlicPurchaseOrderItemRM.Amount = item.Amount;
                CreateNetGarlicPurchaseOrderItemRM.UnitPrice = item.UnitPrice;
                CreateNetGarlicPurchaseOrderItemRM.SingleVolume = item.SingleVolume;
                CreateNetGarlicPurchaseOrderItemRM.RemnantVolume = item.RemnantVolume;
                CreateNetGarlicPurchaseOrderItemRM.SpecificationId = item.SpecificationId;
                CreateNetGarlicPurchaseOrderItemRM.SpecificationName = item.SpecificationName;
                CreateNetGarlicPurchaseOrderRM.NetGarlicPurchaseOrderItemList.Add(CreateNetGarlicPurchaseOrderItemRM);
            }
            // Price and Volume are not sent for each line. They appear only in replies from the
            // remote, as the detail and list methods show.
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.CreatePurchaseOrder(CreateNetGarlicPurchaseOrderRM);
            // Unlike the query methods, this check does not include a missing body; the body is
            // examined separately below.
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            // On success both the code and the message are copied, so Mistake holds whatever text
            // the remote sent along with code 1000.
            dto.Code = body.Code;
            dto.Mistake = body.Mistake;
            return dto;
        }

        /// <summary>
        /// 修改购单
        /// </summary>
        /// <param name="modifyNetGarlicPurchaseOrderDto"></param>
        /// <returns></returns>
        public BaseDto ModifyNetGarlicPurchaseOrder(ModifyNetGarlicPurchaseOrderDto modifyNetGarlicPurchaseOrderDto)
        {
            // Differs from CreatePurchaseOrder only in copying the order Id and each line's Id
            // into the modify model. The rest of the field mapping and the status handling are the
            // same.
            BaseDto dto = new BaseDto();

            ModifyNetGarlicPurchaseOrderRM modifyNetGarlicPurchaseOrderRM = new ModifyNetGarlicPurchaseOrderRM();

            // The order Id identifies which existing purchase order the remote updates.
            modifyNetGarlicPurchaseOrderRM.Id = modifyNetGarlicPurchaseOrderDto.Id;
            modifyNetGarlicPurchaseOrderRM.ShipperId = modifyNetGarlicPurchaseOrderDto.ShipperId;
            modifyNetGarlicPurchaseOrderRM.ShipperName = modifyNetGarlicPurchaseOrderDto.ShipperName;
            modifyNetGarlicPurchaseOrderRM.FarmTypeId = modifyNetGarlicPurchaseOrderDto.FarmTypeId;
            modifyNetGarlicPurchaseOrderRM.FarmTypeName = modifyNetGarlicPurchaseOrderDto.FarmTypeName;
            modifyNetGarlicPurchaseOrderRM.FarmerPhone = modifyNetGarlicPurchaseOrderDto.FarmerPhone;
            modifyNetGarlicPurchaseOrderRM.FarmerName = modifyNetGarlicPurchaseOrderDto.FarmerName;
            modifyNetGarlicPurchaseOrderRM.OrderTime = modifyNetGarlicPurchaseOrderDto.OrderTime;
            modifyNetGarlicPurchaseOrderRM.SerialNumber = modifyNetGarlicPurchaseOrderDto.SerialNumber;

            foreach (var item in modifyNetGarlicPurchaseOrderDto.NetGarlicPurchaseOrderItemList)
            {
                ModifyNetGarlicPurchaseOrderItemRM modifyNetGarlicPurchaseOrderItemRM = new ModifyNetGarlicPurchaseOrderItemRM();
                // Each line's Id is forwarded as given, and it can come from the line Ids that
                // GetPurchaseOrderDetail returns.
                modifyNetGarlicPurchaseOrderItemRM.Id = item.Id;
                modifyNetGarlicPurchaseOrderItemRM.Amount = item.Amount;
                modifyNetGarlicPurchaseOrderItemRM.UnitPrice = item.UnitPrice;
                modifyNetGarlicPurchaseOrderItemRM.SingleVolume = item.SingleVolume;
                modifyNetGarlicPurchaseOrderItemRM.RemnantVolume = item.RemnantVolume;
                modifyNetGarlicPurchaseOrderItemRM.SpecificationId = item.SpecificationId;
                modifyNetGarlicPurchaseOrderItemRM.SpecificationName = item.SpecificationName;
                modifyNetGarlicPurchaseOrderRM.NetGarlicPurchaseOrderItemList.Add(modifyNetGarlicPurchaseOrderItemRM);
            }
            // The reply carries no data, only a code and message, which are handled exactly as in
            // CreatePurchaseOrder.
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.ModifyPurchaseOrder(modifyNetGarlicPurchaseOrderRM);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            dto.Mistake = body.Mistake;
            return dto;
        }

        /// <summary>
        /// Loads one purchase order together with its lines. A transport failure gives 1500. A code
        /// other than 1000 gives that code and message, with every order field left at its default.
        /// On success the header is filled and every line is converted, with missing numbers
        /// becoming 0.
        /// </summary>
        public NetGarlicPurchaseOrderDto GetPurchaseOrderDetail(long orderId)
        {
            var dto = new NetGarlicPurchaseOrderDto();

            ResponseEntity<RemoteModel<NetGarlicPurchaseOrderRM>> result = netGarlicRemote.GetPurchaseOrderDetail(orderId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // The code is copied before the test, so both the failure and success paths carry the
            // remote code.
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }

            // On code 1000, Data and its line list are used without null checks, so a successful
            // reply must include both.
            var item = body.Data;
            dto.Id = item.Id.GetValueOrDefault();
            dto.ShipperId = item.ShipperId.GetValueOrDefault();
            dto.ShipperName = item.ShipperName;
            dto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
            dto.FarmTypeName = item.FarmTypeName;
            dto.FarmerPhone = item.FarmerPhone;
            dto.FarmerName = item.FarmerName;
            dto.OrderTime = item.OrderTime;
            // TotalVolume and TotalPrice are taken as the remote sent them. Nothing here sums the
            // lines to produce or check them.
            dto.TotalVolume = item.TotalVolume.GetValueOrDefault();
            dto.TotalPrice = item.TotalPrice.GetValueOrDefault();
            dto.SerialNumber = item.SerialNumber;
            dto.AddTime = item.AddTime;
            var itemList = item.NetGarlicPurchaseOrderItemList;
            // Each converted line keeps its Id, so those Ids can be sent back through
            // ModifyNetGarlicPurchaseOrder or RemovePurchaseOrderItem.
            foreach (var itemItem in itemList)
            {
                NetGarlicPurchaseOrderItemDto salesTotalItemDto = new NetGarlicPurchaseOrderItemDto();
                salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                // Price and Volume come only from the remote, because create and modify do not
                // send them. A missing value becomes 0.
                salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                salesTotalItemDto.AddTime = itemItem.AddTime;
                dto.NetGarlicPurchaseOrderItemList.Add(salesTotalItemDto);
            }
            return dto;
        }

        /// <summary>
        /// Runs a filtered, paged purchase-order search and returns one page of orders together
        /// with Sum totals. The filter strings and paging values go to the remote unchanged, and
        /// pageSize defaults to 30. After a successful reply, ListPage is always assigned, and the
        /// sums are set only when root data is present.
        /// </summary>
        public NetGarlicPurchaseOrderListRootDto GetPurchaseOrder(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string singleVolumes, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            var dto = new NetGarlicPurchaseOrderListRootDto();
            // Created up front so that dto.ListPage is non-null on every path past the error
            // returns, even when the reply has no root.
            var listPageDto = new ListPageDto<NetGarlicPurchaseOrderDto>();
            ResponseEntity<RemoteModel<NetGarlicPurchaseOrderListRootRM>> result = netGarlicRemote.GetPurchaseOrder(sTime, eTime, farmName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;

            dto.Code = body.Code;
            // On a non-1000 code only the message is added, and ListPage is left unassigned on
            // this early return.
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }
            var root = body.Data;
            // A successful reply without Data leaves the page empty and all sums at their
            // defaults.
            if (root != null)
            {
                var pageList = root.ListPage;
                // root.ListPage is read without a check, so a root that has no page object is not
                // tolerated.
                var dataList = pageList.Data;
                var listList = new List<NetGarlicPurchaseOrderDto>();
                // Null or empty data both produce an empty, non-null order list in the page.
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        NetGarlicPurchaseOrderDto salesOrderDto = new NetGarlicPurchaseOrderDto();
                        salesOrderDto.Id = item.Id.GetValueOrDefault();
                        salesOrderDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        salesOrderDto.ShipperName = item.ShipperName;
                        salesOrderDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        salesOrderDto.FarmTypeName = item.FarmTypeName;
                        salesOrderDto.FarmerPhone = item.FarmerPhone;
                        salesOrderDto.FarmerName = item.FarmerName;
                        salesOrderDto.OrderTime = item.OrderTime;
                        salesOrderDto.TotalPrice = item.TotalPrice.GetValueOrDefault();
                        salesOrderDto.TotalVolume = item.TotalVolume.GetValueOrDefault();
                        // OrderNumber and SerialNumber both receive the remote serial number,
                        // whereas the detail method sets only SerialNumber.
                        salesOrderDto.OrderNumber = salesOrderDto.SerialNumber = item.SerialNumber;
                        salesOrderDto.AddTime = item.AddTime;
                        var itemList = item.NetGarlicPurchaseOrderItemList;
                        // Each order's line list is iterated without a null check, so every order
                        // in the page must carry a list, even an empty one.
                        foreach (var itemItem in itemList)
                        {
                            NetGarlicPurchaseOrderItemDto salesTotalItemDto = new NetGarlicPurchaseOrderItemDto();
                            salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                            salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                            salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                            salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                            salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                            salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                            salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                            salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                            salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                            salesTotalItemDto.AddTime = itemItem.AddTime;
                            salesOrderDto.NetGarlicPurchaseOrderItemList.Add(salesTotalItemDto);
                        }
                        listList.Add(salesOrderDto);
                    }
                }
                listPageDto.Data = listList;
                // The paging flags and counts are copied exactly as the remote computed them.
                // Nothing here recalculates TotalPage from TotalCount and PageSize.
                listPageDto.HasNext = pageList.HasNext;
                listPageDto.HasPrevious = pageList.HasPrevious;
                listPageDto.TotalCount = pageList.TotalCount;
                listPageDto.TotalPage = pageList.TotalPage;
                listPageDto.PrePage = pageList.PrePage;
                listPageDto.NowPage = pageList.NowPage;
                listPageDto.PageSize = pageList.PageSize;

                // Missing sums become 0, so a zero total can mean either no matching orders or no
                // value sent.
                dto.SumPrice = root.SumPrice.GetValueOrDefault();
                dto.SumVolume = root.SumVolume.GetValueOrDefault();
                dto.SumAvgPrice = root.SumAvgPrice.GetValueOrDefault();
                dto.SumTunnage = root.SumTunnage.GetValueOrDefault();
                dto.SumOrderCount = root.SumOrderCount.GetValueOrDefault();
            }
            dto.ListPage = listPageDto;
            return dto;
        }

        /// <summary>
        /// Same search and filters as GetPurchaseOrder, but it calls the remote page endpoint,
        /// whose Data is the page itself rather than a root wrapper. It returns only the page of
        /// orders, with no Sum totals.
        /// </summary>
        public ListPageDto<NetGarlicPurchaseOrderDto> GetPurchaseOrderPage(string sTime, string eTime, string farmName, string farmTypeIds, string specificationIds, string singleVolumes, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            var dto = new ListPageDto<NetGarlicPurchaseOrderDto>();
            ResponseEntity<RemoteModel<ListPageRM<NetGarlicPurchaseOrderRM>>> result = netGarlicRemote.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // The code is copied first, so a non-1000 reply returns the remote code with an empty
            // page.
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }

            var pageList = body.Data;
            // A successful reply without a page returns dto with Data untouched and all paging
            // fields at their defaults.
            if (pageList != null)
            {
                var dataList = pageList.Data;
                var listList = new List<NetGarlicPurchaseOrderDto>();
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        NetGarlicPurchaseOrderDto salesOrderDto = new NetGarlicPurchaseOrderDto();
                        salesOrderDto.Id = item.Id.GetValueOrDefault();
                        salesOrderDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        salesOrderDto.ShipperName = item.ShipperName;
                        salesOrderDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        salesOrderDto.FarmTypeName = item.FarmTypeName;
                        salesOrderDto.FarmerPhone = item.FarmerPhone;
                        salesOrderDto.FarmerName = item.FarmerName;
                        salesOrderDto.OrderTime = item.OrderTime;
                        salesOrderDto.TotalPrice = item.TotalPrice.GetValueOrDefault();
                        salesOrderDto.TotalVolume = item.TotalVolume.GetValueOrDefault();
                        // As in GetPurchaseOrder, both number fields hold the same serial number.
                        salesOrderDto.OrderNumber = salesOrderDto.SerialNumber = item.SerialNumber;
                        salesOrderDto.AddTime = item.AddTime;
                        var itemList = item.NetGarlicPurchaseOrderItemList;
                        foreach (var itemItem in itemList)
                        {
                            NetGarlicPurchaseOrderItemDto salesTotalItemDto = new NetGarlicPurchaseOrderItemDto();
                            salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                            salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                            salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                            salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                            salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                            salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                            salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                            salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                            salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                            salesTotalItemDto.AddTime = itemItem.AddTime;
                            salesOrderDto.NetGarlicPurchaseOrderItemList.Add(salesTotalItemDto);
                        }
                        listList.Add(salesOrderDto);
                    }
                }
                dto.Data = listList;
                // The paging values come straight from the remote page, so they describe the
                // request exactly as the remote served it.
                dto.HasNext = pageList.HasNext;
                dto.HasPrevious = pageList.HasPrevious;
                dto.TotalCount = pageList.TotalCount;
                dto.TotalPage = pageList.TotalPage;
                dto.PrePage = pageList.PrePage;
                dto.NowPage = pageList.NowPage;
                dto.PageSize = pageList.PageSize;
            }
            return dto;
        }


        /// <summary>
        /// 删除采购单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public BaseDto RemovePurchaserOrder(long orderId)
        {
            // Deletes a purchase order by Id and reports only a status. On success only Code is
            // set, leaving Mistake at its default, while a failure carries the remote's message.
            BaseDto dto = new BaseDto();
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.RemovePurchaserOrder(orderId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // A code other than 1000 means the remote refused the deletion, and its code and
            // message are returned unchanged.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// 删除采购单明细
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        public BaseDto RemovePurchaseOrderItem(long orderItemId)
        {
            // Deletes a single purchase line by its line Id, such as one returned in
            // NetGarlicPurchaseOrderItemList. The status handling matches RemovePurchaserOrder.
            BaseDto dto = new BaseDto();
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.RemovePurchaseOrderItem(orderItemId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            // Only the code is copied on success; any message from the remote is dropped.
            dto.Code = body.Code;
            return dto;
        }
        #endregion


        /// <summary>
        /// Lists all buyers with no filters, mapping Id, name, phone and enabled flag. A missing Id
        /// becomes 0 and a missing Enabled becomes false. A non-success code, or a null or empty
        /// list, returns an empty collection that carries the remote code.
        /// </summary>
        public RemoteCollection<BuyerSimpleDto> GetBuyerAll()
        {
            var dto = new RemoteCollection<BuyerSimpleDto>();
            ResponseEntity<RemoteModel<List<BuyerSimpleRM>>> result = netGarlicRemote.GetBuyerAll();
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            // The code is set before the test, so both the early return and the success path
            // report the remote code.
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }
            List<BuyerSimpleRM> tList = body.Data;
            // Null and empty lists are treated the same and yield no entries.
            if (tList != null && tList.Count > 0)
            {
                foreach (var item in tList)
                {
                    BuyerSimpleDto s = new BuyerSimpleDto();
                    s.Id = item.Id.GetValueOrDefault();
                    s.Name = item.Name;
                    s.PhoneNumber = item.PhoneNumber;
                    s.Enabled = item.Enabled.GetValueOrDefault();
                    dto.Add(s);
                }
            }
            return dto;
        }


        #region 销售
        /// <summary>
        /// Sale counterpart of GetLatestPurchaseSerialNumber. It uses the sale prefix key, a C-led
        /// prefix and the sale counter key, so purchase and sale numbers advance independently. It
        /// previews today's next sale number without storing the increment.
        /// </summary>
        public DataDto<string> GetLatestSaleSerialNumber()
        {
            //系统中不存在前缀 则 生成前缀 并 修改前缀
            var prefixStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_net_sale_prefix" + DataConstants.Username);
            // A blank stored prefix is treated as missing, and a new one is generated and saved
            // for this user.
            if (string.IsNullOrWhiteSpace(prefixStr))
            {
                StringBuilder sbPrefix = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; ++i)
                {
                    // Each pick indexes DataConstants.RandomChars within its bounds, and repeated
                    // characters are allowed.
                    sbPrefix.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                // The prefix is C followed by the three random characters, so the first sale
                // number of a day reads as that prefix plus 001.
                prefixStr = "C" + sbPrefix.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_net_sale_prefix" + DataConstants.Username, prefixStr);
            }
            //得到 最新的销售单后缀
            var latestSerialNumberStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_net_sale_number" + DataConstants.Username);
            string numberStr;
            // A missing sale counter is initialised to today with zero and stored, exactly as the
            // purchase counter is.
            if (string.IsNullOrWhiteSpace(latestSerialNumberStr))
            {
                numberStr = "0";
                latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-" + numberStr;
                dataDictionaryService.AddDataDictionary("data_value_net_sale_number" + DataConstants.Username, latestSerialNumberStr);
            }
            else
            {
                var nowTimeStr = DateTime.Now.ToString("yyyy-MM-dd");
                // Same date test as the purchase counter: the counter continues only when the
                // stored text starts with today's yyyy-MM-dd date.
                if (latestSerialNumberStr.StartsWith(nowTimeStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The date is removed and the hyphens trimmed, leaving the digits of the last
                    // used sale number.
                    numberStr = latestSerialNumberStr.Replace(nowTimeStr, "").Trim(new char[] { '-' });
                    if (string.IsNullOrWhiteSpace(numberStr))
                    {
                        numberStr = "0";
                    }
                }
                else
                {
                    // A sale counter from an earlier day is reset to today with zero and stored
                    // before the preview is built.
                    latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-0";
                    dataDictionaryService.AddDataDictionary("data_value_net_sale_number" + DataConstants.Username, latestSerialNumberStr);
                    numberStr = "0";
                }
            }
            var dto = new DataDto<string>();
            dto.Code = 1000;
            dto.Mistake = "";
            // As with purchases, a stored suffix of 9 gives 10, which pads to 010. The stored
            // counter is not changed by this step.
            numberStr = Convert.ToString(Convert.ToInt32(numberStr) + 1);
            dto.DataValue = prefixStr + numberStr.PadLeft(3, '0');
            return dto;
        }

        /// <summary>
        /// Consumes the previewed sale number by writing today's date and the counter plus one
        /// under the sale counter key. It also creates the sale prefix if none exists, although the
        /// prefix is not otherwise used here.
        /// </summary>
        public void AddLatestSaleSerialNumber()
        {
            var prefixStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_order_net_sale_prefix" + DataConstants.Username);
            if (string.IsNullOrWhiteSpace(prefixStr))
            {
                StringBuilder sbPrefix = new StringBuilder();
                Random random = new Random();
                for (int i = 0; i < 3; ++i)
                {
                    sbPrefix.Append(DataConstants.RandomChars[random.Next(0, DataConstants.RandomChars.Length)]);
                }
                prefixStr = "C" + sbPrefix.ToString();
                dataDictionaryService.AddDataDictionary("data_value_order_net_sale_prefix" + DataConstants.Username, prefixStr);
            }
            //得到 最新的销售单后缀
            var latestSerialNumberStr = dataDictionaryService.GetDataDictionaryValueByName("data_value_net_sale_number" + DataConstants.Username);
            string numberStr;
            // No stored sale counter means the number written below will end in -1.
            if (string.IsNullOrWhiteSpace(latestSerialNumberStr))
            {
                numberStr = "0";
            }
            else
            {
                var nowTimeStr = DateTime.Now.ToString("yyyy-MM-dd");
                // A stored value that starts with today's date continues the sequence, and any
                // other date restarts it.
                if (latestSerialNumberStr.StartsWith(nowTimeStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    numberStr = latestSerialNumberStr.Replace(nowTimeStr, "").Trim(new char[] { '-' });
                    if (string.IsNullOrWhiteSpace(numberStr))
                    {
                        numberStr = "0";
                    }
                }
                else
                {
                    // A counter from an earlier day restarts at zero, and the write below replaces
                    // the stale date.
                    numberStr = "0";
                }
            }
            // Example: with no stored counter the number is 0, then 1, and the stored value
            // becomes today's date followed by -1. The next preview then returns the prefix plus
            // 002.
            numberStr = Convert.ToString(Convert.ToInt32(numberStr) + 1);
            latestSerialNumberStr = DateTime.Now.ToString("yyyy-MM-dd") + "-" + numberStr;
            dataDictionaryService.AddDataDictionary("data_value_net_sale_number" + DataConstants.Username, latestSerialNumberStr);
        }

        /// <summary>
        /// 新增销售单
        /// </summary>
        /// <param name="createNetGarlicSaleOrderDto"></param>
        /// <returns></returns>
        public BaseDto CreateSaleOrder(CreateNetGarlicSaleOrderDto createNetGarlicSaleOrderDto)
        {
            // Mirrors CreatePurchaseOrder, with buyer phone and name in place of the farmer
            // fields. On success only Code is copied, so Mistake keeps its default.
            BaseDto dto = new BaseDto();

            CreateNetGarlicSaleOrderRM createNetGarlicSaleOrderRM = new CreateNetGarlicSaleOrderRM();
            createNetGarlicSaleOrderRM.ShipperId = createNetGarlicSaleOrderDto.ShipperId;
            createNetGarlicSaleOrderRM.ShipperName = createNetGarlicSaleOrderDto.ShipperName;
            createNetGarlicSaleOrderRM.FarmTypeId = createNetGarlicSaleOrderDto.FarmTypeId;
            createNetGarlicSaleOrderRM.FarmTypeName = createNetGarlicSaleOrderDto.FarmTypeName;
            createNetGarlicSaleOrderRM.BuyerPhone = createNetGarlicSaleOrderDto.BuyerPhone;
            createNetGarlicSaleOrderRM.BuyerName = createNetGarlicSaleOrderDto.BuyerName;
            createNetGarlicSaleOrderRM.OrderTime = createNetGarlicSaleOrderDto.OrderTime;
            // The sale serial number is taken from the DTO. AddLatestSaleSerialNumber is the only
            // step that moves the sale counter.
            createNetGarlicSaleOrderRM.SerialNumber = createNetGarlicSaleOrderDto.SerialNumber;
            // The line list must not be null. Each line is sent without an Id, in list order.
            foreach (var item in createNetGarlicSaleOrderDto.NetGarlicSaleOrderItemList)
            {
                CreateNetGarlicSaleOrderItemRM createNetGarlicSaleOrderItemRM = new CreateNetGarlicSaleOrderItemRM();
                createNetGarlicSaleOrderItemRM.Amount = item.Amount;
                createNetGarlicSaleOrderItemRM.UnitPrice = item.UnitPrice;
                createNetGarlicSaleOrderItemRM.SingleVolume = item.SingleVolume;
                createNetGarlicSaleOrderItemRM.RemnantVolume = item.RemnantVolume;
                createNetGarlicSaleOrderItemRM.SpecificationId = item.SpecificationId;
                createNetGarlicSaleOrderItemRM.SpecificationName = item.SpecificationName;
                createNetGarlicSaleOrderRM.NetGarlicSaleOrderItemList.Add(createNetGarlicSaleOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.CreateSaleOrder(createNetGarlicSaleOrderRM);
            // A missing body is not part of this transport check; it is tested together with the
            // code below.
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// 获取销售单
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="buyerIds"></param>
        /// <param name="buyerName"></param>
        /// <param name="farmTypeIds"></param>
        /// <param name="specificationIds"></param>
        /// <param name="singleVolumes"></param>
        /// <param name="shipperIds"></param>
        /// <param name="shipperNames"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public NetGarlicSaleOrderListRootDto GetSaleOrder(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string singleVolumes, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            // Sale counterpart of GetPurchaseOrder. It forwards buyer Ids and buyer name in place
            // of the farm name and returns a page of sale orders with the same five Sum totals.
            // Sale lines differ from purchase lines in that their AddTime is not copied.
            var dto = new NetGarlicSaleOrderListRootDto();
            var listPageDto = new ListPageDto<NetGarlicSaleOrderDto>();
            ResponseEntity<RemoteModel<NetGarlicSaleOrderListRootRM>> result = netGarlicRemote.GetSaleOrder(sTime, eTime, buyerIds, buyerName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;

            dto.Code = body.Code;
            // A non-1000 code returns with only the code and message, and ListPage is left
            // unassigned.
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }
            var root = body.Data;
            // A successful reply without root data leaves an empty page and zero sums.
            if (root != null)
            {
                var pageList = root.ListPage;
                // root.ListPage is read unchecked, so it must be present whenever root is.
                var dataList = pageList.Data;
                var listList = new List<NetGarlicSaleOrderDto>();
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        NetGarlicSaleOrderDto salesOrderDto = new NetGarlicSaleOrderDto();
                        salesOrderDto.Id = item.Id.GetValueOrDefault();
                        salesOrderDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        salesOrderDto.ShipperName = item.ShipperName;
                        salesOrderDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        salesOrderDto.FarmTypeName = item.FarmTypeName;
                        salesOrderDto.BuyerPhone = item.BuyerPhone;
                        salesOrderDto.BuyerName = item.BuyerName;
                        salesOrderDto.OrderTime = item.OrderTime;
                        salesOrderDto.TotalPrice = item.TotalPrice.GetValueOrDefault();
                        salesOrderDto.TotalVolume = item.TotalVolume.GetValueOrDefault();
                        // OrderNumber and SerialNumber both receive the remote serial number.
                        salesOrderDto.OrderNumber = salesOrderDto.SerialNumber = item.SerialNumber;
                        salesOrderDto.AddTime = item.AddTime;
                        var itemList = item.NetGarlicSaleOrderItemList;
                        // Each sale order's line list must be non-null, because it is iterated
                        // without a check.
                        foreach (var itemItem in itemList)
                        {
                            NetGarlicSaleOrderItemDto salesTotalItemDto = new NetGarlicSaleOrderItemDto();
                            salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                            salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                            salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                            salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                            salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                            salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                            salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                            salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                            salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                            salesOrderDto.NetGarlicSaleOrderItemList.Add(salesTotalItemDto);
                        }
                        listList.Add(salesOrderDto);
                    }
                }
                listPageDto.Data = listList;
                listPageDto.HasNext = pageList.HasNext;
                listPageDto.HasPrevious = pageList.HasPrevious;
                listPageDto.TotalCount = pageList.TotalCount;
                listPageDto.TotalPage = pageList.TotalPage;
                listPageDto.PrePage = pageList.PrePage;
                listPageDto.NowPage = pageList.NowPage;
                listPageDto.PageSize = pageList.PageSize;

                // Missing totals become 0, so a zero here does not by itself mean there were no
                // sales.
                dto.SumPrice = root.SumPrice.GetValueOrDefault();
                dto.SumVolume = root.SumVolume.GetValueOrDefault();
                dto.SumAvgPrice = root.SumAvgPrice.GetValueOrDefault();
                dto.SumTunnage = root.SumTunnage.GetValueOrDefault();
                dto.SumOrderCount = root.SumOrderCount.GetValueOrDefault();
            }
            dto.ListPage = listPageDto;
            return dto;
        }

        /// <summary>
        /// Paged sale search without totals. The filters, error handling and mapping match
        /// GetSaleOrder, and a reply without a page leaves the paging fields at their defaults.
        /// </summary>
        public ListPageDto<NetGarlicSaleOrderDto> GetSaleOrderPage(string sTime, string eTime, string buyerIds, string buyerName, string farmTypeIds, string specificationIds, string singleVolumes, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            var dto = new ListPageDto<NetGarlicSaleOrderDto>();
            ResponseEntity<RemoteModel<ListPageRM<NetGarlicSaleOrderRM>>> result = netGarlicRemote.GetSaleOrderPage(sTime, eTime, buyerIds, buyerName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }

            var pageList = body.Data;
            // Paging fields are filled only when the remote sent a page.
            if (pageList != null)
            {
                var dataList = pageList.Data;
                var listList = new List<NetGarlicSaleOrderDto>();
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        NetGarlicSaleOrderDto salesOrderDto = new NetGarlicSaleOrderDto();
                        salesOrderDto.Id = item.Id.GetValueOrDefault();
                        salesOrderDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        salesOrderDto.ShipperName = item.ShipperName;
                        salesOrderDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        salesOrderDto.FarmTypeName = item.FarmTypeName;
                        salesOrderDto.BuyerPhone = item.BuyerPhone;
                        salesOrderDto.BuyerName = item.BuyerName;
                        salesOrderDto.OrderTime = item.OrderTime;
                        salesOrderDto.TotalPrice = item.TotalPrice.GetValueOrDefault();
                        salesOrderDto.TotalVolume = item.TotalVolume.GetValueOrDefault();
                        // Both number fields receive the same serial number, as in the other list
                        // methods.
                        salesOrderDto.OrderNumber = salesOrderDto.SerialNumber = item.SerialNumber;
                        salesOrderDto.AddTime = item.AddTime;
                        var itemList = item.NetGarlicSaleOrderItemList;
                        foreach (var itemItem in itemList)
                        {
                            NetGarlicSaleOrderItemDto salesTotalItemDto = new NetGarlicSaleOrderItemDto();
                            salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                            salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                            salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                            salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                            salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                            salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                            salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                            salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                            salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                            salesOrderDto.NetGarlicSaleOrderItemList.Add(salesTotalItemDto);
                        }
                        listList.Add(salesOrderDto);
                    }
                }
                dto.Data = listList;
                dto.HasNext = pageList.HasNext;
                dto.HasPrevious = pageList.HasPrevious;
                dto.TotalCount = pageList.TotalCount;
                dto.TotalPage = pageList.TotalPage;
                dto.PrePage = pageList.PrePage;
                dto.NowPage = pageList.NowPage;
                dto.PageSize = pageList.PageSize;
            }
            return dto;
        }

        /// <summary>
        /// Loads one sale order and its lines. A non-1000 reply returns the code and message with
        /// all order fields at their defaults. Only SerialNumber is set here, not OrderNumber.
        /// </summary>
        public NetGarlicSaleOrderDto GetSaleOrderDetail(long orderId)
        {
            NetGarlicSaleOrderDto dto = new NetGarlicSaleOrderDto();
            ResponseEntity<RemoteModel<NetGarlicSaleOrderRM>> result = netGarlicRemote.GetSaleOrderDetail(orderId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            dto.Code = body.Code;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body.Mistake;
                return dto;
            }

            // On code 1000, Data is used without a null check, so a successful reply must include
            // the order.
            var item = body.Data;
            dto.Id = item.Id.GetValueOrDefault();
            dto.ShipperId = item.ShipperId.GetValueOrDefault();
            dto.ShipperName = item.ShipperName;
            dto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
            dto.FarmTypeName = item.FarmTypeName;
            dto.BuyerPhone = item.BuyerPhone;
            dto.BuyerName = item.BuyerName;
            dto.OrderTime = item.OrderTime;
            dto.TotalPrice = item.TotalPrice.GetValueOrDefault();
            dto.TotalVolume = item.TotalVolume.GetValueOrDefault();
            dto.SerialNumber = item.SerialNumber;
            dto.AddTime = item.AddTime;
            var itemList = item.NetGarlicSaleOrderItemList;
            // The line list is iterated without a null check, so a successful reply must include
            // it.
            foreach (var itemItem in itemList)
            {
                NetGarlicSaleOrderItemDto salesTotalItemDto = new NetGarlicSaleOrderItemDto();
                salesTotalItemDto.Id = itemItem.Id.GetValueOrDefault();
                salesTotalItemDto.Amount = itemItem.Amount.GetValueOrDefault();
                salesTotalItemDto.UnitPrice = itemItem.UnitPrice.GetValueOrDefault();
                salesTotalItemDto.SingleVolume = itemItem.SingleVolume.GetValueOrDefault();
                salesTotalItemDto.RemnantVolume = itemItem.RemnantVolume.GetValueOrDefault();
                salesTotalItemDto.SpecificationId = itemItem.SpecificationId.GetValueOrDefault();
                salesTotalItemDto.SpecificationName = itemItem.SpecificationName;
                // Volume and Price come only from the remote, because create and modify send
                // neither.
                salesTotalItemDto.Volume = itemItem.Volume.GetValueOrDefault();
                salesTotalItemDto.Price = itemItem.Price.GetValueOrDefault();
                dto.NetGarlicSaleOrderItemList.Add(salesTotalItemDto);
            }
            return dto;
        }

        public BaseDto ModifySaleOrder(ModifyNetGarlicSaleOrderDto modifyNetGarlicSaleOrderDto)
        {
            // Sends the header and lines, with their Ids, to the remote modify endpoint. Here a
            // missing body is treated as a transport failure. Any other reply copies the code and
            // message directly, with no separate success branch, so callers must test Code for
            // 1000.
            BaseDto dto = new BaseDto();

            ModifyNetGarlicSaleOrderRM modifyNetGarlicSaleOrderRM = new ModifyNetGarlicSaleOrderRM();
            modifyNetGarlicSaleOrderRM.Id = modifyNetGarlicSaleOrderDto.Id;
            modifyNetGarlicSaleOrderRM.ShipperId = modifyNetGarlicSaleOrderDto.ShipperId;
            modifyNetGarlicSaleOrderRM.ShipperName = modifyNetGarlicSaleOrderDto.ShipperName;
            modifyNetGarlicSaleOrderRM.FarmTypeId = modifyNetGarlicSaleOrderDto.FarmTypeId;
            modifyNetGarlicSaleOrderRM.FarmTypeName = modifyNetGarlicSaleOrderDto.FarmTypeName;
            modifyNetGarlicSaleOrderRM.BuyerPhone = modifyNetGarlicSaleOrderDto.BuyerPhone;
            modifyNetGarlicSaleOrderRM.BuyerName = modifyNetGarlicSaleOrderDto.BuyerName;
            modifyNetGarlicSaleOrderRM.OrderTime = modifyNetGarlicSaleOrderDto.OrderTime;

            foreach (var item in modifyNetGarlicSaleOrderDto.NetGarlicSaleOrderItemList)
            {
                ModifyNetGarlicSaleOrderItemRM modifyNetGarlicSaleOrderItemRM = new ModifyNetGarlicSaleOrderItemRM();
                // The line Id is forwarded as given, which lets the remote match the edit to an
                // existing line returned by GetSaleOrderDetail.
                modifyNetGarlicSaleOrderItemRM.Id = item.Id;
                modifyNetGarlicSaleOrderItemRM.Amount = item.Amount;
                modifyNetGarlicSaleOrderItemRM.UnitPrice = item.UnitPrice;
                modifyNetGarlicSaleOrderItemRM.SingleVolume = item.SingleVolume;
                modifyNetGarlicSaleOrderItemRM.RemnantVolume = item.RemnantVolume;
                modifyNetGarlicSaleOrderItemRM.SpecificationId = item.SpecificationId;
                modifyNetGarlicSaleOrderItemRM.SpecificationName = item.SpecificationName;
                modifyNetGarlicSaleOrderRM.NetGarlicSaleOrderItemList.Add(modifyNetGarlicSaleOrderItemRM);
            }
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.ModifySaleOrder(modifyNetGarlicSaleOrderRM);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;

            // Whatever code the remote returned, success or not, is passed through unchanged along
            // with its message.
            dto.Code = body.Code;
            dto.Mistake = body.Mistake;
            return dto;
        }

        /// <summary>
        /// 删除销售单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public BaseDto RemoveSaleOrder(long orderId)
        {
            // Deletes a sale order by Id. On success only Code is set, and failures carry the
            // remote's message.
            BaseDto dto = new BaseDto();
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.RemoveSaleOrder(orderId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }


        /// <summary>
        /// 删除销售单明细
        /// </summary>
        /// <param name="orderItemId"></param>
        /// <returns></returns>
        public BaseDto RemoveSaleOrderItem(long orderItemId)
        {
            // Deletes one sale line by its line Id. The status handling matches RemoveSaleOrder.
            BaseDto dto = new BaseDto();
            ResponseEntity<RemoteModel<object>> result = netGarlicRemote.RemoveSaleOrderItem(orderItemId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            if (body == null || body.Code != 1000)
            {
                dto.Code = body.Code;
                dto.Mistake = body.Mistake;
                return dto;
            }
            dto.Code = body.Code;
            return dto;
        }



        #endregion

        /// <summary>
        /// Fetches per-shipper, per-specification stock rows with purchase, sale and remain
        /// figures, as a flat collection. The code is copied from the body and rows are converted
        /// whenever Data is present, without testing for 1000, so callers rely on Code to tell
        /// success from failure. Mistake is not copied. pageIndex and pageSize are forwarded, but
        /// no paging information is returned.
        /// </summary>
        public RemoteCollection<ShipperProductDto> GetRemainPage(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize)
        {
            var dto = new RemoteCollection<ShipperProductDto>();
            ResponseEntity<RemoteModel<List<ShipperProductRM>>> result = netGarlicRemote.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            // The code is taken as is, and nothing below depends on it being 1000.
            dto.Code = result.Body.Code;
            List<ShipperProductRM> dataList = result.Body.Data;
            if (dataList != null && dataList.Count > 0)
            {
                foreach (var item in dataList)
                {
                    ShipperProductDto spDto = new ShipperProductDto();
                    spDto.Id = item.Id.GetValueOrDefault();
                    spDto.ShipperId = item.ShipperId.GetValueOrDefault();
                    spDto.ShipperName = item.ShipperName;
                    spDto.SpecificationId = item.SpecificationId.GetValueOrDefault();
                    spDto.SpecificationName = item.SpecificationName;
                    spDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                    spDto.FarmTypeName = item.FarmTypeName;
                    spDto.AddTime = item.AddTime;
                    spDto.LastUpdateTime = item.LastUpdateTime;
                    // All twelve purchase, sale and remain figures are copied, with missing values
                    // becoming 0. None of them are computed here, so the remain figures are
                    // whatever the remote reports.
                    spDto.PurchaseVolume = item.PurchaseVolume.GetValueOrDefault();
                    spDto.PurchaseTunnage = item.PurchaseTunnage.GetValueOrDefault();
                    spDto.PurchaseAvgPrice = item.PurchaseAvgPrice.GetValueOrDefault();
                    spDto.PurchaseTotalPrice = item.PurchaseTotalPrice.GetValueOrDefault();
                    spDto.SaleTunnage = item.SaleTunnage.GetValueOrDefault();
                    spDto.SaleVolume = item.SaleVolume.GetValueOrDefault();
                    spDto.SaleAvgPrice = item.SaleAvgPrice.GetValueOrDefault();
                    spDto.SaleTotalPrice = item.SaleTotalPrice.GetValueOrDefault();
                    spDto.RemainTunnage = item.RemainTunnage.GetValueOrDefault();
                    spDto.RemainVolume = item.RemainVolume.GetValueOrDefault();
                    spDto.RemainAvgPrice = item.RemainAvgPrice.GetValueOrDefault();
                    spDto.RemainTotalPrice = item.RemainTotalPrice.GetValueOrDefault();

                    dto.Add(spDto);
                }
            }
            return dto;
        }

        /// <summary>
        /// Paged stock query that returns rows plus remain totals. As in GetRemainPage, the code is
        /// copied without a success test, and rows are mapped whenever root data exists. The body's
        /// Mistake is not copied. After the transport check, ListPage is always assigned.
        /// </summary>
        public NetGarlicRemainRootDto GetRemain(string sTime, string eTime, string farmTypeIds, string specificationIds, string shipperIds, string shipperNames, int pageIndex, int pageSize = 30)
        {
            var dto = new NetGarlicRemainRootDto();
            ListPageDto<ShipperProductDto> listPageDto = new ListPageDto<ShipperProductDto>();
            // Starts empty and is attached to the page only when root exists. Otherwise ListPage
            // keeps its own default Data.
            List<ShipperProductDto> listDataList = new List<ShipperProductDto>();
            ResponseEntity<RemoteModel<NetGarlicRemainRootRM>> result = netGarlicRemote.GetRemain(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, pageSize);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            var body = result.Body;
            var root = body.Data;
            dto.Code = body.Code;
            if (root != null)
            {
                var pageList = root.ListPage;
                // root.ListPage must be present whenever root is, because its Data is read without
                // a check.
                var dataList = pageList.Data;

                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        ShipperProductDto spDto = new ShipperProductDto();
                        spDto.Id = item.Id.GetValueOrDefault();
                        spDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        spDto.ShipperName = item.ShipperName;
                        spDto.SpecificationId = item.SpecificationId.GetValueOrDefault();
                        spDto.SpecificationName = item.SpecificationName;
                        spDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        spDto.FarmTypeName = item.FarmTypeName;
                        spDto.AddTime = item.AddTime;
                        spDto.LastUpdateTime = item.LastUpdateTime;
                        spDto.PurchaseVolume = item.PurchaseVolume.GetValueOrDefault();
                        spDto.PurchaseTunnage = item.PurchaseTunnage.GetValueOrDefault();
                        spDto.PurchaseAvgPrice = item.PurchaseAvgPrice.GetValueOrDefault();
                        spDto.PurchaseTotalPrice = item.PurchaseTotalPrice.GetValueOrDefault();
                        spDto.SaleTunnage = item.SaleTunnage.GetValueOrDefault();
                        spDto.SaleVolume = item.SaleVolume.GetValueOrDefault();
                        spDto.SaleAvgPrice = item.SaleAvgPrice.GetValueOrDefault();
                        spDto.SaleTotalPrice = item.SaleTotalPrice.GetValueOrDefault();
                        spDto.RemainTunnage = item.RemainTunnage.GetValueOrDefault();
                        spDto.RemainVolume = item.RemainVolume.GetValueOrDefault();
                        spDto.RemainAvgPrice = item.RemainAvgPrice.GetValueOrDefault();
                        spDto.RemainTotalPrice = item.RemainTotalPrice.GetValueOrDefault();
                        listDataList.Add(spDto);
                    }
                }
                listPageDto.Data = listDataList;
                // The paging values come straight from the remote page and are not recalculated.
                listPageDto.HasNext = pageList.HasNext;
                listPageDto.HasPrevious = pageList.HasPrevious;
                listPageDto.TotalCount = pageList.TotalCount;
                listPageDto.TotalPage = pageList.TotalPage;
                listPageDto.PrePage = pageList.PrePage;
                listPageDto.NowPage = pageList.NowPage;
                listPageDto.PageSize = pageList.PageSize;

                // Only remain totals are returned at this level. Purchase and sale figures are
                // available only per row.
                dto.SumRemainVolume = root.SumRemainVolume.GetValueOrDefault();
                dto.SumRemainTunnage = root.SumRemainTunnage.GetValueOrDefault();
                dto.SumRemainAvgPrice = root.SumRemainAvgPrice.GetValueOrDefault();
            }
            dto.ListPage = listPageDto;
            return dto;
        }

        /// <summary>
        /// Stock detail for one shipper and farm type: the header Ids and names plus a list of
        /// rows. Code and Mistake are copied from the body whatever the code. The header and list
        /// are filled only when Data is present, and in that case ShipperProductList is a non-null
        /// list, empty when no rows came back.
        /// </summary>
        public ShipperProductDetailDto GetRemainDetail(long shipperId, long farmTypeId)
        {
            var dto = new ShipperProductDetailDto();
            ResponseEntity<RemoteModel<ShipperProductDetailRM>> result = netGarlicRemote.GetRemainDetail(shipperId, farmTypeId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            // Copied before Data is examined, so a failure code comes back with an empty detail
            // object.
            dto.Code = result.Body.Code;
            dto.Mistake = result.Body.Mistake;
            ShipperProductDetailRM rm = result.Body.Data;
            if (rm != null)
            {
                dto.ShipperId = rm.ShipperId.GetValueOrDefault();
                dto.ShipperName = rm.ShipperName;
                dto.FarmTypeId = rm.FarmTypeId.GetValueOrDefault();
                dto.FarmTypeName = rm.FarmTypeName;
                var dataList = rm.ShipperProductList;
                var shipperProductList = new List<ShipperProductDto>();
                // Null and empty row lists both leave ShipperProductList as an empty list.
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var item in dataList)
                    {
                        ShipperProductDto spDto = new ShipperProductDto();
                        spDto.Id = item.Id.GetValueOrDefault();
                        spDto.ShipperId = item.ShipperId.GetValueOrDefault();
                        spDto.ShipperName = item.ShipperName;
                        spDto.SpecificationId = item.SpecificationId.GetValueOrDefault();
                        spDto.SpecificationName = item.SpecificationName;
                        spDto.FarmTypeId = item.FarmTypeId.GetValueOrDefault();
                        spDto.FarmTypeName = item.FarmTypeName;
                        spDto.AddTime = item.AddTime;
                        spDto.LastUpdateTime = item.LastUpdateTime;
                        spDto.PurchaseVolume = item.PurchaseVolume.GetValueOrDefault();
                        spDto.PurchaseTunnage = item.PurchaseTunnage.GetValueOrDefault();
                        spDto.PurchaseAvgPrice = item.PurchaseAvgPrice.GetValueOrDefault();
                        spDto.PurchaseTotalPrice = item.PurchaseTotalPrice.GetValueOrDefault();
                        spDto.SaleTunnage = item.SaleTunnage.GetValueOrDefault();
                        spDto.SaleVolume = item.SaleVolume.GetValueOrDefault();
                        spDto.SaleAvgPrice = item.SaleAvgPrice.GetValueOrDefault();
                        spDto.SaleTotalPrice = item.SaleTotalPrice.GetValueOrDefault();
                        spDto.RemainTunnage = item.RemainTunnage.GetValueOrDefault();
                        spDto.RemainVolume = item.RemainVolume.GetValueOrDefault();
                        spDto.RemainAvgPrice = item.RemainAvgPrice.GetValueOrDefault();
                        spDto.RemainTotalPrice = item.RemainTotalPrice.GetValueOrDefault();
                        shipperProductList.Add(spDto);
                    }
                }
                dto.ShipperProductList = shipperProductList;
            }
            return dto;
        }

        /// <summary>
        /// Returns rows of remain figures for one shipper and farm type, each row with its
        /// specification. Only remain tonnage, volume, average price and total price are mapped,
        /// with missing values as 0. Code and Mistake are copied whatever the code, and rows are
        /// added whenever Data is non-empty.
        /// </summary>
        public RemoteCollection<ShipperProductTimeDto> GetRemainTime(long shipperId, long farmTypeId)
        {
            var dto = new RemoteCollection<ShipperProductTimeDto>();
            ResponseEntity<RemoteModel<List<ShipperProductTimeRM>>> result = netGarlicRemote.GetRemainTime(shipperId, farmTypeId);
            if (result == null || result.HttpStatusCode == HttpStatusCode.RequestTimeout || result.HttpStatusCode == HttpStatusCode.ExpectationFailed || result.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
            dto.Code = result.Body.Code;
            dto.Mistake = result.Body.Mistake;
            List<ShipperProductTimeRM> dataList = result.Body.Data;
            // A null or empty list returns an empty collection that still carries the remote code
            // and message.
            if (dataList != null && dataList.Count > 0)
            {
                foreach (var item in dataList)
                {
                    ShipperProductTimeDto spt = new ShipperProductTimeDto();
                    spt.Id = item.Id.GetValueOrDefault();
                    spt.ShipperId = item.ShipperId.GetValueOrDefault();
                    spt.ShipperName = item.ShipperName;
                    spt.SpecificationId = item.SpecificationId.GetValueOrDefault();
                    spt.SpecificationName = item.SpecificationName;
                    spt.RemainTunnage = item.RemainTunnage.GetValueOrDefault();
                    spt.RemainVolume = item.RemainVolume.GetValueOrDefault();
                    spt.RemainAvgPrice = item.RemainAvgPrice.GetValueOrDefault();
                    spt.RemainTotalPrice = item.RemainTotalPrice.GetValueOrDefault();

                    dto.Add(spt);
                }
            }
            return dto;
        }
    }
}
