/*
 * Runs a WPF dialog for creating or editing a raw garlic sale order and for printing it. The
 * constructor you use sets ActionMode, and ActionMode decides two things. On load, the dialog
 * either fills a blank order or fetches an existing one by id. On save, it either creates or
 * modifies the order. Each server call runs inside a Staffer DoExecute handler, which writes to
 * the SaleRawGarlicOrderVM held in DataContext through Dispatcher.Invoke and reports its outcome
 * with FromBaseDto. After a successful create, the chosen shipper and farm type are stored as JSON
 * in the data dictionary, and the next blank order reads them back to preselect those choices.
 * Printing builds a landscape table from the same view model, and an enterprise card section may
 * be added to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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

namespace Syteria.Pages.Purchase.RawGarlic
{
    public partial class SaleRawGarlicOrderDialog : UserControl
    {
        /// <summary>
        /// Selects the dialog's behaviour: 0 means create a new order and 1 means edit the order in
        /// orderId. UserControl_Loaded and BtnSave_Click both branch on this value, so changing it
        /// after construction changes both the load path and the save path.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        /// <summary>
        /// Id of the order to edit. It is set only by the one-argument constructor and is read only
        /// when ActionMode is 1.
        /// </summary>
        private long orderId;

        /// <summary>
        /// Becomes true on the first Loaded event. The selection and text change handlers below
        /// push their values to the binding source only after that, so control changes made before
        /// the dialog has loaded are not written back.
        /// </summary>
        private bool controlInitalized = false;

        /// <summary>
        /// Create mode: no order id is needed, and UserControl_Loaded will fill in defaults and one
        /// empty row per specification.
        /// </summary>
        public SaleRawGarlicOrderDialog()
        {
            ActionMode = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Edit mode: the given id is fetched by LoadPurchaserOder when the control loads.
        /// </summary>
        public SaleRawGarlicOrderDialog(long orderId)
        {
            ActionMode = 1;
            this.orderId = orderId;
            InitializeComponent();
        }

        /// <summary>
        /// Raised after a successful save, once the dialog has been closed. Subscribers can use it
        /// to refresh their own order lists.
        /// </summary>
        public event Action<SaleRawGarlicOrderDialog> OkClick;
        public event Action<SaleRawGarlicOrderDialog> CancelClick;

        /// <summary>
        /// Static field, so it is shared by every instance of the dialog.
        /// </summary>
        private static long CacheShipperId = -1;

        /// <summary>
        /// Closes the host dialog before raising CancelClick, so a handler for that event runs
        /// after the dialog is gone.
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
        /// Routes the save by ActionMode. Both save paths validate and then submit asynchronously
        /// through a Staffer.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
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
        /// Starts the loading for the current mode. Both load methods return after calling
        /// Staffer.Start, so the flag set below is set regardless of whether the fetched data has
        /// arrived yet.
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
        }

        /// <summary>
        /// Reloads the farm type list from the server each time the drop-down opens.
        /// </summary>
        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            LoadFarmType();
        }

        /// <summary>
        /// Reloads the shipper list from the server each time the drop-down opens.
        /// </summary>
        private void CboxShipper_DropDown(object sender, RoutedEventArgs e)
        {
            LoadShipper();
        }

        /// <summary>
        /// Pushes the combo box's current value into its bound sources, which lets validation and
        /// the view model react immediately instead of waiting for the default update trigger.
        /// </summary>
        private void CboxShipper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }

        private void CboxShipperTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as ComboBox).UpdateBindingSources();
        }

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

        /// <summary>
        /// Create path. It runs form validation, then the phone, total weight and
        /// single-specification checks, builds a CreateRawGarlicSaleOrderDto from the view model,
        /// and submits it. Any failed check returns before BtnOk is disabled or a request is sent.
        /// </summary>
        private void CreateSaleOrder()
        {
            // UpdateBindingSources on the form grid returns the validation errors. Any error stops
            // the save here and leaves the bound controls to show the messages.
            var validateErrors = GridForm.UpdateBindingSources();
            if (validateErrors.Count > 0)
            {
                return;
            }
            var vm = this.DataContext as SaleRawGarlicOrderVM;

            // The phone number is optional. It is checked only when it is not blank, so an empty
            // value passes.
            if (!string.IsNullOrWhiteSpace(vm.BuyerPhone) && !CheckUtils.CheckPhone(vm.BuyerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }
            var service = ServiceFactory.GetSerivce<IRawGarlicService>();
            var dto = new CreateRawGarlicSaleOrderDto();
            // ShipperId and FarmTypeId are nullable. Their names are looked up in the loaded lists
            // so the request carries both the id and the display name.
            dto.ShipperId = vm.ShipperId.Value;
            dto.ShipperName = vm.ShipperVMList.FirstOrDefault(svm => svm.Id == vm.ShipperId.Value).ShipperName;
            dto.FarmTypeId = vm.FarmTypeId.Value;
            dto.FarmTypeName = vm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == vm.FarmTypeId.Value).Name;
            dto.BuyerPhone = vm.BuyerPhone;
            dto.BuyerName = vm.BuyerName;
            // The order time is sent as a text string in the yyyy-MM-dd HH:mm:ss format, for
            // example 2020-03-05 14:07:00. LoadPurchaserOder reads it back with DateTime.Parse.
            dto.OrderTime = vm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            dto.SerialNumber = vm.SerialNumber;
            // Every row becomes a request item, including rows left at zero. There is one row for
            // each specification loaded by InitialzeSpecAndContent.
            foreach (var orderItemVm in vm.SaleRawGarlicOrderItemVmList)
            {
                var createRawGarlicSaleOrderItemDto = new CreateRawGarlicSaleOrderItemDto();
                createRawGarlicSaleOrderItemDto.RoughVolume = orderItemVm.RoughVolume;
                createRawGarlicSaleOrderItemDto.UnitPrice = orderItemVm.UnitPrice;
                createRawGarlicSaleOrderItemDto.TareVolume = orderItemVm.TareVolume;
                createRawGarlicSaleOrderItemDto.NetVolume = orderItemVm.NetVolume;
                createRawGarlicSaleOrderItemDto.SpecificationId = orderItemVm.SpecificationId;
                createRawGarlicSaleOrderItemDto.SpecificationName = orderItemVm.SpecificationName;
                createRawGarlicSaleOrderItemDto.PoundBottom = orderItemVm.PoundBottom;
                dto.RawGarlicSaleOrderItemList.Add(createRawGarlicSaleOrderItemDto);
            }
            // The sum of net volume across all rows must be positive. For example, rows with net
            // volumes 0, 0 and 0 give a sum of 0, so an alert is shown and nothing is sent.
            var sum = vm.SaleRawGarlicOrderItemVmList.Sum(item => item.NetVolume);
            if (sum <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总净量必须大于0"));
                return;
            }

            // Counts the rows in which any of tare, rough or net volume is above zero. For
            // example, one row with net 100 and another with rough 50 give a count of 2, which is
            // rejected because only one specification may be filled in per order.
            var count = vm.SaleRawGarlicOrderItemVmList.Count(item => (item.TareVolume > 0 || item.RoughVolume > 0) || item.NetVolume > 0);
            if (count > 1)
            {
                SyteriaDialogHost.Show(new AlertBox("原皮开票每次只能填写一个规格。"));
                return;
            }
            // Snapshots of the chosen shipper and farm type, built before the request. After a
            // successful create they are serialized into the data dictionary so the next new order
            // can preselect them.
            var cacheShipperVm = new ShipperVM()
            {
                Id = dto.ShipperId,
                ShipperName = dto.ShipperName
            };
            var cacheFarmTypeVm = new FarmTypeVM()
            {
                Id = dto.FarmTypeId,
                Name = dto.FarmTypeName
            };

            // Disables OK to block a second submit while the request is in flight. The DoExecute
            // handler turns it back on through the dispatcher once the service call returns,
            // whatever the result.
            BtnOk.IsEnabled = false;
            var sataffer = new Staffer(this);
            sataffer.DoExecute += (o, d) =>
            {
                BaseDto baseDto = service.CreateSaleOrder(dto);
                this.Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });
                // FromBaseDto hands the service result to the Staffer. Going by the handlers
                // attached here, OnSuccess follows only when that result counts as success.
                d.FromBaseDto(baseDto);
            };
            // On success the dialog closes first. Then the last shipper and farm type are cached
            // under fixed dictionary keys, the service is told to move the sale serial number on,
            // and OkClick is raised.
            sataffer.OnSuccess += (control, dto1) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                var ds = ServiceFactory.GetSerivce<IDataDictionaryService>();
                ds.AddDataDictionary("cache_data_raw_sale_last_shipper", Newtonsoft.Json.JsonConvert.SerializeObject(cacheShipperVm));
                ds.AddDataDictionary("cache_data_raw_sale_last_farmer_type", Newtonsoft.Json.JsonConvert.SerializeObject(cacheFarmTypeVm));
                service.AddLatestSaleSerialNumber();
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            sataffer.Start();
        }

        /// <summary>
        /// Edit path. It runs the same validation, phone, total weight and single-specification
        /// checks as CreateSaleOrder, in a slightly different order relative to building the
        /// request. It then sends a ModifyRawGarlicSaleOrderDto carrying the order id and each
        /// item's id, so the server can match existing rows.
        /// </summary>
        private void ModifySaleOrder()
        {
            var validateErrors = GridForm.UpdateBindingSources();
            if (validateErrors.Count > 0)
            {
                return;
            }
            var vm = this.DataContext as SaleRawGarlicOrderVM;

            if (!string.IsNullOrWhiteSpace(vm.BuyerPhone) && !CheckUtils.CheckPhone(vm.BuyerPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }
            var sum = vm.SaleRawGarlicOrderItemVmList.Sum(item => item.NetVolume);
            if (sum <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("总净量必须大于0"));
                return;
            }

            var count = vm.SaleRawGarlicOrderItemVmList.Count(item => (item.TareVolume > 0 || item.RoughVolume > 0) || item.NetVolume > 0);
            if (count > 1)
            {
                SyteriaDialogHost.Show(new AlertBox("原皮开票每次只能填写一个规格。"));
                return;
            }

            ModifyRawGarlicSaleOrderDto dto = new ModifyRawGarlicSaleOrderDto();
            dto.Id = vm.Id;
            // The nullable ids are passed through unchanged, and the shipper name lookup uses a
            // null-conditional access.
            dto.ShipperId = vm.ShipperId;
            dto.ShipperName = vm.ShipperVMList.FirstOrDefault(svm => svm.Id == vm.ShipperId)?.ShipperName;
            dto.FarmTypeId = vm.FarmTypeId;
            dto.FarmTypeName = vm.FarmTypeVMList.FirstOrDefault(ftv => ftv.Id == vm.FarmTypeId).Name;
            dto.BuyerPhone = vm.BuyerPhone;
            dto.BuyerName = vm.BuyerName;
            // Uses the same time string format as the create path.
            dto.OrderTime = vm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (var orderItemVm in vm.SaleRawGarlicOrderItemVmList)
            {
                var createRawGarlicSaleOrderItemDto = new ModifyRawGarlicSaleOrderItemDto();
                // Each item id comes from the loaded order detail, which ties the edited row back
                // to the stored row.
                createRawGarlicSaleOrderItemDto.Id = orderItemVm.Id;
                createRawGarlicSaleOrderItemDto.UnitPrice = orderItemVm.UnitPrice;
                createRawGarlicSaleOrderItemDto.RoughVolume = orderItemVm.RoughVolume;
                createRawGarlicSaleOrderItemDto.TareVolume = orderItemVm.TareVolume;
                createRawGarlicSaleOrderItemDto.NetVolume = orderItemVm.NetVolume;
                createRawGarlicSaleOrderItemDto.SpecificationId = orderItemVm.SpecificationId;
                createRawGarlicSaleOrderItemDto.SpecificationName = orderItemVm.SpecificationName;
                createRawGarlicSaleOrderItemDto.PoundBottom = orderItemVm.PoundBottom;
                dto.RawGarlicSaleOrderItemList.Add(createRawGarlicSaleOrderItemDto);
            }

            // Disables OK for the duration of the request. It is turned back on inside DoExecute
            // after ModifySaleOrder returns.
            BtnOk.IsEnabled = false;

            var sataffer = new Staffer(this);
            sataffer.DoExecute += (o, d) =>
            {

                IRawGarlicService serivce = ServiceFactory.GetSerivce<IRawGarlicService>();
                BaseDto baseDto = serivce.ModifySaleOrder(dto);
                this.Dispatcher.Invoke(() =>
                {
                    BtnOk.IsEnabled = true;
                });
                d.FromBaseDto(baseDto);
            };
            // On a successful edit the dialog only closes and raises OkClick. It does not touch
            // the cached last shipper and farm type or the serial number.
            sataffer.OnSuccess += (control, dto1) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            sataffer.Start();
        }

        /// <summary>
        /// Prepares a blank order in a fixed sequence: farm types, shippers, the next serial
        /// number, the cached last choices, the account type, the company info and finally the
        /// specifications. A failure at any of these steps reports that step's result through
        /// FromBaseDto and stops, so the later steps never run.
        /// </summary>
        private void InitialzeSpecAndContent()
        {
            var vm = this.DataContext as SaleRawGarlicOrderVM;

            var sataffer = new Staffer(this);
            sataffer.DoExecute += (o, d) =>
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
                    // The list is cleared before it is refilled. The first farm type becomes the
                    // default selection, and a cached farm type applied further down may replace
                    // it.
                    vm.FarmTypeVMList.Clear();
                    foreach (var farmTypeDto in farmTypeDtoList)
                    {
                        var vv = new FarmTypeVM()
                        {
                            Id = farmTypeDto.Id,
                            Name = farmTypeDto.Name
                        };
                        vm.FarmTypeVMList.Add(vv);
                    }
                    var item = vm.FarmTypeVMList.FirstOrDefault();
                    if (item != null)
                    {
                        vm.FarmTypeId = item.Id;
                    }
                });

                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();

                var shipperDtoList = shipperService.GetShippers();

                if (!shipperDtoList.Flag)
                {
                    d.FromBaseDto(shipperDtoList);
                    return;
                }

                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                var latestsn = rawGarlicService.GetLatestSaleSerialNumber();

                // The serial number suggested for a new order comes from the service. After a
                // successful create, AddLatestSaleSerialNumber moves it on.
                vm.SerialNumber = latestsn.DataValue;

                var dds = ServiceFactory.GetSerivce<IDataDictionaryService>();

                // These keys are the same ones CreateSaleOrder writes on success. A blank value
                // means no earlier sale has been cached, and the matching variable then stays
                // null.
                var lastShippertext = dds.GetDataDictionaryValueByName("cache_data_raw_sale_last_shipper");
                var lastFarmerTypetext = dds.GetDataDictionaryValueByName("cache_data_raw_sale_last_farmer_type");

                ShipperVM lastShipper = null;
                FarmTypeVM lastFarmerType = null;

                if (!string.IsNullOrWhiteSpace(lastShippertext))
                {
                    lastShipper = Newtonsoft.Json.JsonConvert.DeserializeObject<ShipperVM>(lastShippertext);
                }
                if (!string.IsNullOrWhiteSpace(lastFarmerTypetext))
                {
                    lastFarmerType = Newtonsoft.Json.JsonConvert.DeserializeObject<FarmTypeVM>(lastFarmerTypetext);
                }

                this.Dispatcher.Invoke(() =>
                {
                    foreach (var dto in shipperDtoList)
                    {
                        var sv = new ShipperVM();
                        sv.Id = dto.Id;
                        sv.ShipperName = dto.Name;
                        vm.ShipperVMList.Add(sv);
                    }
                    // Shipper choice: the cached shipper is used if its id is still in the freshly
                    // loaded list, otherwise the first shipper is used. For example, with cached
                    // id 7 and loaded ids 3 and 5, shipper 3 is selected. If the list is empty,
                    // ShipperId is left unchanged.
                    var vmitem = default(ShipperVM);
                    if (lastShipper != null)
                    {
                        vmitem = vm.ShipperVMList.FirstOrDefault(s => s.Id == lastShipper.Id);
                    }
                    if (vmitem == null)
                    {
                        vmitem = vm.ShipperVMList.FirstOrDefault();
                    }
                    if (vmitem != null)
                    {
                        vm.ShipperId = vmitem.Id;
                    }
                    // A cached farm type id is applied as it is, without checking that it is
                    // present in FarmTypeVMList.
                    if (lastFarmerType != null)
                    {
                        vm.FarmTypeId = lastFarmerType.Id;
                    }
                });


                var accountTypeDto = commonService.GetCurrentAccountType();
                if (!accountTypeDto.Flag)
                {
                    d.FromBaseDto(accountTypeDto);
                    return;
                }
                var accountType = accountTypeDto.DataValue;
                IPurchaserService pService = ServiceFactory.GetSerivce<IPurchaserService>();
                var companyDto = pService.GetPurchaserCompanyInfo();
                if (!companyDto.Flag)
                {
                    d.FromBaseDto(companyDto);
                    return;
                }
                var companyName = companyDto.CompanyName;

                RemoteCollection<SpecificationDto> specificationDtoList = commonService.GetCurrentRawGarlicSpec();

                // No specifications means there are no rows to enter, so loading stops here and
                // the specification result is reported.
                if (specificationDtoList.Count <= 0)
                {
                    d.FromBaseDto(specificationDtoList);
                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    vm.CompanyName = companyName;
                    vm.AccountType = accountType;
                    // Adds one empty item row per specification. Each row holds a reference to the
                    // parent view model, passed in its constructor.
                    foreach (var specificationDto in specificationDtoList)
                    {
                        var addSaleRawGarlicOrderItemVm = new SaleRawGarlicOrderItemVM(vm);
                        addSaleRawGarlicOrderItemVm.SpecificationId = specificationDto.SpecificationId;
                        addSaleRawGarlicOrderItemVm.SpecificationName = specificationDto.SpecificationName;
                        vm.SaleRawGarlicOrderItemVmList.Add(addSaleRawGarlicOrderItemVm);
                    }
                });
                d.FromBaseDto(specificationDtoList);
            };
            sataffer.Start();
        }

        /// <summary>
        /// Edit-mode load. It fills the farm type and shipper lists without choosing defaults,
        /// fetches the company info and the order detail, then copies the stored header and items
        /// into the view model. Because the lists are filled before the order's ids are assigned,
        /// the combo boxes can match the stored shipper and farm type.
        /// </summary>
        private void LoadPurchaserOder(long orderId)
        {
            var vm = this.DataContext as SaleRawGarlicOrderVM;

            var sataffer = new Staffer(this);
            sataffer.DoExecute += (o, d) =>
            {
                ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
                var farmTypeDtoList = commonService.GetFarmTypes();
                if (!farmTypeDtoList.Flag)
                {
                    d.FromBaseDto(farmTypeDtoList);
                    return;
                }
                // Unlike the create path, no default farm type is chosen here. The stored order
                // supplies FarmTypeId further down.
                this.Dispatcher.Invoke(() =>
                {
                    vm.FarmTypeVMList.Clear();
                    foreach (var farmTypeDto in farmTypeDtoList)
                    {
                        var vv = new FarmTypeVM()
                        {
                            Id = farmTypeDto.Id,
                            Name = farmTypeDto.Name
                        };
                        vm.FarmTypeVMList.Add(vv);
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
                    foreach (var dto in shipperDtoList)
                    {
                        var sv = new ShipperVM();
                        sv.Id = dto.Id;
                        sv.ShipperName = dto.Name;
                        vm.ShipperVMList.Add(sv);
                    }
                });



                IPurchaserService pService = ServiceFactory.GetSerivce<IPurchaserService>();
                var companyDto = pService.GetPurchaserCompanyInfo();
                if (!companyDto.Flag)
                {
                    d.FromBaseDto(companyDto);
                    return;
                }
                var companyName = companyDto.CompanyName;
                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                // The order detail is fetched after the lookup lists, and a failure here stops
                // loading.
                var psodto = rawGarlicService.GetSaleOrderDetail(orderId);
                if (!psodto.Flag)
                {
                    d.FromBaseDto(psodto);
                    return;
                }

                this.Dispatcher.Invoke(() =>
                {
                    vm.CompanyName = companyName;
                    vm.Id = psodto.Id;
                    vm.FarmTypeId = psodto.FarmTypeId;
                    vm.ShipperId = psodto.ShipperId;
                    vm.BuyerPhone = psodto.BuyerPhone;
                    vm.BuyerName = psodto.BuyerName;
                    // Parses the time string stored with the order, in the format the save paths
                    // write.
                    vm.OrderTime = DateTime.Parse(psodto.OrderTime);
                    vm.SerialNumber = psodto.SerialNumber;
                    // Existing rows are cleared so that only the stored items are shown.
                    vm.SaleRawGarlicOrderItemVmList.Clear();
                    foreach (var dto in psodto.RawGarlicSaleOrderItemList)
                    {
                        var addSaleRawGarlicOrderItemVm = new SaleRawGarlicOrderItemVM(vm);
                        // IsCalculate is false while the stored figures, including Money and
                        // TonNumber, are copied in. It is set back to true only after the item has
                        // been added to the list.
                        addSaleRawGarlicOrderItemVm.IsCalculate = false;
                        addSaleRawGarlicOrderItemVm.Id = dto.Id;
                        addSaleRawGarlicOrderItemVm.UnitPrice = dto.UnitPrice;
                        addSaleRawGarlicOrderItemVm.RoughVolume = dto.RoughVolume;
                        addSaleRawGarlicOrderItemVm.TareVolume = dto.TareVolume;
                        addSaleRawGarlicOrderItemVm.NetVolume = dto.NetVolume;
                        addSaleRawGarlicOrderItemVm.Money = dto.Price;
                        addSaleRawGarlicOrderItemVm.TonNumber = dto.TonNumber;
                        addSaleRawGarlicOrderItemVm.SpecificationId = dto.SpecificationId;
                        addSaleRawGarlicOrderItemVm.SpecificationName = dto.SpecificationName;
                        addSaleRawGarlicOrderItemVm.PoundBottom = dto.PoundBottom;
                        vm.SaleRawGarlicOrderItemVmList.Add(addSaleRawGarlicOrderItemVm);
                        addSaleRawGarlicOrderItemVm.IsCalculate = true;
                    }
                    // Recomputes the totals once, after all stored items are in place.
                    vm.RefreshSum();
                });

                d.FromBaseDto(psodto);
            };
            sataffer.Start();
        }

        /// <summary>
        /// Refreshes the farm type list. It may be called from any thread because each view model
        /// access goes through Dispatcher.Invoke. The list is cleared before the request, so if the
        /// call fails or returns no items the drop-down stays empty.
        /// </summary>
        private void LoadFarmType()
        {
            SaleRawGarlicOrderVM vm = null;
            this.Dispatcher.Invoke(() =>
            {
                vm = this.DataContext as SaleRawGarlicOrderVM;
                vm.FarmTypeVMList.Clear();
            });
            ICommonService service = ServiceFactory.GetSerivce<ICommonService>();
            var dtoList = service.GetFarmTypes();
            // Refills the list only when the call reports success and returned at least one item.
            if (dtoList.Flag && dtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    vm.FarmTypeVMList.Clear();
                    foreach (var dto in dtoList)
                    {
                        var sv = new FarmTypeVM();
                        sv.Id = dto.Id;
                        sv.Name = dto.Name;
                        if (vm != null)
                            vm.FarmTypeVMList.Add(sv);
                    }
                });
            }
        }

        /// <summary>
        /// Refreshes the shipper list. Unlike LoadFarmType, it clears the list only after a
        /// successful call, so a failed request leaves the previous shippers in place.
        /// </summary>
        private void LoadShipper()
        {
            SaleRawGarlicOrderVM vm = null;
            this.Dispatcher.Invoke(() =>
            {
                vm = this.DataContext as SaleRawGarlicOrderVM;
            });
            IShipperService service = ServiceFactory.GetSerivce<IShipperService>();
            var shipperDtoList = service.GetShippers();

            if (shipperDtoList.Flag)
            {
                this.Dispatcher.Invoke(() =>
                {
                    vm.ShipperVMList.Clear();
                    foreach (var dto in shipperDtoList)
                    {
                        var sv = new ShipperVM();
                        sv.Id = dto.Id;
                        sv.ShipperName = dto.Name;
                        vm.ShipperVMList.Add(sv);
                    }
                });
            }
        }

        /// <summary>
        /// Fills ShipperVMTimeList from the shipper service. The list is cleared first and refilled
        /// only when at least one shipper comes back.
        /// </summary>
        private void LoadShipperTime()
        {
            SaleRawGarlicOrderVM vm = null;
            this.Dispatcher.Invoke(() =>
            {
                vm = this.DataContext as SaleRawGarlicOrderVM;
                vm.ShipperVMTimeList.Clear();
            });
            IShipperService service = ServiceFactory.GetSerivce<IShipperService>();
            var shipperDtoList = service.GetShippers();

            if (shipperDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    foreach (var dto in shipperDtoList)
                    {
                        var sv = new ShipperVM();
                        sv.Id = dto.Id;
                        sv.ShipperName = dto.Name;
                        vm.ShipperVMTimeList.Add(sv);
                    }
                });
            }
        }

        /// <summary>
        /// Makes Enter move the edit cursor through the grid. It moves down one row. From the last
        /// row it jumps back to row 0 and moves to the next column that is not read-only, wrapping
        /// round to the first editable column.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (e.Key == Key.Return)
            {
                // The key is marked handled before any checks, so Enter never reaches the grid's
                // own handling, even when no cell is current.
                e.Handled = true;

                if (dg.CurrentCell.Column == null)
                    return;
                int rowindex = dg.Items.IndexOf(dg.CurrentItem);
                int colindex = dg.CurrentCell.Column.DisplayIndex;

                int nextrow = rowindex;
                int nextcol = colindex;
                // Example with 3 rows and 5 columns, where columns 0 and 2 are read-only. From row
                // 2, column 3, the move goes to row 0, column 4. From row 2, column 4, the next
                // column would be 5, which is past the end, so the scan below picks column 1. From
                // row 0, column 1, the move goes to row 1, column 1.
                if (rowindex == (dg.Items.Count - 1))
                {
                    nextrow = 0;
                    do
                    {
                        nextcol++;
                    }
                    while ((nextcol <= dg.Columns.Count - 1) && dg.Columns[nextcol].IsReadOnly);

                    // Past the last column, the scan restarts from the left and takes the first
                    // editable column.
                    if (nextcol >= dg.Columns.Count)
                    {
                        for (int i = 0; i < dg.Columns.Count; i++)
                        {
                            if (dg.Columns[i].IsReadOnly == false)
                            {
                                nextcol = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    nextrow = rowindex + 1;
                }


                // Sets the new current cell, opens it for editing and adds it to the selected
                // cells.
                dg.CurrentCell = new DataGridCellInfo(dg.Items[nextrow], dg.Columns[nextcol]);
                dg.BeginEdit();
                dg.SelectedCells.Add(dg.CurrentCell);
            }
        }

        /// <summary>
        /// Prints the order, adding an enterprise card section when the card's Targets contain
        /// NET_RAW_SALE. The card is read from the data dictionary cache first. Only when the cache
        /// is empty, or cannot be deserialized into a card, is the card fetched through a Staffer.
        /// </summary>
        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            
            var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
            var text = dataDictionaryService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            EnterpriseCardDto enterpriseCardDto = null;
            if (!string.IsNullOrWhiteSpace(text))
            {
                enterpriseCardDto = Newtonsoft.Json.JsonConvert.DeserializeObject<EnterpriseCardDto>(text);
            }
            // Cache miss: the card is fetched from the service and printing is sent to the
            // dispatcher. If the card request fails, the order is still printed without the card.
            if (enterpriseCardDto == null)
            {
                var sataffer = new Staffer(this);
                sataffer.DoExecute += (o, d) =>
                {
                    IEnterpriseCardService service = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    enterpriseCardDto = service.GetEnterpriseCard();
                    if (enterpriseCardDto.Flag)
                    {
                        if (enterpriseCardDto.Targets != null && enterpriseCardDto.Targets.Contains("NET_RAW_SALE"))
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                Print((printer, boundary) =>
                                {
                                    printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, enterpriseCardDto));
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
                        // Only a successfully fetched card is written back to the cache, so a
                        // later print can use it without calling the service.
                        dataDictionaryService.AddDataDictionary("cache_data_enterprise_card", Newtonsoft.Json.JsonConvert.SerializeObject(enterpriseCardDto));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Print();
                        });
                    }
                    d.FromBaseDto(enterpriseCardDto);
                };
                sataffer.Start();
            }
            else
            {
                if (enterpriseCardDto.Targets != null && enterpriseCardDto.Targets.Contains("NET_RAW_SALE"))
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
        /// Lays out the printed order in four parts: a header line, a column header row, one row
        /// per item, and then the rows from SumOrderItemVmList. After that it runs the optional
        /// extra action and starts the job. It stops with an alert, before any layout, if no
        /// printer name or printer type is configured.
        /// </summary>
        private void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            var vm = this.DataContext as SaleRawGarlicOrderVM;
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            var printerDto = commonService.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(printerDto.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            // A printer type of zero or below counts as not set. A positive value is cast to
            // PaperWidth below.
            if (printerDto.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            var printerName = printerDto.PrinterName;
            var printerType = printerDto.PrinterType;
            // Finds the farm type name for the header. If no farm type matches, the title uses a
            // single space in place of the name.
            var farmType = vm.FarmTypeVMList.FirstOrDefault(vm1 => vm1.Id == vm.FarmTypeId.GetValueOrDefault());
            var printer = PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType); ;
            printer.PrintDocument.DefaultPageSettings.Landscape = true;
            printer.PaperActualWidth = 840;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // The copy count comes from the local printer settings and is narrowed to a short.
            printer.PageCount = (short)printerDto.PageCount;
            var boundary = new Boundary(0, 3, 0, 3);
            // The width strings passed to PrintText share out each row's width among its cells.
            // The header line holds buyer, company title, date and serial number.
            printer.PrintText("买货方：" + CommonUtils.LimitString(vm.BuyerName, 6) + vm.BuyerPhone, "3*", boundary, Align.Left);
            printer.PrintText(CommonUtils.LimitString(vm.CompanyName, 15) + (farmType != null ? " " + farmType.Name : " ") + "出售单", "auto", boundary);
            printer.PrintText(vm.OrderTime.ToString("yyyy-MM-dd") + "", "1.8*", boundary);
            printer.PrintText(vm.SerialNumber, "1.2*", boundary, Align.Right);
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            // Header cells for the eight columns, each cell bounded by vertical lines. The item
            // and sum rows below print their cells in the same order.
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
            // Each item row prints the item's properties in header order through Convert.ToString,
            // and a horizontal rule is drawn under it.
            foreach (var item in vm.SaleRawGarlicOrderItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.UnitPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.RoughVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TareVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.PoundBottom), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.NetVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TonNumber), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Money), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // The sum rows use the same columns, but the pound bottom cell is printed empty.
            foreach (var item in vm.SumOrderItemVmList)
            {

                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(item.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.UnitPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.RoughVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TareVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.NetVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.TonNumber), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(item.Money), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }
            // Runs after the table so any extra zone, such as the enterprise card, is laid out
            // below the totals.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }
            // A failure when starting the print job is shown as an alert with the exception
            // message instead of being thrown to the caller.
            try
            {
                printer.Start();
            }
            catch (Exception e)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + e.Message));
            }
        }

        /// <summary>
        /// When a grid cell's editing text box loads, it takes keyboard focus, puts the caret at
        /// the end and selects all the text, so typing replaces the old value.
        /// </summary>
        private void DataGridEditingTextStyleEx_OnLoaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            Keyboard.Focus(textBox);
            textBox.CaretIndex = textBox.Text.Length;
            textBox.SelectAll();
        }

    }
}
