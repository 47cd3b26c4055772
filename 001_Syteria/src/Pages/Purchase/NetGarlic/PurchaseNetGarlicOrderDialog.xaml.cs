/*
 * Drives a dialog that loads a PurchaseNetGarlicOrderVM from several services and turns it into a
 * create or modify request for the NetGarlic service. On Loaded, ActionMode picks the path. Mode 0
 * builds blank item rows, one per current spec, with weights from the unit volumes and prices from
 * the first price template. Mode 1 loads an existing order by orderId. Each service round runs in
 * a Staffer whose DoExecute handler reports its outcome through d.FromBaseDto and sends view-model
 * changes through Dispatcher.Invoke. OK validates, sends a DTO, then closes the dialog and raises
 * OkClick; create also caches the shipper and farm type for the next create, and printing lays the
 * items out as a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Newtonsoft.Json;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.ViewModel;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// 散蒜收购
    /// </summary>
    public partial class PurchaseNetGarlicOrderDialog
    {
        /// <summary>
        /// Static, so any value stored here would be shared by every instance of the dialog rather
        /// than kept per dialog.
        /// </summary>
        private static long CacheShipperId = -1L;
        private static string CacheShipperName = "";
        /// <summary>
        /// 添加完成事件
        /// </summary>
        public event Action<PurchaseNetGarlicOrderDialog> OkClick;
        /// <summary>
        /// 取消按钮事件
        /// </summary>
        public event Action<PurchaseNetGarlicOrderDialog> CancelClick;

        /// <summary>
        /// 行为
        /// 0：创建；1：修改
        /// </summary>
        public int ActionMode { get; set; } = 0;


        /// <summary>
        /// Set only by the modify constructor; UserControl_Loaded passes it to LoadPurchaserOder,
        /// so in create mode it stays 0 and is never read.
        /// </summary>
        private long orderId;

        /// <summary>
        /// Create mode; nothing is fetched here, since loading waits until the Loaded event, when
        /// DataContext is expected to hold the view model.
        /// </summary>
        public PurchaseNetGarlicOrderDialog()
        {
            ActionMode = 0;
            InitializeComponent();
        }
        /// <summary>
        /// Modify mode; the id is stored before InitializeComponent and used later by
        /// UserControl_Loaded to fetch the order.
        /// </summary>
        public PurchaseNetGarlicOrderDialog(long orderId)
        {
            ActionMode = 1;
            this.orderId = orderId;
            InitializeComponent();
        }

        /// <summary>
        /// Closes the hosting dialog through the host's close command, with the button as the
        /// command target, and only then notifies CancelClick subscribers, so a listener runs after
        /// the dialog has been asked to close.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }

        /// <summary>
        /// Gate for the change handlers below: until the first Loaded they do not push control
        /// values into their bindings, so changes made while the dialog is being built are not
        /// forced back into the view model.
        /// </summary>
        private bool controlInitalized = false;
        /// <summary>
        /// Runs the data load for the current ActionMode each time the control loads, then marks
        /// the control as initialised and moves focus to the farmer name box.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 0)
                InitialzeSpecAndContent();
            else
            {
                LoadPurchaserOder(orderId);
            }
            if (!controlInitalized)
                controlInitalized = true;
            // Focus sets logical focus and Keyboard.Focus sets keyboard focus, so typing goes
            // straight into the farmer name box.
            TxtFarmerName.Focus();
            Keyboard.Focus(TxtFarmerName);
        }

        /// <summary>
        /// Modify-mode loader. It fills the farm type and shipper lists, reads the account type and
        /// company info, then fetches the order by id and copies its header and items into the view
        /// model. Any failing call ends the handler early with that call's result handed to d,
        /// leaving earlier list updates in place.
        /// </summary>
        public void LoadPurchaserOder(long orderId)
        {
            var vm = this.DataContext as PurchaseNetGarlicOrderVM;
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                #region 采集数据有效性
                var commonService = ServiceFactory.GetSerivce<ICommonService>();
                //采集类型
                var farmTypeDtoList = commonService.GetFarmTypes();
                // Each service result carries a Flag; on false its content is passed to d through
                // FromBaseDto and the remaining steps are skipped.
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }
                // List collections bound to the UI are changed only inside Dispatcher.Invoke,
                // which runs the change on the dialog's dispatcher thread.
                Dispatcher.Invoke(() =>
                {
                    vm.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        var ft = new FarmTypeVM();
                        ft.Id = item.Id;
                        ft.Name = item.Name;
                        if (vm != null)
                            vm.FarmTypeVMList.Add(ft);
                    }
                });
                //获取收购商
                var shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();
                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }
                // The shipper list is appended to without being cleared first, unlike the farm
                // type list above.
                Dispatcher.Invoke(() =>
                {
                    foreach (var item in shipperDtoList)
                    {
                        var sp = new ShipperVM();
                        sp.Id = item.Id;
                        sp.ShipperName = item.Name;
                        vm.ShipperVMList.Add(sp);
                    }
                });
                //获取帳號
                var infoResult = commonService.GetCurrentAccountType();
                if (!infoResult.Flag)
                {
                    d.FromBaseDto(infoResult);
                    return;
                }
                var accountType = infoResult.DataValue;
                #endregion
                #region 获取收购订单详情
                //公司信息
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var companyInfoDto = purchaserService.GetPurchaserCompanyInfo();

                // The order detail is requested only after company info succeeds, because the
                // company name is written to the view model together with the order fields.
                if (companyInfoDto.Flag)
                {
                    var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                    var dto = netGarlicService.GetPurchaseOrderDetail(orderId);

                    if (dto.Flag)
                    {
                        var companyName = companyInfoDto.CompanyName;
                        //更新ui：订单信息
                        Dispatcher.Invoke(() =>
                        {
                            vm.CompanyName = companyName;
                            vm.AccountType = accountType;
                            vm.Id = dto.Id;
                            vm.FarmTypeId = dto.FarmTypeId;
                            vm.ShipperId = dto.ShipperId;
                            vm.FarmerPhone = dto.FarmerPhone;
                            vm.FarmerName = dto.FarmerName;
                            // DateTime.Parse throws FormatException if the server's OrderTime
                            // string cannot be read as a date.
                            vm.OrderTime = DateTime.Parse(dto.OrderTime);
                            vm.SerialNumber = dto.SerialNumber;
                            vm.PurchaseNetGarlicOrderItemVMList.Clear();
                            foreach (var it in dto.NetGarlicPurchaseOrderItemList)
                            {
                                var specVM = new PurchaseNetGarlicOrderItemVM(vm);
                                // IsCalculate is false while the stored values are copied in,
                                // including the server's Volume and Price into TotalVolume and
                                // Money, and is set back to true only after the item has joined
                                // the list.
                                specVM.IsCalculate = false;
                                specVM.Id = it.Id;
                                specVM.Amount = it.Amount;
                                specVM.UnitPrice = it.UnitPrice;
                                specVM.UnitVolume = it.SingleVolume;
                                specVM.RemainVolume = it.RemnantVolume;
                                specVM.SpecificationId = it.SpecificationId;
                                specVM.SpecificationName = it.SpecificationName;
                                specVM.TotalVolume = it.Volume;
                                specVM.Money = it.Price;
                                vm.PurchaseNetGarlicOrderItemVMList.Add(specVM);
                                specVM.IsCalculate = true;
                            }
                            // Called once after the whole item list is filled instead of once per
                            // item.
                            vm.RefreshSum();
                        });
                    }
                    // The detail result goes to d whether or not its Flag was true; on false the
                    // view model keeps only the lists filled above.
                    d.FromBaseDto(dto);
                }
                else
                {
                    d.FromBaseDto(companyInfoDto);
                }
                #endregion
            };
            staffer.Start();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitialzeSpecAndContent()
        {
            // Create-mode loader. The order of steps matters: farm types, shippers, unit volumes,
            // the next serial number, the cached last choices, the price template, account type,
            // company info and finally the spec list that creates one item row per spec. Any
            // failing step ends the handler with that result handed to d.
            var vm = this.DataContext as PurchaseNetGarlicOrderVM;
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                #region 初始化数据验证获取

                //采集类型
                var commonService = ServiceFactory.GetSerivce<ICommonService>();
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }
                Dispatcher.Invoke(() =>
                {
                    vm.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        var ft = new FarmTypeVM();
                        ft.Id = item.Id;
                        ft.Name = item.Name;
                        if (vm != null)
                            vm.FarmTypeVMList.Add(ft);
                    }
                    // The first farm type becomes the default selection; a cached farm type read
                    // later overrides it.
                    var fVM = vm.FarmTypeVMList.FirstOrDefault();
                    if (fVM != null)
                    {
                        vm.FarmTypeId = fVM.Id;
                    }

                });
                //获取收购商
                var shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();
                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                var settingsService = ServiceFactory.GetSerivce<ISettingsServicie>();
                //规格
                var specificationVolumeDtoList = settingsService.GetUnitSpecificationVolume();
                if (!specificationVolumeDtoList.Flag)
                {
                    d.FromBaseDto(specificationVolumeDtoList);
                    return;
                }

                //获取最近收购单号
                var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                // DataValue is used without checking the result's Flag, so whatever the call
                // returns becomes the serial number.
                var latestSerialNumber = netGarlicService.GetLatestPurchaseSerialNumber();
                vm.SerialNumber = latestSerialNumber.DataValue;

                var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                // These keys hold JSON written by CreatePurchaserOrder after a successful create;
                // empty or whitespace values leave the cached objects null.
                var cacheShipperJson = dataDictionaryService.GetDataDictionaryValueByName("cache_data_net_purchase_last_shipper");
                var cacheFarmTypeJson = dataDictionaryService.GetDataDictionaryValueByName("cache_data_net_purchase_last_farmer_type");
                ShipperVM cacheShipperVm = null;
                FarmTypeVM cacheFarmTypeVm = null;
                if (!string.IsNullOrWhiteSpace(cacheShipperJson))
                {
                    cacheShipperVm = JsonConvert.DeserializeObject<ShipperVM>(cacheShipperJson);
                }
                if (!string.IsNullOrWhiteSpace(cacheFarmTypeJson))
                {
                    cacheFarmTypeVm = JsonConvert.DeserializeObject<FarmTypeVM>(cacheFarmTypeJson);
                }


                Dispatcher.Invoke(() =>
                {
                    foreach (var item in shipperDtoList)
                    {
                        var sp = new ShipperVM();
                        sp.Id = item.Id;
                        sp.ShipperName = item.Name;
                        vm.ShipperVMList.Add(sp);
                    }
                    // Picks the shipper to preselect: first by the cached Id, then by the cached
                    // ShipperName, else the first shipper in the list. For example, with cached Id
                    // 7 missing from the list but its name present, the name match wins; with no
                    // cache, the first shipper is used and only ShipperId is set, not ShipperName.
                    ShipperVM CacheShipperVM = null;
                    if (cacheShipperVm != null)
                    {
                        CacheShipperVM = vm.ShipperVMList.FirstOrDefault(s => s.Id == cacheShipperVm.Id);
                        if (CacheShipperVM == null)
                        {
                            CacheShipperVM = vm.ShipperVMList.FirstOrDefault(s => s.ShipperName == cacheShipperVm.ShipperName);
                        }
                    }
                    if (CacheShipperVM == null)
                    {
                        CacheShipperVM = vm.ShipperVMList.FirstOrDefault();
                        if (CacheShipperVM != null)
                        {
                            vm.ShipperId = CacheShipperVM.Id;
                        }
                    }
                    else
                    {
                        vm.ShipperId = CacheShipperVM.Id;
                        vm.ShipperName = CacheShipperVM.ShipperName;
                    }
                });
                // Applied after the farm type list has been filled, so the cached Id replaces the
                // first-item default chosen above even if that Id is not in the list.
                if (cacheFarmTypeVm != null)
                {
                    vm.FarmTypeId = cacheFarmTypeVm.Id;
                }
                #endregion
                #region 获取收购信息需要的条件
                //获取结算规格
                var specPriceTemplateListResult = settingsService.GetSpecPriceTemplate();
                if (!specPriceTemplateListResult.Flag)
                {
                    d.FromBaseDto(specPriceTemplateListResult);
                    return;
                }
                var specPriceTemplateRelationDtoList = new List<SpecPriceTemplateRelationDto>();
                // Only the first price template is used; its relations supply the default unit
                // price for each spec. With no templates the relation list stays empty and items
                // get no price from it.
                if (specPriceTemplateListResult != null && specPriceTemplateListResult.Count > 0)
                {
                    var specPriceTemplateDto = specPriceTemplateListResult.FirstOrDefault();
                    specPriceTemplateRelationDtoList.AddRange(specPriceTemplateDto.SpecPriceTemplateRelationList);
                }

                //帳號
                var infoResult = commonService.GetCurrentAccountType();
                if (!infoResult.Flag)
                {
                    d.FromBaseDto(infoResult);
                    return;
                }
                var accountType = infoResult.DataValue;

                //公司信息
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var companyInfoDto = purchaserService.GetPurchaserCompanyInfo();
                if (companyInfoDto.Flag)
                {
                    var companyName = companyInfoDto.CompanyName;
                    var specListResult = commonService.GetCurrentNetGarlicSpec();
                    // Item rows and the company name and account type are set only when at least
                    // one spec is returned; the spec result goes to d in both cases.
                    if (specListResult.Count > 0)
                    {
                        //更新ui：订单信息
                        Dispatcher.Invoke(() =>
                        {
                            vm.CompanyName = companyName;
                            vm.AccountType = accountType;
                            //更新ui：获取收购规格
                            foreach (var specDto in specListResult)
                            {
                                var specVM = new PurchaseNetGarlicOrderItemVM(vm);
                                specVM.SpecificationId = specDto.SpecificationId;
                                specVM.SpecificationName = specDto.SpecificationName;
                                //重量
                                if (specificationVolumeDtoList != null)
                                {
                                    // Unit volume comes from the first volume entry with the same
                                    // SpecificationId; with no match UnitVolume keeps its default.
                                    var volumeDto = specificationVolumeDtoList.FirstOrDefault(t => t.SpecificationId == specVM.SpecificationId);
                                    if (volumeDto != null)
                                        specVM.UnitVolume = volumeDto.Volume;
                                }
                                //单价
                                if (specPriceTemplateRelationDtoList != null)
                                {
                                    // Unit price comes from the first template relation with a
                                    // matching SpecificationId; e.g. a spec with no relation keeps
                                    // the item's default price.
                                    var templateDto = specPriceTemplateRelationDtoList.FirstOrDefault(t => t.SpecificationId == specVM.SpecificationId);
                                    if (templateDto != null)
                                        specVM.UnitPrice = templateDto.Price;
                                }
                                vm.PurchaseNetGarlicOrderItemVMList.Add(specVM);
                            }
                        });
                    }
                    d.FromBaseDto(specListResult);
                }
                else
                {
                    d.FromBaseDto(companyInfoDto);
                }
                #endregion
            };
            staffer.Start();
        }

        /// <summary>
        /// ActionMode chosen by the constructor decides whether OK creates a new order or modifies
        /// the loaded one.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 0)
            {
                CreatePurchaserOrder();
            }
            else
            {
                ModifyPurchaserOrder();
            }
        }

        /// <summary>
        /// These four handlers push the edited control's value into its binding sources, but only
        /// after the first Loaded has set controlInitalized.
        /// </summary>
        private void TxbFarmName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        private void CboFarmType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }

        private void DPAddTime_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as DatePicker).UpdateBindingSources();
        }

        private void CboxShipper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }

        /// <summary>
        /// Builds a modify request from the view model after validation, then sends it in a
        /// Staffer. Checks run in this order: form binding errors, phone format, total weight,
        /// shipper, each stopping before anything is sent.
        /// </summary>
        private void ModifyPurchaserOrder()
        {
            // Any binding validation error on the form stops here without an alert of its own.
            var errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }
            var vm = this.DataContext as PurchaseNetGarlicOrderVM;
            // The phone number is optional; it is checked only when something other than
            // whitespace was entered.
            if (!string.IsNullOrWhiteSpace(vm.FarmerPhone) && !CheckUtils.CheckPhone(vm.FarmerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            //检查总重量
            var totalVolume = vm.PurchaseNetGarlicOrderItemVMList.Sum(item => item.TotalVolume);
            // The total is the sum of every item's TotalVolume; e.g. rows of 0 and 0 give 0 and
            // show the alert, while 0 and 12.5 pass.
            if (totalVolume <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总重量必须大于0"));
                return;
            }
            var dto = new ModifyNetGarlicPurchaseOrderDto();
            dto.Id = vm.Id;
            // With a selected ShipperId the name is taken from the matching list entry, falling
            // back to the typed ShipperName if no entry matches.
            if (vm.ShipperId.HasValue && vm.ShipperId.HasValue)
            {
                dto.ShipperId = vm.ShipperId;
                dto.ShipperName = vm.ShipperVMList.FirstOrDefault(svm => svm.Id == vm.ShipperId)
                    ?.ShipperName ?? vm.ShipperName;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(vm.ShipperName))
                {
                    SyteriaDialogHost.Show(new AlertBox("收购商不能为空"));
                    return;
                }
                else
                {
                    // A shipper typed by name without a selection is sent with ShipperId -1 and
                    // the typed name.
                    dto.ShipperId = -1;
                    dto.ShipperName = vm.ShipperName;
                }
            }
            dto.FarmTypeId = vm.FarmTypeId;
            // The farm type name is looked up from the list by the selected Id and sent with the
            // Id.
            dto.FarmTypeName = vm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == vm.FarmTypeId)
                .Name;
            dto.FarmerPhone = vm.FarmerPhone;
            dto.FarmerName = vm.FarmerName;
            // Dates are sent as text in a 24-hour year-month-day hour:minute:second form.
            dto.OrderTime = vm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            dto.SerialNumber = vm.SerialNumber;
            // Each item carries its Id so the modify request can refer to the existing item rows.
            foreach (var item in vm.PurchaseNetGarlicOrderItemVMList)
            {
                var od = new ModifyNetGarlicPurchaseOrderItemDto();
                od.Id = item.Id;
                od.Amount = item.Amount;
                od.UnitPrice = item.UnitPrice;
                od.SingleVolume = item.UnitVolume;
                od.RemnantVolume = item.RemainVolume;
                od.SpecificationId = item.SpecificationId;
                od.SpecificationName = item.SpecificationName;
                dto.NetGarlicPurchaseOrderItemList.Add(od);
            }
            // OK is disabled while the request runs and re-enabled inside DoExecute right after
            // the service call returns, whatever its outcome.
            BtnOk.IsEnabled = false;
            var staffer = new Staffer(this);
            // On success the dialog closes and OkClick is raised with this dialog.
            staffer.OnSuccess += (control, dto1) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                var result = netGarlicService.ModifyNetGarlicPurchaseOrder(dto);
                Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });
                d.FromBaseDto(result);
            };
            staffer.Start();
        }
        /// <summary>
        /// Create counterpart of ModifyPurchaserOrder. It validates the form and phone, builds a
        /// CreateNetGarlicPurchaseOrderDto, checks the total weight and sends the request. On
        /// success it closes the dialog, caches the chosen shipper and farm type, advances the
        /// stored serial number and raises OkClick.
        /// </summary>
        private void CreatePurchaserOrder()
        {
            var errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }
            var vm = this.DataContext as PurchaseNetGarlicOrderVM;
            if (!string.IsNullOrWhiteSpace(vm.FarmerPhone) && !CheckUtils.CheckPhone(vm.FarmerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
            var dto = new CreateNetGarlicPurchaseOrderDto();
            // A selected ShipperId takes its name from the matching shipper entry; without a
            // selection a typed ShipperName is required and sent with Id -1.
            if (vm.ShipperId.HasValue && vm.ShipperId.HasValue)
            {
                dto.ShipperId = vm.ShipperId.Value;
                dto.ShipperName = vm.ShipperVMList.FirstOrDefault(svm => svm.Id == vm.ShipperId.Value)
                    .ShipperName;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(vm.ShipperName))
                {
                    SyteriaDialogHost.Show(new AlertBox("收购商不能为空"));
                    return;
                }
                else
                {
                    dto.ShipperId = -1;
                    dto.ShipperName = vm.ShipperName;
                }
            }
            // FarmTypeId.Value is read without a HasValue check, so this step relies on a farm
            // type being selected.
            dto.FarmTypeId = vm.FarmTypeId.Value;
            dto.FarmTypeName = vm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == vm.FarmTypeId.Value)
                .Name;
            dto.FarmerPhone = vm.FarmerPhone;
            // A null farmer name is replaced by a fixed placeholder name; an empty string is kept
            // as it is.
            dto.FarmerName = vm.FarmerName ?? "散客";
            dto.OrderTime = vm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            dto.SerialNumber = vm.SerialNumber;
            // New items carry no Id, only the entered amounts, prices, volumes and spec.
            foreach (var item in vm.PurchaseNetGarlicOrderItemVMList)
            {
                var od = new CreateNetGarlicPurchaseOrderItemDto();
                od.Amount = item.Amount;
                od.UnitPrice = item.UnitPrice;
                od.SingleVolume = item.UnitVolume;
                od.RemnantVolume = item.RemainVolume;
                od.SpecificationId = item.SpecificationId;
                od.SpecificationName = item.SpecificationName;
                dto.NetGarlicPurchaseOrderItemList.Add(od);
            }

            //检查总重量
            var totalVolume = vm.PurchaseNetGarlicOrderItemVMList.Sum(item => item.TotalVolume);
            // Here the weight check runs after the DTO is built, so an alert leaves the built DTO
            // unused and nothing is sent.
            if (totalVolume <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总重量必须大于0"));
                return;
            }
            // Snapshots of the chosen shipper and farm type, in the same JSON shape
            // InitialzeSpecAndContent reads back for the next create.
            var cacheShipperVm = new ShipperVM();
            cacheShipperVm.Id = dto.ShipperId;
            cacheShipperVm.ShipperName = dto.ShipperName;

            FarmTypeVM cacheFarmTypeVm = new FarmTypeVM();
            cacheFarmTypeVm.Id = dto.FarmTypeId;
            cacheFarmTypeVm.Name = dto.FarmTypeName;
            BtnOk.IsEnabled = false;
            var staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto1) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                // The cache is written only after a successful create, so a failed or cancelled
                // order leaves the previous choices in place.
                dataDictionaryService.AddDataDictionary("cache_data_net_purchase_last_shipper", JsonConvert.SerializeObject(cacheShipperVm));
                dataDictionaryService.AddDataDictionary("cache_data_net_purchase_last_farmer_type", JsonConvert.SerializeObject(cacheFarmTypeVm));
                // Advances the stored serial number so the next GetLatestPurchaseSerialNumber
                // returns a fresh one.
                netGarlicService.AddLatestPurchaseSerialNumber();
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                var result = netGarlicService.CreatePurchaseOrder(dto);
                Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });
                d.FromBaseDto(result);
            };
            staffer.Start();
        }

        /// <summary>
        /// Enter moves editing down the current column; on the last row it wraps to row 0 and the
        /// next editable column. Example with 3 rows and read-only columns 0 and 4: Enter at row 2,
        /// column 1 goes to row 0, column 2; Enter at row 2, column 3 skips column 4, runs past the
        /// end and wraps to column 1.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                // Enter is marked handled even when there is no current column, so the grid's own
                // Enter handling is suppressed in that case too.
                if (dataGrid.CurrentCell.Column == null)
                    return;
                var r = dataGrid.Items.IndexOf(dataGrid.CurrentItem);
                var c = dataGrid.CurrentCell.Column.DisplayIndex;
                int curindex_r = r;
                int curindex_c = c;
                // Only the last row wraps; any other row simply advances one row and keeps its
                // column.
                if (r == dataGrid.Items.Count - 1)
                {
                    curindex_r = 0;
                    do
                    {
                        curindex_c++;
                    } while (curindex_c <= dataGrid.Columns.Count - 1 && dataGrid.Columns[curindex_c].IsReadOnly);
                    // Past the last column, the first column that is not read-only is used; if all
                    // columns are read-only curindex_c keeps the out-of-range value.
                    if (!(curindex_c < dataGrid.Columns.Count))
                    {
                        for (int i = 0; i < dataGrid.Columns.Count; i++)
                        {
                            if (!dataGrid.Columns[i].IsReadOnly)
                            {
                                curindex_c = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    curindex_r = r + 1;
                }
                // The new cell becomes current, is opened for editing and is added to the selected
                // cells.
                dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[curindex_r], dataGrid.Columns[curindex_c]);
                dataGrid.BeginEdit();
                dataGrid.SelectedCells.Add(dataGrid.CurrentCell);
            }
        }

        /// <summary>
        /// Prints the order, adding an enterprise card zone when the card's Targets contain the
        /// NET_RAW_PUARCHASE tag. The card is read from the data dictionary cache first and fetched
        /// from the service only when no cached card exists.
        /// </summary>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
            var json = dataDictionaryService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            EnterpriseCardDto dto = null;
            if (!string.IsNullOrWhiteSpace(json))
            {
                dto = JsonConvert.DeserializeObject<EnterpriseCardDto>(json);
            }

            // With no cached card, the card is fetched in a Staffer; printing then happens on the
            // dispatcher, with or without the card depending on the fetch result.
            if (dto == null)
            {
                var staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    var service = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    dto = service.GetEnterpriseCard();
                    if (dto.Flag)
                    {
                        // Targets holds the tags for which the card is printed; without this tag,
                        // or when Targets is null, the order prints without the card.
                        if (dto.Targets != null && dto.Targets.Contains("NET_RAW_PUARCHASE"))
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Print((printer, boundary) =>
                                {
                                    printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, dto));
                                });
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                Print();
                            });
                        }
                        // Only a successful fetch is cached, so a failed fetch is retried on the
                        // next print.
                        dataDictionaryService.AddDataDictionary("cache_data_enterprise_card", JsonConvert.SerializeObject(dto));
                    }
                    else
                    {
                        Dispatcher.Invoke(() =>
                        {
                            Print();
                        });
                    }
                    d.FromBaseDto(dto);
                };
                staffer.Start();
            }
            else
            {
                // Cached-card path: prints directly on the calling thread with no Staffer.
                if (dto.Targets != null && dto.Targets.Contains("NET_RAW_PUARCHASE"))
                {
                    Print((printer, boundary) =>
                    {
                        printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, dto));
                    });
                }
                else
                {
                    Print();
                }
            }
        }

        private void PurchaseNetGarlicOrderDialog_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var obj = FocusManager.GetFocusedElement(TxtFarmerName);
        }

        /// <summary>
        /// Lays out the order on the local printer: a header line, a table of the item rows, the
        /// summary rows, then any extra zone from extPrinterAction, and finally starts the job.
        /// Missing printer name or type stops with an alert before anything is drawn.
        /// </summary>
        public void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            var vm = this.DataContext as PurchaseNetGarlicOrderVM;
            var commonSerivce = ServiceFactory.GetSerivce<ICommonService>();
            var printerInfo = commonSerivce.GetLocalPrinter();
            // Both a printer name and a printer type greater than 0 are required before printing
            // starts.
            if (string.IsNullOrWhiteSpace(printerInfo.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (printerInfo.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            var printerName = printerInfo.PrinterName;
            var paperType = printerInfo.PrinterType;
            // Finds the selected farm type to name it in the title; with no selection
            // GetValueOrDefault looks for Id 0, and when nothing matches the title just gets a
            // space.
            var spec = vm.FarmTypeVMList.FirstOrDefault(fvm => fvm.Id == vm.FarmTypeId.GetValueOrDefault());

            // The configured printer type is cast to PaperWidth to pick the paper, and the page is
            // set to landscape.
            var printer = PrinterFactory.GetPrinter(printerName, (PaperWidth)paperType);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;
            printer.PaperActualWidth = 840;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            printer.PageCount = (short)printerInfo.PageCount;
            var bound = new Boundary(0, 3, 0, 3);
            // Header row: farmer, company and farm type title, order date and serial number, each
            // placed with its own width string and alignment.
            printer.PrintText($"农户：{vm.FarmerName.LimitString(6)} {vm.FarmerPhone}", "2.5*", bound, Align.Left);
            printer.PrintText($"{vm.CompanyName.LimitString(15)}{(spec == null ? " " : " " + spec.Name)}收购单", "auto", bound);
            printer.PrintText(vm.OrderTime.ToString("yyyy-MM-dd"), "1.7*", bound, Align.Center);
            printer.PrintText(vm.SerialNumber, "0.8*", bound, Align.Right);
            printer.NewRow();
            //表头
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("规格", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("单价", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("件数", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("每件重量", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("零头", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总重量", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总金额", "*", bound);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            //表内容
            printer.PrintHorizontalLineWidthPen();
            // Each item is one bordered row followed by a horizontal rule, in the same
            // seven-column order as the header.
            foreach (var item in vm.PurchaseNetGarlicOrderItemVMList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.UnitPrice), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Amount), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.UnitVolume), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.RemainVolume), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TotalVolume), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Money), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }
            //汇总行
            foreach (var item in vm.SumItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.UnitPrice), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Amount), "*", bound);
                printer.PrintVerticalLineWidthPen();
                // Summary rows leave the per-piece weight column blank, since a single unit weight
                // does not apply to a total.
                printer.PrintText(" ", "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.RemainVolume), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TotalVolume), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Money), "*", bound);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // The extra zone, such as the enterprise card, is added after the tables so it is laid
            // out below them.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, bound);
            }
            // Any exception from starting the print job is shown in an alert with its message
            // instead of being rethrown.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
                return;
            }
        }
    }
}
