/*
 * Drives a dialog for entering a new sale order of net garlic or editing a stored one; ActionMode
 * picks between the two, with 0 meaning new and any other value meaning an existing order loaded
 * by id. On Loaded it fills the SaleNetGarlicOrderVM held in DataContext from several services
 * inside a Staffer, and pushes collection and field changes through Dispatcher.Invoke. On OK it
 * validates the form and sends a create or modify DTO. A successful create stores the chosen
 * shipper and farm type in the data dictionary, and the next new order reads them back as
 * defaults. Printing lays the order out as a table on the configured local printer, optionally
 * with an enterprise card zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.ViewModel;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Skin.Windows.Controls;
using Newtonsoft.Json;
using Printer = Syteria.Framework.Stamp.Printer;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// SaleNetGarlicOrderDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SaleNetGarlicOrderDialog : UserControl
    {
        /// <summary>
        /// Creates the dialog in new-order mode; ActionMode is set before InitializeComponent, so
        /// it is already 0 when Loaded runs.
        /// </summary>
        public SaleNetGarlicOrderDialog()
        {
            ActionMode = 0;
            InitializeComponent();      
        }

        /// <summary>
        /// Opens the dialog in edit mode for the given order. The id is kept in _orderId and read
        /// by UserControl_Loaded, so it has to be set before the control is loaded.
        /// </summary>
        public SaleNetGarlicOrderDialog(long orderId)
        {
            ActionMode = 1;
            _orderId = orderId;
            InitializeComponent();  
        }

        private static long CacheShipperId = -1;

        private long _orderId ;

        /// <summary>
        /// Selects create (0) or edit (any other value) in both UserControl_Loaded and BtnOk_Click.
        /// The property initializer runs before either constructor body, so the constructor's value
        /// is the one that takes effect.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        /// <summary>
        /// Becomes true on the first Loaded call. The combo box selection handlers push a selection
        /// into its binding only after that, so selection changes raised before the first Loaded
        /// are not written back.
        /// </summary>
        private bool _controlInitalized = false;
        
        /*****************Event************************/

        public event Action<SaleNetGarlicOrderDialog> OkClick;

        /// <summary>
        /// Raised after the Cancel button has already closed the dialog.
        /// </summary>
        public event Action<SaleNetGarlicOrderDialog> CancelClick;

        /*****************Event************************/
        
        #region LoadSaleOder

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Mode 0 loads defaults for a new order; any other mode loads the stored order named
            // by _orderId.
            if(ActionMode == 0)
                InitialzeSpecAndContent();
            else
            {
                LoadSaleOder(this._orderId);
            }

            // The flag is set as soon as the load has been started, not when the load finishes.
            if (!_controlInitalized) _controlInitalized = true;
        }

        /// <summary>
        /// Loads the lookup lists and one stored order into the view model. Inside the Staffer
        /// handler the steps run in a fixed order: farm types, shippers, current account type,
        /// purchaser company info, then the order detail. The first result whose Flag is false is
        /// reported through d.FromBaseDto and ends the handler, which leaves the model only partly
        /// filled.
        /// </summary>
        public void LoadSaleOder(long orderId)
        {
            // The view model is read once here and then captured by every dispatcher callback
            // below.
            var model = this.DataContext as SaleNetGarlicOrderVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += ((o, d) =>
            {

                // Each service is obtained from ServiceFactory at the point of use, not held in a
                // field.
                var commonService = ServiceFactory.GetSerivce<ICommonService>();

                //local
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }

                // List changes go through Dispatcher.Invoke so that the bound collections are
                // modified on the dialog's dispatcher thread, whichever thread runs this handler.
                this.Dispatcher.Invoke(() =>
                {
                    model.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        FarmTypeVM vm = new FarmTypeVM();
                        vm.Id = item.Id;
                        vm.Name = item.Name;
                        model?.FarmTypeVMList.Add(vm);
                    }
                });

                //local
                var shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();

                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                this.Dispatcher.Invoke(() =>
                {
                    foreach (var item in shipperDtoList)
                    {
                        ShipperVM vm = new ShipperVM();
                        vm.Id = item.Id;
                        vm.ShipperName = item.Name;
                        model.ShipperVMList.Add(vm);
                    }
                });

                //remote
                //当前账户
                var accountTypeResult = commonService.GetCurrentAccountType();
                if (!accountTypeResult.Flag)
                {
                    d.FromBaseDto(accountTypeResult);
                    return;
                }

                // The account type value is held in a local and applied to the model only after
                // the order detail has also loaded.
                var accountType = accountTypeResult.DataValue;
                //当前买货企业
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserDto = purchaserService.GetPurchaserCompanyInfo();
                if (!purchaserDto.Flag)
                {
                    d.FromBaseDto(purchaserDto);
                    return;
                }

                var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                var netGarlicSaleOrderDto = netGarlicService.GetSaleOrderDetail(orderId);

                if (!netGarlicSaleOrderDto.Flag)
                {
                    d.FromBaseDto(netGarlicSaleOrderDto);
                    return;
                }

                // All order fields are applied in a single dispatcher call, and only after every
                // service call above has succeeded.
                this.Dispatcher.Invoke(() =>
                {
                    model.CompanyName = purchaserDto.CompanyName;
                    model.AccountType = accountType;

                    model.Id = netGarlicSaleOrderDto.Id;
                    model.FarmTypeId = netGarlicSaleOrderDto.FarmTypeId;
                    model.ShipperId = netGarlicSaleOrderDto.ShipperId;
                    model.BuyerPhone = netGarlicSaleOrderDto.BuyerPhone;
                    model.BuyerName = netGarlicSaleOrderDto.BuyerName;
                    // OrderTime arrives as a string and is parsed with the current culture; saving
                    // writes it back in "yyyy-MM-dd HH:mm:ss" form.
                    model.OrderTime = DateTime.Parse(netGarlicSaleOrderDto.OrderTime);

                    model.SerialNumber = netGarlicSaleOrderDto.SerialNumber;
                    model.SaleNetGarlicOrderItemVmList.Clear();
                    foreach (var item in netGarlicSaleOrderDto.NetGarlicSaleOrderItemList)
                    {
                        SaleNetGarlicOrderItemVM vm = new SaleNetGarlicOrderItemVM(model);
                        // IsCalculate stays false while the stored values, TotalVolume and Money
                        // included, are copied into the row. It is set true only once the row is
                        // already in the list.
                        vm.IsCalculate = false;
                        vm.Id = item.Id;
                        vm.Amount = item.Amount;
                        vm.UnitPrice = item.UnitPrice;
                        vm.UnitVolume = item.SingleVolume;
                        vm.RemainVolume = item.RemnantVolume;
                        vm.SpecificationId = item.SpecificationId;
                        vm.SpecificationName = item.SpecificationName;

                        // TotalVolume and Money are taken directly from the stored order's Volume
                        // and Price fields.
                        vm.TotalVolume = item.Volume;
                        vm.Money = item.Price;
                    
                        model.SaleNetGarlicOrderItemVmList.Add(vm);
                        vm.IsCalculate = true;
                    }

                    // The sums are refreshed once, after every row has been added, rather than
                    // once per row.
                    model.RefreshSum();
                });

                // The order-detail result is what the Staffer reports when every step has
                // succeeded.
                d.FromBaseDto(netGarlicSaleOrderDto);
            });
            staffer.Start();
        }

        #endregion

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The close command targets the clicked button, and CancelClick is raised only
            // afterwards.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            CancelClick?.Invoke(this);
        }

        #region LoadSpecificationAndContent

        /// <summary>
        /// Fills a new order with defaults. The Staffer handler loads farm types and selects the
        /// first one, loads shippers and the last-used shipper and farm type stored as JSON in the
        /// data dictionary, then unit volumes per specification, price templates, account type,
        /// company info and the current specification list. A false Flag at any step is reported
        /// through d.FromBaseDto and stops the handler. One order row is created for each current
        /// specification.
        /// </summary>
        private void InitialzeSpecAndContent()
        {
            SaleNetGarlicOrderVM model = this.DataContext as SaleNetGarlicOrderVM;
            //remote
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += ((o, d) =>
            {
                var commonService = ServiceFactory.GetSerivce<ICommonService>();

                //local
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }

                this.Dispatcher.Invoke(() =>
                {
                    model.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        FarmTypeVM vm = new FarmTypeVM();
                        vm.Id = item.Id;
                        vm.Name = item.Name;
                        model?.FarmTypeVMList.Add(vm);
                    }

                    // The first farm type in the list becomes the default; a cached farm type read
                    // further down overrides it.
                    var defaultFarmerType = model.FarmTypeVMList.FirstOrDefault();
                    if (defaultFarmerType != null)
                    {
                        model.FarmTypeId = defaultFarmerType.Id;
                    }
                });

                //local
                var shipperService = ServiceFactory.GetSerivce<IShipperService>();
                var shipperDtoList = shipperService.GetShippers();

                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();

                var settingService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                // Both keys are written by CreateSaleOrder after a successful create, one holding
                // a serialized ShipperVM and the other a serialized FarmTypeVM.
                var finalChoose = settingService.GetDataDictionaryValueByName("cache_data_net_sale_last_shipper");
                var finalChooseFarmerType = settingService.GetDataDictionaryValueByName("cache_data_net_sale_last_farmer_type");

                ShipperVM cacheShipperVm = null;
                FarmTypeVM cacheFarmTypeVm = null;

                // An empty or whitespace entry is treated as having no cached value, and
                // deserialization is skipped.
                if (!string.IsNullOrWhiteSpace(finalChoose))
                {
                    cacheShipperVm = JsonConvert.DeserializeObject<ShipperVM>(finalChoose);
                }
                if (!string.IsNullOrWhiteSpace(finalChooseFarmerType))
                {
                    cacheFarmTypeVm = JsonConvert.DeserializeObject<FarmTypeVM>(finalChooseFarmerType);
                }

                this.Dispatcher.Invoke(() =>
                {
                    foreach (var item in shipperDtoList)
                    {
                        ShipperVM vm = new ShipperVM();
                        vm.Id = item.Id;
                        vm.ShipperName = item.Name;
                        model.ShipperVMList.Add(vm);
                    }

                    // The shipper is chosen in steps: the cached shipper if its id is still in the
                    // loaded list, otherwise the first shipper, otherwise ShipperId keeps its
                    // current value. For example, with cached id 7 and shippers [3, 5], id 7 is
                    // not found, so ShipperId becomes 3.
                    ShipperVM cache = null;
                    if (cacheShipperVm != null)
                    {
                        cache = model.ShipperVMList.FirstOrDefault(s => s.Id == cacheShipperVm.Id);
                    }
                    if (cache == null)
                    {
                        cache = model.ShipperVMList.FirstOrDefault();
                    }
                    if (cache != null)
                    {
                        model.ShipperId = cache.Id;
                    }

                    // The cached farm type id is assigned directly, without checking that it
                    // appears in FarmTypeVMList.
                    if (cacheFarmTypeVm != null)
                    {
                        model.FarmTypeId = cacheFarmTypeVm.Id;
                    }
                });

                //local
                var settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
                // These unit volumes, keyed by SpecificationId, are used below to prefill each
                // row's UnitVolume.
                var specificationVolumeDtoList = settingsServicie.GetUnitSpecificationVolume();

                if (!specificationVolumeDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                var specPriceTemplateDtoList = settingsServicie.GetSpecPriceTemplate();
                if (!specPriceTemplateDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                var specPriceTemplateRelationDtoList =
                    new List<SpecPriceTemplateRelationDto>();
                // Only the first price template's relations are used. With templates [A, B],
                // prices come from A alone.
                if (specPriceTemplateDtoList != null && specPriceTemplateDtoList.Count > 0)
                {
                    var specPriceTemplateDto = specPriceTemplateDtoList.FirstOrDefault();

                    specPriceTemplateRelationDtoList.AddRange(specPriceTemplateDto.SpecPriceTemplateRelationList);
                }

                //remote
                //当前账户
                var accountTypeResult = commonService.GetCurrentAccountType();
                if (!accountTypeResult.Flag)
                {
                    d.FromBaseDto(accountTypeResult);
                    return;
                }

                var accountType = accountTypeResult.DataValue;
                //当前买货企业
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserDto = purchaserService.GetPurchaserCompanyInfo();
                if (!purchaserDto.Flag)
                {
                    d.FromBaseDto(purchaserDto);
                    return;
                }

                var specificationDtoList = commonService.GetCurrentNetGarlicSpec();

                // When there are no current specifications, no rows are added, and the serial
                // number, company name and account type are not set on the model.
                if (specificationDtoList.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The latest serial number is fetched inside the dispatcher callback, so
                        // this service call runs on the dispatcher thread.
                        var serialNumberResult = netGarlicService.GetLatestSaleSerialNumber();
                        model.SerialNumber = serialNumberResult.DataValue;

                        model.CompanyName = purchaserDto.CompanyName;
                        model.AccountType = accountType;

                        foreach (var item in specificationDtoList)
                        {
                            SaleNetGarlicOrderItemVM saleNetGarlicOrderItemVm = new SaleNetGarlicOrderItemVM(model);
                            saleNetGarlicOrderItemVm.SpecificationId = item.SpecificationId;
                            saleNetGarlicOrderItemVm.SpecificationName = item.SpecificationName;

                            // Unit volume and unit price are matched by SpecificationId. A
                            // specification with no matching entry keeps the row's own value for
                            // that field: for example, a spec that has a volume entry but no price
                            // relation gets UnitVolume set and UnitPrice left untouched.
                            if (specificationVolumeDtoList != null)
                            {
                                var volumeDto = specificationVolumeDtoList.FirstOrDefault(
                                    t => t.SpecificationId == saleNetGarlicOrderItemVm.SpecificationId);
                                if (volumeDto != null)
                                    saleNetGarlicOrderItemVm.UnitVolume = volumeDto.Volume;
                            }


                            if (specPriceTemplateRelationDtoList != null)
                            {
                                var specPriceTemplateRelationDto =
                                    specPriceTemplateRelationDtoList.FirstOrDefault(
                                        t => t.SpecificationId == saleNetGarlicOrderItemVm.SpecificationId);
                                if (specPriceTemplateRelationDto != null)
                                    saleNetGarlicOrderItemVm.UnitPrice = specPriceTemplateRelationDto.Price;
                            }

                            model.SaleNetGarlicOrderItemVmList.Add(saleNetGarlicOrderItemVm);
                        }
                    });
                }

                // The result of the specification list is what the Staffer reports at the end.
                d.FromBaseDto(specificationDtoList);
            });

            staffer.Start();
        }

        /// <summary>
        /// Reloads farm types for the combo box drop-down. The list is cleared first and refilled
        /// only when the call succeeds with at least one entry, so a failed or empty result leaves
        /// the list empty. The service call runs on the calling thread, between the two dispatcher
        /// calls.
        /// </summary>
        private void LoadFarmType()
        {
            SaleNetGarlicOrderVM model = null;
            this.Dispatcher.Invoke(() =>
            {
                model = this.DataContext as SaleNetGarlicOrderVM;
                model.FarmTypeVMList.Clear();
            });

            var commonService = ServiceFactory.GetSerivce<ICommonService>();

            var farmTypeDtoList = commonService.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    model.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        FarmTypeVM vm = new FarmTypeVM();
                        vm.Id = item.Id;
                        vm.Name = item.Name;
                        model?.FarmTypeVMList.Add(vm);
                    }
                });
            }
        }

        /// <summary>
        /// Reloads shippers in the same way: the list is cleared first and refilled only when the
        /// returned list is non-empty.
        /// </summary>
        private void LoadShipper()
        {
            SaleNetGarlicOrderVM model = null;
            this.Dispatcher.Invoke(() =>
            {
                model = this.DataContext as SaleNetGarlicOrderVM;
                model.ShipperVMList.Clear();
            });

            var shipperService = ServiceFactory.GetSerivce<IShipperService>();
            var shipperDtoList = shipperService.GetShippers();

            if (shipperDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    foreach (var item in shipperDtoList)
                    {
                        ShipperVM vm = new ShipperVM();
                        vm.Id = item.Id;
                        vm.ShipperName = item.Name;
                        model.ShipperVMList.Add(vm);
                    }
                });
            }
        }

        #endregion

        #region LoadDataSource
        /// <summary>
        /// Every opening of the drop-down reloads the list from the service.
        /// </summary>
        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            LoadFarmType();
        }

        /// <summary>
        /// Once the control has been initialized, a new selection is pushed into its binding source
        /// immediately, instead of waiting for the form-wide UpdateBindingSources that runs on OK.
        /// </summary>
        private void CboFarmType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }

        private void CboxShipper_DropDown(object sender, RoutedEventArgs e)
        {
            LoadShipper();
        }

        private void CboxShipper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }
        #endregion

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Mode 0 sends a create request; any other mode sends a modify request for the loaded
            // order.
            if (ActionMode == 0)
            {
                CreateSaleOrder();
            }
            else
            {
                ModifySaleOrder();
            }
        }

        /// <summary>
        /// Saves edits to an existing order. The checks run in order: form binding errors, then the
        /// buyer phone format when a phone is given, then a total weight above zero; the first
        /// failure returns, after an alert for the last two. The DTO carries the order id and every
        /// row's id. The OK button stays disabled until the service call returns.
        /// </summary>
        private void ModifySaleOrder()
        {
            // UpdateBindingSources pushes pending form edits into the model and returns the
            // validation errors; any error aborts the save here without a message of its own.
            List<ValidationError> errorList = GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
                return;

            var model = this.DataContext as SaleNetGarlicOrderVM;

            if (!string.IsNullOrWhiteSpace(model.BuyerPhone))
            {
                if (!CheckUtils.CheckPhone(model.BuyerPhone))
                {
                    SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                    return;
                }
            }
            // Total weight is the sum of the rows' TotalVolume. For example, two rows of 0 give 0,
            // so the save is refused.
            var totalSum = model.SaleNetGarlicOrderItemVmList.Sum(item => item.TotalVolume);
            if (totalSum <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总重量必须大于0"));
                return;
            }

            ModifyNetGarlicSaleOrderDto modifyNetGarlicSaleOrderDto = new ModifyNetGarlicSaleOrderDto();
            modifyNetGarlicSaleOrderDto.Id = model.Id;
            modifyNetGarlicSaleOrderDto.ShipperId = model.ShipperId;
            // The shipper name is looked up from the loaded list and is null if ShipperId matches
            // no entry.
            modifyNetGarlicSaleOrderDto.ShipperName = model.ShipperVMList.FirstOrDefault(svm => svm.Id == model.ShipperId)?.ShipperName;
            modifyNetGarlicSaleOrderDto.FarmTypeId = model.FarmTypeId;
            // The farm type name is read without a null check, so FarmTypeId is expected to match
            // an entry in FarmTypeVMList.
            modifyNetGarlicSaleOrderDto.FarmTypeName = model.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == model.FarmTypeId).Name;
            modifyNetGarlicSaleOrderDto.BuyerPhone = model.BuyerPhone;
            modifyNetGarlicSaleOrderDto.BuyerName = model.BuyerName;
            modifyNetGarlicSaleOrderDto.OrderTime = model.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");

            foreach (var item in model.SaleNetGarlicOrderItemVmList)
            {
                ModifyNetGarlicSaleOrderItemDto modifyNetGarlicSaleOrderItemDto = new ModifyNetGarlicSaleOrderItemDto();
                modifyNetGarlicSaleOrderItemDto.Id = item.Id;
                modifyNetGarlicSaleOrderItemDto.Amount = item.Amount;
                modifyNetGarlicSaleOrderItemDto.UnitPrice = item.UnitPrice;
                modifyNetGarlicSaleOrderItemDto.SingleVolume = item.UnitVolume;
                modifyNetGarlicSaleOrderItemDto.RemnantVolume = item.RemainVolume;
                modifyNetGarlicSaleOrderItemDto.SpecificationId = item.SpecificationId;
                modifyNetGarlicSaleOrderItemDto.SpecificationName = item.SpecificationName;

                modifyNetGarlicSaleOrderDto.NetGarlicSaleOrderItemList.Add(modifyNetGarlicSaleOrderItemDto);
            }

            // The button is disabled before the request and re-enabled inside DoExecute once the
            // service call returns, whatever its result.
            BtnOk.IsEnabled = false;
            Staffer staffer = new Staffer(this);
            // On success the dialog is closed first, and OkClick is raised afterwards.
            staffer.OnSuccess += ((control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                //自定义 ReFresh 东西
                OkClick?.Invoke(this);
            });
            staffer.DoExecute += ((o, d) =>
            {
                var service = ServiceFactory.GetSerivce<INetGarlicService>();
                var result = service.ModifySaleOrder(modifyNetGarlicSaleOrderDto);

                this.Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });

                d.FromBaseDto(result);
            });

            staffer.Start();
        }

        /// <summary>
        /// Creates a new order. It validates the bindings, requires a shipper id above zero, checks
        /// the phone when one is given, builds the create DTO including the serial number, then
        /// requires a positive total weight. On success it closes the dialog, stores the chosen
        /// shipper and farm type as JSON for the next new order, advances the stored serial number
        /// and raises OkClick.
        /// </summary>
        private void CreateSaleOrder()
        {
            List<ValidationError> errorList = GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
                return;

            var model = this.DataContext as SaleNetGarlicOrderVM;

            // The negated comparison rejects zero and negative ids, which covers the case where no
            // shipper is selected.
            if (!(model.ShipperId > 0))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个出售方"));
                return;
            }

            if (!string.IsNullOrWhiteSpace(model.BuyerPhone))
            {
                if (!CheckUtils.CheckPhone(model.BuyerPhone))
                {
                    SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                    return;
                }
            }


            CreateNetGarlicSaleOrderDto createNetGarlicSaleOrderDto = new CreateNetGarlicSaleOrderDto();
            createNetGarlicSaleOrderDto.ShipperId = model.ShipperId;
            createNetGarlicSaleOrderDto.ShipperName = model.ShipperVMList.FirstOrDefault(svm => svm.Id == model.ShipperId)?.ShipperName;
            createNetGarlicSaleOrderDto.FarmTypeId = model.FarmTypeId;
            createNetGarlicSaleOrderDto.FarmTypeName = model.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == model.FarmTypeId).Name;
            createNetGarlicSaleOrderDto.BuyerPhone = model.BuyerPhone;
            createNetGarlicSaleOrderDto.BuyerName = model.BuyerName;
            createNetGarlicSaleOrderDto.OrderTime = model.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            createNetGarlicSaleOrderDto.SerialNumber = model.SerialNumber;


            foreach (var item in model.SaleNetGarlicOrderItemVmList)
            {
                CreateNetGarlicSaleOrderItemDto createNetGarlicSaleOrderItemDto = new CreateNetGarlicSaleOrderItemDto();
                createNetGarlicSaleOrderItemDto.Amount = item.Amount;
                createNetGarlicSaleOrderItemDto.UnitPrice = item.UnitPrice;
                createNetGarlicSaleOrderItemDto.SingleVolume = item.UnitVolume;
                createNetGarlicSaleOrderItemDto.RemnantVolume = item.RemainVolume;
                createNetGarlicSaleOrderItemDto.SpecificationId = item.SpecificationId;
                createNetGarlicSaleOrderItemDto.SpecificationName = item.SpecificationName;

                createNetGarlicSaleOrderDto.NetGarlicSaleOrderItemList.Add(createNetGarlicSaleOrderItemDto);
            }

            // This check runs after the DTO has been built; a zero or negative sum stops the
            // create before any request is sent.
            var totalSum = model.SaleNetGarlicOrderItemVmList.Sum(item => item.TotalVolume);
            if (totalSum <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总重量必须大于0"));
                return;
            }

            // The shipper and farm type sent in the DTO are copied into new view models here, so
            // the success handler serializes exactly what was submitted.
            ShipperVM cacheShipperVm = new ShipperVM();
            cacheShipperVm.Id = createNetGarlicSaleOrderDto.ShipperId;
            cacheShipperVm.ShipperName = createNetGarlicSaleOrderDto.ShipperName;

            FarmTypeVM cacheFarmTypeVm = new FarmTypeVM();
            cacheFarmTypeVm.Id = createNetGarlicSaleOrderDto.FarmTypeId;
            cacheFarmTypeVm.Name = createNetGarlicSaleOrderDto.FarmTypeName;

            BtnOk.IsEnabled = false;
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += ((control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                var settingService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                // These entries are the defaults that InitialzeSpecAndContent reads when the next
                // new-order dialog opens.
                settingService.AddDataDictionary("cache_data_net_sale_last_shipper", JsonConvert.SerializeObject(cacheShipperVm));
                settingService.AddDataDictionary("cache_data_net_sale_last_farmer_type", JsonConvert.SerializeObject(cacheFarmTypeVm));


                var netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                // The serial number is advanced only after a successful create, so after a failed
                // create the next dialog shows the same number.
                netGarlicService.AddLatestSaleSerialNumber();

                OkClick?.Invoke(this);
            });
            staffer.DoExecute += ((o, d) =>
            {
                var service = ServiceFactory.GetSerivce<INetGarlicService>();
                var result = service.CreateSaleOrder(createNetGarlicSaleOrderDto);

                this.Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });

                d.FromBaseDto(result);
            });

            staffer.Start();
        }

        /// <summary>
        /// Makes Enter move editing down the current column and, from the last row, wrap to the top
        /// of the next editable column. The key is marked handled so the grid's own Enter handling
        /// does not run, and nothing moves when no cell is current.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (dataGrid.CurrentCell.Column == null)
                    return;
                var currentRowIndex = dataGrid.Items.IndexOf(dataGrid.CurrentItem);
                var currentColumnIndex = dataGrid.CurrentCell.Column.DisplayIndex;
                var rowIndex = currentRowIndex;
                var columnIndex = currentColumnIndex;
                
                // Example with 3 rows and columns 0 to 3, where column 1 is read-only: Enter at
                // row 2, column 0 goes to row 0, column 2. At row 2, column 3 the search runs past
                // the last column and wraps to column 0, the first editable one.
                if (currentRowIndex == dataGrid.Items.Count - 1)
                {
                    rowIndex = 0;

                    do
                    {
                        columnIndex++;

                    } while (columnIndex <= dataGrid.Columns.Count - 1 &&
                             dataGrid.Columns[columnIndex].IsReadOnly);

                    // When every column after the current one is read-only, the search restarts
                    // from the first editable column.
                    if (columnIndex >= dataGrid.Columns.Count)
                    {
                        for (int i = 0; i < dataGrid.Columns.Count; i++)
                        {
                            if (!dataGrid.Columns[i].IsReadOnly)
                            {
                                columnIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    rowIndex = currentRowIndex + 1;
                }

                // The target cell is made current, put into edit mode and added to the selection.
                dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[rowIndex],
                    dataGrid.Columns[columnIndex]);
                dataGrid.BeginEdit();
                dataGrid.SelectedCells.Add(dataGrid.CurrentCell);
            }
        }

        /// <summary>
        /// Prints the order, adding the enterprise card zone when the card's Targets contain
        /// "NET_RAW_SALE". The card is read from the "cache_data_enterprise_card" entry. When that
        /// entry is absent the card is fetched through a Staffer, saved to the entry on success,
        /// and printing goes through Dispatcher.Invoke. A failed fetch still prints, just without
        /// the card.
        /// </summary>
        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            // Pending form edits are pushed into the model before printing; any validation errors
            // returned here do not stop the print.
            GridForm.UpdateBindingSources();
            var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();

            var cardDtoJsonStr = dataDictionaryService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            EnterpriseCardDto enterpriseCardDto = null;
            // A blank entry counts as having no cached card, which leads to the service fetch.
            if (!string.IsNullOrWhiteSpace(cardDtoJsonStr))
            {
                enterpriseCardDto = JsonConvert.DeserializeObject<EnterpriseCardDto>(cardDtoJsonStr);
            }

            if (enterpriseCardDto == null)
            {
                Staffer staffer = new Staffer(this);
                staffer.DoExecute += ((o, d) =>
                {
                    var service = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    enterpriseCardDto = service.GetEnterpriseCard();
                    if (enterpriseCardDto.Flag)
                    {

                        if (enterpriseCardDto.Targets != null &&
                            enterpriseCardDto.Targets.Contains("NET_RAW_SALE"))
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                Print((printer, boundary) =>
                                {
                                    printer.AddPaintZone(
                                        PrinterHelper.GetBizCardPaintZone(printer, enterpriseCardDto));
                                });
                            });
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                Print();
                            });
                        }


                        // The card is cached only after a successful fetch, so later prints skip
                        // the service call.
                        dataDictionaryService.AddDataDictionary("cache_data_enterprise_card",
                            JsonConvert.SerializeObject(enterpriseCardDto));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Print();
                        });
                    }

                    d.FromBaseDto(enterpriseCardDto);
                });
                
                staffer.Start();
            }
            else
            {
                if (enterpriseCardDto.Targets != null &&
                    enterpriseCardDto.Targets.Contains("NET_RAW_SALE"))
                {
                    Print((printer, boundary) =>
                    {
                        printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, enterpriseCardDto));
                    });
                }
                else
                {
                    Print();
                }
            }
        }

        /// <summary>
        /// Builds the printout from the view model and sends it. The output is a header row, a
        /// column header row, one row per order item, one row per sum item, and then an optional
        /// extra zone from extPrinterAction. It stops with an alert when no printer name is set or
        /// the printer type is not above zero.
        /// </summary>
        public void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            SaleNetGarlicOrderVM saleNetGarlicOrderVM = this.DataContext as SaleNetGarlicOrderVM;
            var commonService = ServiceFactory.GetSerivce<ICommonService>();
            var localPrinterInfoDto = commonService.GetLocalPrinter();

            if (string.IsNullOrWhiteSpace(localPrinterInfoDto.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }

            if (localPrinterInfoDto.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }

            string printerName = localPrinterInfoDto.PrinterName;
            int printerType = localPrinterInfoDto.PrinterType;

            var farmType = saleNetGarlicOrderVM.FarmTypeVMList.FirstOrDefault(vm => vm.Id == saleNetGarlicOrderVM.FarmTypeId);

            // The stored printer type is cast directly to PaperWidth to choose the printer layout.
            Printer printer =
                PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;
            printer.PaperActualWidth = 840;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // The number of copies comes from the local printer settings, narrowed to short.
            printer.PageCount = (short)localPrinterInfoDto.PageCount;

            // A single boundary is shared by every text cell on the page.
            Boundary boundary = new Boundary(0, 3, 0, 3);

            printer.PrintText($"买货方：{CommonUtils.LimitString(saleNetGarlicOrderVM.BuyerName, 6)} {saleNetGarlicOrderVM.BuyerPhone}", "2.3*", boundary, Align.Left);
            // The title joins the company name, the selected farm type's name when one matches,
            // and 出售单; when no farm type matches, a single space is used in its place.
            printer.PrintText($"{CommonUtils.LimitString(saleNetGarlicOrderVM.CompanyName, 15)}{(farmType != null ? (" " + farmType.Name) : " ")}出售单", "auto", boundary);
            printer.PrintText($"{saleNetGarlicOrderVM.OrderTime.ToString("yyyy-MM-dd")}", "1.5*", boundary);
            printer.PrintText(saleNetGarlicOrderVM.SerialNumber, "0.8*", boundary, Align.Right);
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();

            // The table has seven columns: specification, unit price, piece count, weight per
            // piece, remnant, total weight and total amount, with a vertical line before and after
            // each cell.
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("规格", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("单价", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("件数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("每件重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("零头", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总金额", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();

            foreach (var item in saleNetGarlicOrderVM.SaleNetGarlicOrderItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.UnitPrice)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.Amount)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.UnitVolume)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.RemainVolume)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.TotalVolume)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.Money)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // Sum rows reuse the item layout but print a blank in the weight-per-piece column.
            foreach (var item in saleNetGarlicOrderVM.SumItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.UnitPrice)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.Amount)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($" ", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.RemainVolume)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.TotalVolume)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText($"{Convert.ToString(item.Money)}", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // The extra zone is added after both tables and before Start, so it is drawn below
            // them.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }

            // Errors thrown by Start are shown in an alert instead of propagating to the click
            // handler.
            try
            {
                printer.Start();
            }
            catch (Exception exception)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + exception.Message));
            }
        }

        /// <summary>
        /// When the editing text box loads, it takes keyboard focus and its whole text is selected,
        /// so typing replaces the old value.
        /// </summary>
        private void DataGridEditingTextStyleEx_OnLoaded(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            Keyboard.Focus(t);
            t.CaretIndex = t.Text.Length;
            t.SelectAll();
        }
    }
}
