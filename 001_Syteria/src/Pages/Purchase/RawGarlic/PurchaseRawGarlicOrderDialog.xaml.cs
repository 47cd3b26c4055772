/*
 * A WPF dialog that creates a new raw-garlic purchase order or edits an existing one, and can
 * print it. The constructor chosen sets ActionMode, and UserControl_Loaded uses it to pick one of
 * two loaders. Each loader runs a chain of service calls inside a Staffer, marshals list and field
 * updates onto the UI thread through Dispatcher.Invoke, and fills the PurchaseRawGarlicOrderVM
 * held in DataContext. Save validates that same view model, copies it into a create or modify DTO,
 * and submits it through another Staffer. On success the dialog closes itself and raises OkClick.
 * Create mode also stores the chosen shipper and farm type in the data dictionary, so the next new
 * order starts with them preselected.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// PurchaseRawGarlicOrderDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseRawGarlicOrderDialog : UserControl
    {
        /// <summary>
        /// Id of the order to edit. It is only set by the edit-mode constructor and read by
        /// LoadPurchaserOder.
        /// </summary>
        private long orderId;

        public int ActionMode { get; set; } = 0; // 0为新增，1为编辑

        /// <summary>
        /// Raised after a successful save, once the dialog has already been closed through the
        /// dialog host.
        /// </summary>
        public event Action<PurchaseRawGarlicOrderDialog> OkClick;

        /// <summary>
        /// Raised after the Cancel button has closed the dialog.
        /// </summary>
        public event Action<PurchaseRawGarlicOrderDialog> CancelClick;

        /// <summary>
        /// Static, so the value is shared by every dialog instance in the process. It is written
        /// after each successful create with the submitted shipper id, which is -1 for a typed-in
        /// name.
        /// </summary>
        private static long CacheShipperId = -1;
        private static string CacheShipperName = "";

        /// <summary>
        /// Create mode. The view model must already be in DataContext before Loaded fires, because
        /// this control never assigns DataContext itself.
        /// </summary>
        public PurchaseRawGarlicOrderDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Edit mode. The order itself is fetched later, in UserControl_Loaded, not here.
        /// </summary>
        public PurchaseRawGarlicOrderDialog(long orderId)
        {
            this.ActionMode = 1;
            this.orderId = orderId;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The close command is executed with the button as its target, so it routes up to the
            // enclosing dialog host. CancelClick fires only after the close.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (this.CancelClick != null)
            {
                this.CancelClick(this);
            }
        }

        /// <summary>
        /// ActionMode is a public setter, so a value changed after construction still decides which
        /// path a save takes.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.ActionMode == 0)
            {
                CreatePurchaserOrder();
            }
            else
            {
                ModifyPurchaserOrder();
            }
        }
        /// <summary>
        /// Stays false until the first Loaded. The binding-push handlers below ignore changes
        /// raised before then, for example those caused by InitializeComponent.
        /// </summary>
        private bool controlInitalized = false;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Both loaders return as soon as their Staffer starts. The view model fills in later,
            // so focus is set before any data arrives.
            if (ActionMode == 0)
                InitialzeSpecAndContent();
            else
            {
                LoadPurchaserOder(this.orderId);
            }
            if (!controlInitalized)
                controlInitalized = true;
            this.TxtFarmerName.Focus();
        }

        /// <summary>
        /// Pushes the text into its binding source on every change, so validation and the view
        /// model stay current while typing instead of waiting for focus loss.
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
        /// Validation order matters: binding errors, then phone, then shipper, then totals and the
        /// one-spec rule. Each failure returns before the button is disabled and before any service
        /// call.
        /// </summary>
        private void CreatePurchaserOrder()
        {
            // UpdateBindingSources on the form grid returns the validation errors. Any error
            // aborts silently here, with no alert from this method.
            var errorList = this.GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
            {
                return;
            }
            // The phone check applies only when a phone is entered. An empty phone is allowed.
            PurchaseRawGarlicOrderVM purchaseRawGarlicOrderVm = this.DataContext as PurchaseRawGarlicOrderVM;
            //判断农户手机号是否符合规范
            if (!string.IsNullOrWhiteSpace(purchaseRawGarlicOrderVm.FarmerPhone) && !CheckUtils.CheckPhone(purchaseRawGarlicOrderVm.FarmerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }
            CreateRawGarlicPurchaseOrderDto createPurchaserOrderDto = new CreateRawGarlicPurchaseOrderDto();
            // A selected shipper id wins. Its name is taken from the ShipperVMList entry with that
            // id, so the id must be one of the loaded shippers.
            if (purchaseRawGarlicOrderVm.ShipperId is long _shipperId && purchaseRawGarlicOrderVm.ShipperId.HasValue) {
                createPurchaserOrderDto.ShipperId = _shipperId;
                createPurchaserOrderDto.ShipperName = purchaseRawGarlicOrderVm.ShipperVMList.FirstOrDefault(svm => svm.Id == purchaseRawGarlicOrderVm.ShipperId.Value).ShipperName;
            }
            else
            {
                // With no shipper selected, a typed shipper name is required, and -1 is sent as
                // the id to mark the name as free text.
                if (string.IsNullOrWhiteSpace(purchaseRawGarlicOrderVm.ShipperName))
                {
                    SyteriaDialogHost.Show(new AlertBox("收购商不能为空"));
                    return;
                }
                createPurchaserOrderDto.ShipperId = -1;
                createPurchaserOrderDto.ShipperName = purchaseRawGarlicOrderVm.ShipperName;
            }
            // FarmTypeId is read with .Value. The loader defaults it to the first farm type or the
            // cached one, so normally it is set by the time a save happens.
            createPurchaserOrderDto.FarmTypeId = purchaseRawGarlicOrderVm.FarmTypeId.Value;
            createPurchaserOrderDto.FarmTypeName = purchaseRawGarlicOrderVm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == purchaseRawGarlicOrderVm.FarmTypeId.Value).Name;
            createPurchaserOrderDto.FarmerPhone = purchaseRawGarlicOrderVm.FarmerPhone;
            // A null farmer name is replaced by a fixed placeholder name. An empty string is kept
            // as it is.
            createPurchaserOrderDto.FarmerName = purchaseRawGarlicOrderVm.FarmerName ?? "散客";
            // The order time goes to the server as text in this exact pattern. LoadPurchaserOder
            // later parses it back with DateTime.Parse.
            createPurchaserOrderDto.OrderTime = purchaseRawGarlicOrderVm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            createPurchaserOrderDto.SerialNumber = purchaseRawGarlicOrderVm.SerialNumber;
            // Every item row is copied, including rows left at zero. The checks below only block
            // the save and do not filter rows.
            foreach (PurchaseRawGarlicOrderItemVM vm in purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList)
            {
                CreateRawGarlicPurchaseOrderItemDto pr = new CreateRawGarlicPurchaseOrderItemDto();
                pr.RoughVolume = vm.RoughVolume;
                pr.UnitPrice = vm.UnitPrice;
                pr.TareVolume = vm.TareVolume;
                pr.NetVolume = vm.NetVolume;
                pr.SpecificationId = vm.SpecificationId;
                pr.SpecificationName = vm.SpecificationName;
                pr.PoundBottom = vm.PoundBottom;
                createPurchaserOrderDto.RawGarlicPurchaseOrderItemList.Add(pr);
            }
            ///二次判断总净量数据的准确性
            var i = purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Sum(item => item.NetVolume);
            // The sum covers all rows. For example, nets of 0, 120 and 0 give 120, which passes,
            // while all zeros give 0 and the save is rejected.
            if (i <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总净量必须大于0"));
                return;
            }
            // Counts rows with any positive tare, gross or net value. For example, spec A with net
            // 100 and spec B with gross 5 gives 2, so the save is rejected because only one spec
            // per order is allowed.
            var c = purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Count(item => { return (item.TareVolume > 0 || item.RoughVolume > 0) || item.NetVolume > 0; });
            if (c > 1)
            {
                SyteriaDialogHost.Show(new AlertBox("原皮开票每次只能填写一个规格。"));
                return;
            }
            //提交的时候，闲禁用
            this.BtnOk.IsEnabled = false;
            // The snapshot is built from the DTO before the async work starts. It is serialized to
            // the data dictionary only on success, which is what InitialzeSpecAndContent reads to
            // preselect the shipper and farm type.
            var cacheShipperVm = new ShipperVM();
            cacheShipperVm.Id = createPurchaserOrderDto.ShipperId;
            cacheShipperVm.ShipperName = createPurchaserOrderDto.ShipperName;
            var cacheFarmTypeVm = new FarmTypeVM();
            cacheFarmTypeVm.Id = createPurchaserOrderDto.FarmTypeId;
            cacheFarmTypeVm.Name = createPurchaserOrderDto.FarmTypeName;
            Staffer staffer = new Staffer(this);
            // The success handler runs the post-save side effects. It closes the dialog, updates
            // the static and dictionary caches, and touches the serial counter only for an order
            // that was actually created.
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                CacheShipperId = createPurchaserOrderDto.ShipperId;
                CacheShipperName = createPurchaserOrderDto.ShipperName;
                IDataDictionaryService dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                dataDictionaryService.AddDataDictionary("cache_data_raw_purchase_last_shipper", JsonConvert.SerializeObject(cacheShipperVm));
                dataDictionaryService.AddDataDictionary("cache_data_raw_purchase_last_farmer_type", JsonConvert.SerializeObject(cacheFarmTypeVm));
                IRawGarlicService rawGalicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                rawGalicService.AddLatestPurchaseSerialNumber();
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };
            // The service call runs inside the Staffer. OK is re-enabled through the dispatcher
            // whatever the result, so a failed save can be retried, and the result is then
            // reported through FromBaseDto.
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IRawGarlicService upRawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                BaseDto result = upRawGarlicService.CreatePurchaseOrder(createPurchaserOrderDto);
                this.Dispatcher.Invoke(() =>
                {
                    this.BtnOk.IsEnabled = true;
                });
                d.FromBaseDto(result);
            };
            staffer.Start();
        }

        /// <summary>
        /// Mirrors CreatePurchaserOrder with a few differences. The total and one-spec checks run
        /// before the DTO items are built. The serial number is not sent. The farmer name gets no
        /// placeholder. No cache or serial counter is touched on success.
        /// </summary>
        private void ModifyPurchaserOrder()
        {
            var errorList = GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
            {
                return;
            }
            PurchaseRawGarlicOrderVM purchaseRawGarlicOrderVm = this.DataContext as PurchaseRawGarlicOrderVM;
            //判断农户手机号是否符合规范
            if (!string.IsNullOrWhiteSpace(purchaseRawGarlicOrderVm.FarmerPhone) && !CheckUtils.CheckPhone(purchaseRawGarlicOrderVm.FarmerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }
            ModifyRawGarlicPurchaseOrderDto modifyPurchaserOrderDto = new ModifyRawGarlicPurchaseOrderDto();
            // The order and item Ids loaded by LoadPurchaserOder are sent back, which ties the
            // update to the existing rows.
            modifyPurchaserOrderDto.Id = purchaseRawGarlicOrderVm.Id;
            if (purchaseRawGarlicOrderVm.ShipperId != null && purchaseRawGarlicOrderVm.ShipperId.HasValue)
            {
                modifyPurchaserOrderDto.ShipperId = purchaseRawGarlicOrderVm.ShipperId;
                // If the id is not in ShipperVMList, the name falls back to the view model's
                // ShipperName instead of failing.
                modifyPurchaserOrderDto.ShipperName = purchaseRawGarlicOrderVm.ShipperVMList.FirstOrDefault(svm => svm.Id == purchaseRawGarlicOrderVm.ShipperId)?.ShipperName ?? purchaseRawGarlicOrderVm.ShipperName;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(purchaseRawGarlicOrderVm.ShipperName))
                {
                    SyteriaDialogHost.Show(new AlertBox("收购商不能为空"));
                    return;
                }
                modifyPurchaserOrderDto.ShipperId = -1;
                modifyPurchaserOrderDto.ShipperName = purchaseRawGarlicOrderVm.ShipperName;
            }
            var i = purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Sum(item => item.NetVolume);
            if (i <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总净量必须大于0"));
                return;
            }
            var c = purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Count(item => { return (item.TareVolume > 0 || item.RoughVolume > 0) || item.NetVolume > 0; });
            if (c > 1)
            {
                SyteriaDialogHost.Show(new AlertBox("原皮开票每次只能填写一个规格。"));
                return;
            }
            // FarmTypeId is passed through as nullable here, unlike the create path, which reads
            // .Value.
            modifyPurchaserOrderDto.FarmTypeId = purchaseRawGarlicOrderVm.FarmTypeId;
            modifyPurchaserOrderDto.FarmTypeName = purchaseRawGarlicOrderVm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == purchaseRawGarlicOrderVm.FarmTypeId).Name;
            modifyPurchaserOrderDto.FarmerPhone = purchaseRawGarlicOrderVm.FarmerPhone;
            modifyPurchaserOrderDto.FarmerName = purchaseRawGarlicOrderVm.FarmerName;
            modifyPurchaserOrderDto.OrderTime = purchaseRawGarlicOrderVm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (PurchaseRawGarlicOrderItemVM vm in purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList)
            {
                ModifyRawGarlicPurchaseOrderItemDto pr = new ModifyRawGarlicPurchaseOrderItemDto();
                pr.Id = vm.Id;
                pr.UnitPrice = vm.UnitPrice;
                pr.RoughVolume = vm.RoughVolume;
                pr.TareVolume = vm.TareVolume;
                pr.NetVolume = vm.NetVolume;
                pr.SpecificationId = vm.SpecificationId;
                pr.SpecificationName = vm.SpecificationName;
                pr.PoundBottom = vm.PoundBottom;
                modifyPurchaserOrderDto.RawGarlicPurchaseOrderItemList.Add(pr);
            }
            //提交的时候，闲禁用
            this.BtnOk.IsEnabled = false;
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IRawGarlicService upRawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                BaseDto result = upRawGarlicService.ModifyPurchaseOrder(modifyPurchaserOrderDto);
                this.Dispatcher.Invoke(() =>
                {
                    this.BtnOk.IsEnabled = true;
                });
                d.FromBaseDto(result);
            };
            staffer.Start();
        }

        /// <summary>
        /// Loads everything a new order needs, in this order: farm types, shippers, serial number,
        /// cached last shipper and farm type, account type, company info, and specs. A failed step
        /// reports its own result and returns, so every later step is skipped.
        /// </summary>
        private void InitialzeSpecAndContent()
        {
            // The view model is captured on the UI thread, before the Staffer runs. The background
            // lambda only uses this reference.
            PurchaseRawGarlicOrderVM purchaseRawGarlicOrderVm = this.DataContext as PurchaseRawGarlicOrderVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    // Farm types are cleared and rebuilt, and the first one becomes the default. A
                    // cached farm type applied further down overrides this default.
                    purchaseRawGarlicOrderVm.FarmTypeVMList.Clear();
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        var vm = new FarmTypeVM();
                        vm.Id = dto.Id;
                        vm.Name = dto.Name;
                        purchaseRawGarlicOrderVm.FarmTypeVMList.Add(vm);
                    }
                    var fdt = purchaseRawGarlicOrderVm.FarmTypeVMList.FirstOrDefault();
                    if (fdt != null)
                    {
                        purchaseRawGarlicOrderVm.FarmTypeId = fdt.Id;
                    }
                });
                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();
                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }
                IRawGarlicService rawGalicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                // The serial number result is kept here but only copied into the view model later,
                // after company info succeeds.
                var sesult = rawGalicService.GetLatestPurchaseSerialNumber();
                IDataDictionaryService dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                // The two cache keys are the ones CreatePurchaserOrder writes after a successful
                // create. Empty or whitespace values leave the caches null.
                string valueShipper = dataDictionaryService.GetDataDictionaryValueByName("cache_data_raw_purchase_last_shipper");
                string valueFarmerType = dataDictionaryService.GetDataDictionaryValueByName("cache_data_raw_purchase_last_farmer_type");
                ShipperVM cacheShipperVm = null;
                FarmTypeVM cacheFarmTypeVm = null;
                if (!string.IsNullOrWhiteSpace(valueShipper))
                {
                    cacheShipperVm = JsonConvert.DeserializeObject<ShipperVM>(valueShipper);
                }
                if (!string.IsNullOrWhiteSpace(valueFarmerType))
                {
                    cacheFarmTypeVm = JsonConvert.DeserializeObject<FarmTypeVM>(valueFarmerType);
                }
                // The shipper list is appended to without clearing, unlike the farm type list
                // above.
                this.Dispatcher.Invoke(() =>
                {
                    foreach (ShipperDto dto in shipperDtoList)
                    {
                        var vm = new ShipperVM();
                        vm.Id = dto.Id;
                        vm.ShipperName = dto.Name;
                        purchaseRawGarlicOrderVm.ShipperVMList.Add(vm);
                    }
                    // Preselection order: the cached shipper matched by id, then by name, then the
                    // first shipper in the list. With no shippers and no cache, ShipperId stays
                    // unset.
                    ShipperVM svm = null;
                    if (cacheShipperVm != null)
                    {
                        svm = purchaseRawGarlicOrderVm.ShipperVMList.FirstOrDefault(s => s.Id == cacheShipperVm.Id);
                        if (svm == null)
                        {
                            svm = purchaseRawGarlicOrderVm.ShipperVMList.FirstOrDefault(s => s.ShipperName == cacheShipperVm.ShipperName);
                        }
                    }
                    if (svm == null)
                    {
                        if (svm == null)
                        {
                            svm = purchaseRawGarlicOrderVm.ShipperVMList.FirstOrDefault();
                            if (svm != null)
                            {
                                purchaseRawGarlicOrderVm.ShipperId = svm.Id;
                            }
                        }
                    }
                    else
                    {
                        // When the cache matched by id or by name, the cached id and name are
                        // applied, not those of the matched list entry.
                        purchaseRawGarlicOrderVm.ShipperId = cacheShipperVm.Id;
                        purchaseRawGarlicOrderVm.ShipperName = cacheShipperVm.ShipperName;
                    }
                    // The cached farm type id is applied without checking that it exists in the
                    // freshly loaded FarmTypeVMList.
                    if (cacheFarmTypeVm != null)
                    {
                        purchaseRawGarlicOrderVm.FarmTypeId = cacheFarmTypeVm.Id;
                    }
                });
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var accountResult = commonService.GetCurrentAccountType();
                if (!accountResult.Flag)
                {
                    d.FromBaseDto(accountResult);
                    return;
                }
                var accountType = accountResult.DataValue;
                var companyDto = purchaserService.GetPurchaserCompanyInfo();
                // Only when company info succeeds are the serial number, company name, account
                // type and spec rows filled in. Otherwise the company result is reported.
                if (companyDto.Flag)
                {
                    purchaseRawGarlicOrderVm.SerialNumber = sesult.DataValue;
                    var companyName = companyDto.CompanyName;
                    var specificationDtoList = commonService.GetCurrentRawGarlicSpec();
                    if (specificationDtoList.Count > 0)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            purchaseRawGarlicOrderVm.CompanyName = companyName;
                            purchaseRawGarlicOrderVm.AccountType = accountType;
                            foreach (SpecificationDto dto in specificationDtoList)
                            {
                                // One empty item row is created per current spec, and each row is
                                // given the parent view model.
                                var vm = new PurchaseRawGarlicOrderItemVM(purchaseRawGarlicOrderVm);
                                vm.SpecificationId = dto.SpecificationId;
                                vm.SpecificationName = dto.SpecificationName;
                                purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Add(vm);
                            }
                        });
                    }
                    // The spec fetch result is reported, even when the list came back empty and no
                    // rows were added.
                    d.FromBaseDto(specificationDtoList);
                }
                else
                    d.FromBaseDto(companyDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Loads the lists and the stored order for edit mode. Farm types get no default, because
        /// the order's own FarmTypeId is applied afterwards. Each failed step reports its result
        /// and stops the chain.
        /// </summary>
        private void LoadPurchaserOder(long orderId)
        {
            PurchaseRawGarlicOrderVM purchaseRawGarlicOrderVm = this.DataContext as PurchaseRawGarlicOrderVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    purchaseRawGarlicOrderVm.FarmTypeVMList.Clear();
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        var vm = new FarmTypeVM();
                        vm.Id = dto.Id;
                        vm.Name = dto.Name;
                        purchaseRawGarlicOrderVm.FarmTypeVMList.Add(vm);
                    }
                });
                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();
                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    foreach (ShipperDto dto in shipperDtoList)
                    {
                        var vm = new ShipperVM();
                        vm.Id = dto.Id;
                        vm.ShipperName = dto.Name;
                        purchaseRawGarlicOrderVm.ShipperVMList.Add(vm);
                    }
                });
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var accountResult = commonService.GetCurrentAccountType();
                if (!accountResult.Flag)
                {
                    d.FromBaseDto(accountResult);
                    return;
                }
                var accountType = accountResult.DataValue;
                var companyDto = purchaserService.GetPurchaserCompanyInfo();
                if (companyDto.Flag)
                {
                    var companyName = companyDto.CompanyName;
                    IRawGarlicService garlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                    // Only a successful detail fetch touches the view model. A failed one is still
                    // reported through FromBaseDto below.
                    var garlicResult = garlicService.GetPurchaseOrderDetail(orderId);
                    if (garlicResult.Flag)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            purchaseRawGarlicOrderVm.CompanyName = companyName;
                            purchaseRawGarlicOrderVm.AccountType = accountType;
                            purchaseRawGarlicOrderVm.Id = garlicResult.Id;
                            purchaseRawGarlicOrderVm.FarmTypeId = garlicResult.FarmTypeId;
                            purchaseRawGarlicOrderVm.ShipperId = garlicResult.ShipperId;
                            purchaseRawGarlicOrderVm.FarmerPhone = garlicResult.FarmerPhone;
                            purchaseRawGarlicOrderVm.FarmerName = garlicResult.FarmerName;
                            // The stored order time is parsed from the text the server returns,
                            // which is the format the save paths send.
                            purchaseRawGarlicOrderVm.OrderTime = DateTime.Parse(garlicResult.OrderTime);
                            purchaseRawGarlicOrderVm.SerialNumber = garlicResult.SerialNumber;
                            // Existing rows are cleared before the stored ones are added, so the
                            // grid shows exactly the saved items.
                            purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Clear();
                            foreach (RawGarlicPurchaseOrderItemDto dto in garlicResult.RawGarlicPurchaseOrderItemList)
                            {
                                var rawGarlicOrderItemVM = new PurchaseRawGarlicOrderItemVM(purchaseRawGarlicOrderVm);
                                // IsCalculate is off while the saved figures, including Money and
                                // TonNumber, are copied in, and back on once the row is in the
                                // list.
                                rawGarlicOrderItemVM.IsCalculate = false;
                                rawGarlicOrderItemVM.Id = dto.Id;
                                rawGarlicOrderItemVM.UnitPrice = dto.UnitPrice;
                                rawGarlicOrderItemVM.RoughVolume = dto.RoughVolume;
                                rawGarlicOrderItemVM.TareVolume = dto.TareVolume;
                                rawGarlicOrderItemVM.NetVolume = dto.NetVolume;
                                rawGarlicOrderItemVM.Money = dto.Price;
                                rawGarlicOrderItemVM.TonNumber = dto.TonNumber;
                                rawGarlicOrderItemVM.SpecificationId = dto.SpecificationId;
                                rawGarlicOrderItemVM.SpecificationName = dto.SpecificationName;
                                rawGarlicOrderItemVM.PoundBottom = dto.PoundBottom;
                                purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList.Add(rawGarlicOrderItemVM);
                                rawGarlicOrderItemVM.IsCalculate = true;
                            }
                            // RefreshSum is called once, after every row has been added.
                            purchaseRawGarlicOrderVm.RefreshSum();
                        });
                    }
                    d.FromBaseDto(garlicResult);
                }
                else
                {
                    d.FromBaseDto(companyDto);
                }
            };
            staffer.Start();
        }

        /// <summary>
        /// 回车跳转到下一个单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter is marked handled whenever it is pressed, so the grid's own Enter handling
            // never runs. With no current column the key is simply swallowed.
            DataGrid grid = sender as DataGrid;
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (grid.CurrentCell.Column == null)
                    return;
                int row = grid.Items.IndexOf(grid.CurrentItem);
                int col = grid.CurrentCell.Column.DisplayIndex;
                int newRow = row;
                int newCol = col;
                // Enter moves down the same column. On the last row it wraps to row 0 of the next
                // editable column to the right.
                if (row == grid.Items.Count - 1)
                {
                    newRow = 0;
                    do
                    {
                        newCol++;
                    }
                    while (newCol <= grid.Columns.Count - 1 && grid.Columns[newCol].IsReadOnly);
                    // Past the last column, the search restarts at the first editable column. For
                    // example, with columns 0 and 3 read-only and the caret in column 2 on the
                    // last row: column 3 is skipped, the index reaches 4, and the scan picks
                    // column 1.
                    if (newCol >= grid.Columns.Count)
                    {
                        for (int i = 0; i < grid.Columns.Count; i++)
                        {
                            if (!grid.Columns[i].IsReadOnly)
                            {
                                newCol = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    newRow = row + 1;
                }
                // Setting CurrentCell alone does not open the editor. BeginEdit starts editing and
                // the cell is added to the selection so it shows as selected.
                grid.CurrentCell = new DataGridCellInfo(grid.Items[newRow], grid.Columns[newCol]);
                grid.BeginEdit();
                grid.SelectedCells.Add(grid.CurrentCell);
            }
        }

        /// <summary>
        /// The card lookup is cached: the data dictionary is checked first, and the service is
        /// called only when nothing usable is stored.
        /// </summary>
        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            //第一步，从数据字典缓存读读取，如果没有，才调用服务器，然后更新数据字典
            IDataDictionaryService dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
            string valueCard = dataDictionaryService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            EnterpriseCardDto cardDto = null;
            if (!string.IsNullOrWhiteSpace(valueCard))
            {
                cardDto = JsonConvert.DeserializeObject<EnterpriseCardDto>(valueCard);
            }
            // cardDto is captured by the lambda below and reassigned inside it with the service
            // result.
            if (cardDto == null)
            {
                //第二步，调用服务，获取名片数据
                Staffer staffer = new Staffer(this);
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    IEnterpriseCardService enterpriseCardService = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    cardDto = enterpriseCardService.GetEnterpriseCard();
                    if (cardDto.Flag)
                    {
                        // The card is added to the printout only when its Targets list contains
                        // this code. Otherwise the order prints without it.
                        if (cardDto.Targets != null && cardDto.Targets.Contains("NET_RAW_PUARCHASE"))
                        {
                            // Print reads DataContext and may show alerts, so it is invoked on the
                            // UI thread from inside the Staffer.
                            Dispatcher.Invoke(() =>
                            {
                                Print((printer, boundary) =>
                                {
                                    printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, cardDto));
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
                        // Only a successful card fetch is cached, so after a failure the next
                        // click calls the service again.
                        dataDictionaryService.AddDataDictionary("cache_data_enterprise_card", JsonConvert.SerializeObject(cardDto));
                    }
                    else
                    {
                        // A failed card fetch still prints the order, just without the card.
                        Dispatcher.Invoke(() =>
                        {
                            Print();
                        });
                    }
                    d.FromBaseDto(cardDto);
                };
                staffer.Start();
            }
            else
            {
                if (cardDto.Targets != null && cardDto.Targets.Contains("NET_RAW_PUARCHASE"))
                {
                    Print((printer, boundary) =>
                    {
                        printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, cardDto));
                    });
                }
                else
                {
                    Print();
                }
            }
        }
        /// <summary>
        /// Prints a one-table summary of the view model. The optional action appends extra content,
        /// such as the card zone, after the table.
        /// </summary>
        public void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            PurchaseRawGarlicOrderVM purchaseRawGarlicOrderVm = this.DataContext as PurchaseRawGarlicOrderVM;
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            PrinterInfoDto info = commonService.GetLocalPrinter();
            // Both printer name and type must be set in local settings. Otherwise an alert is
            // shown and nothing prints.
            if (string.IsNullOrWhiteSpace(info.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (info.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            string printerName = info.PrinterName;
            int printerType = info.PrinterType;
            var farmTypeVm = purchaseRawGarlicOrderVm.FarmTypeVMList.FirstOrDefault(vm => vm.Id == purchaseRawGarlicOrderVm.FarmTypeId.GetValueOrDefault());
            // The stored printer type is cast directly to PaperWidth.
            Printer printer = Syteria.Framework.Stamp.PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;
            printer.PaperActualWidth = 840;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // The copy count comes from the local printer settings.
            printer.PageCount = (short)info.PageCount;
            Boundary boundary = new Boundary(0, 3, 0, 3);
            // Header line: the farmer name is cut by LimitString(6), the company name by
            // LimitString(15), and the farm type name is appended only when FarmTypeId matches a
            // loaded farm type.
            printer.PrintText($"农户：{purchaseRawGarlicOrderVm.FarmerName.LimitString(6)} {purchaseRawGarlicOrderVm.FarmerPhone}", "3*", boundary, Align.Left);
            printer.PrintText(purchaseRawGarlicOrderVm.CompanyName.LimitString(15) + (farmTypeVm != null ? " " + farmTypeVm.Name : " ") + "收购单", "auto", boundary);
            printer.PrintText(purchaseRawGarlicOrderVm.OrderTime.ToString("yyyy-MM-dd") ?? "", "1.8*", boundary);
            printer.PrintText(purchaseRawGarlicOrderVm.SerialNumber, "1.2*", boundary, Align.Right);
            // Each table row follows the same sequence: NewRow, a vertical line before every cell
            // and after the last, then NewRow and a horizontal rule.
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            // Eight equal-width columns. The header, item and sum rows must keep the same cell
            // count and order.
            printer.PrintText("规格", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("单价", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("毛重(kg)", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("皮重(kg)", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("磅底(%)", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("净重(斤)", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("吨数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("金额", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();

            // Every item row is printed, including spec rows left at zero.
            foreach (PurchaseRawGarlicOrderItemVM vm in purchaseRawGarlicOrderVm.PurchaseRawGarlicOrderItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.UnitPrice.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.RoughVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.TareVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.PoundBottom.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.NetVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.TonNumber.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.Money.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }
            // Sum rows reuse the item row layout.
            foreach (PurchaseRawGarlicOrderItemVM vm in purchaseRawGarlicOrderVm.SumOrderItemVMList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.UnitPrice.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.RoughVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.TareVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                // The pound-bottom cell is left blank on sum rows.
                printer.PrintText("", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.NetVolume.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.TonNumber.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(vm.Money.ToString(), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }
            // Only Start is guarded. A print failure is shown as an alert with the exception
            // message instead of propagating.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }

        /// <summary>
        /// Runs when a cell's editing TextBox loads, so keyboard focus goes straight into the
        /// editor opened by BeginEdit.
        /// </summary>
        private void DataGridEditingTextStyleEx_OnLoaded(object sender, RoutedEventArgs e)
        {
            //TextBox Load事件
            TextBox textBox = sender as TextBox;
            Keyboard.Focus(textBox);
            // SelectAll runs after the caret is moved, so the whole value ends up selected and
            // typing replaces it.
            textBox.CaretIndex = textBox.Text.Length;
            textBox.SelectAll();
        }
    }
}
