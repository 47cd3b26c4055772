/*
 * A WPF dialog that creates or edits a storage inbound order held in an ObtainMainDetailVM taken
 * from its DataContext. On load it fetches the storage list and company name, and in edit mode
 * also the saved order and its product specs. The service calls run inside Staffer jobs, and
 * view-model changes go back to the UI thread through Dispatcher.Invoke. The OK button validates
 * the form and the item grid, builds a create or modify request DTO and sends it; on success the
 * dialog closes and OkClick fires. Choosing a product opens a nested dialog and reloads the spec
 * list, and printing draws the order as a ruled table, optionally followed by an enterprise card
 * zone.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Newtonsoft.Json;
using Syteria.Biz.Entity.Remote;



namespace Syteria.Pages.Storage
{
    /// <summary>
    /// 入库单详情、创建和修改
    /// </summary>
    public partial class ObtainMainDetailDialog : UserControl
    {
        private const string ORDER_APP_NAME = "入库单";
        /// <summary>
        /// Raised only from the success callbacks of CreatePurchaserOrder and ModifyPurchaserOrder,
        /// after the dialog host's close command has run, with this dialog as argument.
        /// </summary>
        public event Action<ObtainMainDetailDialog> OkClick;
        /// <summary>
        /// Raised by the cancel button after the close command has run, with this dialog as
        /// argument.
        /// </summary>
        public event Action<ObtainMainDetailDialog> CancelClick;
        /// <summary>
        /// Picks the create path (0) or the update path (1) in both UserControl_Loaded and
        /// BtnOk_Click; any value other than 0 falls into the update branch of both.
        /// </summary>
        public int ActionMode { get; set; } = 0; //0:create 1:update
        /// <summary>
        /// Set only by the update constructor; the order lookup in LoadPurchaserOder reads this
        /// field, not its own parameter.
        /// </summary>
        private long orderId; //修改时，传入的入库单id
        //标记控件初始化是否结束，之后才执行文本changed事件，此时，要更新绑定源，否则找不到绑定源，会报错
        bool controlInitalized = false;

        /// <summary>
        /// Create mode: orderId stays 0 and is not read on this path.
        /// </summary>
        public ObtainMainDetailDialog()
        {
            ActionMode = 0; //create
            InitializeComponent();
        }


        /// <summary>
        /// The id is stored before InitializeComponent, so it is already set when Loaded fires and
        /// the update load starts.
        /// </summary>
        public ObtainMainDetailDialog(long orderId)
        {
            ActionMode = 1; //update
            this.orderId = orderId;
            InitializeComponent();
        }


        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Execute's second argument is the command target, so the dialog host that contains
            // the clicked button is the one that closes; listeners are notified after that.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }


        /// <summary>
        /// WPF can raise Loaded again when the control is re-attached to a visual tree, and each
        /// time the data is fetched again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 0)
                InitialzeSpecAndContent();
            else
            {
                LoadPurchaserOder(orderId);
            }

            // The flag is set as soon as the load has been started, not when its results arrive,
            // so the change handlers below ignore only events raised while the controls are first
            // built and bound.
            if (!controlInitalized)
                controlInitalized = true;
        }

        /**
         * 加载入库单
         */
        public void LoadPurchaserOder(long orderId)
        {
            // Read here on the calling UI thread, because reading the DataContext dependency
            // property from the worker thread would throw.
            var obtainMainDetailVm = DataContext as ObtainMainDetailVM;

            var staffer = new Staffer(this);
            // The worker records each service outcome into the report d through FromBaseDto; on
            // paths that reach the end, the last write is the order lookup result.
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                //仓库信息列表
                var storageService = ServiceFactory.GetSerivce<IStorageService>();
                var storageDtoList = storageService.GetAll(""); //没有存储时，返回空列表
                if (!storageDtoList.Flag)
                {
                    d.FromBaseDto(storageDtoList);
                }
                // Dispatcher.Invoke is synchronous, so the worker waits until the UI thread has
                // rebuilt StorageStoreVmList before it continues with the company and order
                // lookups.
                Dispatcher.Invoke(new Action(() =>
                {
                    // Cleared first so that a repeated load replaces the storages instead of
                    // appending duplicates.
                    obtainMainDetailVm.StorageStoreVmList.Clear();
                    foreach (var storageDto in storageDtoList)
                    {
                        var storageStoveVm = new ObtainSelectStoreInfoVM();
                        storageStoveVm.Id = storageDto.Id;
                        storageStoveVm.StoreName = storageDto.Name;
                        storageStoveVm.StoreLocation = storageDto.Location;
                        storageStoveVm.Description = storageDto.Description;

                        obtainMainDetailVm.StorageStoreVmList.Add(storageStoveVm);
                    }
                }));
                //公司信息
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserCompanyInfoDto = purchaserService.GetPurchaserCompanyInfo();
                // Without a company name the header can't be built, so the order is not loaded at
                // all and the company failure is what gets reported.
                if (!purchaserCompanyInfoDto.Flag)
                {
                    d.FromBaseDto(purchaserCompanyInfoDto);
                    return;
                }
                var companyName = purchaserCompanyInfoDto.CompanyName;



                //入库单详情信息
                var obtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                // If this lookup fails, nothing in the view model changes and the failed DTO is
                // reported at the end.
                var purchaserObtainOrderDto = obtainService.GetStorageObtain(this.orderId);
                if (purchaserObtainOrderDto.Flag)
                {
                    // 根据入库单中存储的样品加载对应的规格
                    var productSpecService = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                    // The specs are fetched for the product sample saved on the order, so the spec
                    // choices match the stored product and not whatever product the VM held
                    // before.
                    var productSpecDtoList = productSpecService.getAll(purchaserObtainOrderDto.ProductSampleId);
                    if (!productSpecDtoList.Flag)
                    {
                        d.FromBaseDto(productSpecDtoList);
                        return;
                    }
                    else
                    {
                        // The spec list and every order field are applied in one UI-thread call,
                        // with the list filled before the rows get their ProductSpecId values.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            obtainMainDetailVm.ProductSpecVmList.Clear();
                            if(productSpecDtoList != null && productSpecDtoList.Count > 0)
                            {
                                foreach (var spec in productSpecDtoList)
                                {
                                    var productSpecVm = new ObtainSelectProductSpecInfoVM();
                                    productSpecVm.Id = spec.Id;
                                    productSpecVm.ProductSpecName = spec.Name;
                                    obtainMainDetailVm.ProductSpecVmList.Add(productSpecVm);
                                }
                            }

                            // The header is the company name followed by the order suffix, the
                            // same format InitialzeSpecAndContent uses in create mode.
                            obtainMainDetailVm.CompanyName = companyName + " 入库单";
                            obtainMainDetailVm.Id = purchaserObtainOrderDto.Id;
                            obtainMainDetailVm.StorageCustomName = purchaserObtainOrderDto.StorageCustomName;
                            obtainMainDetailVm.StorageCustomPhone = purchaserObtainOrderDto.StorageCustomPhone;
                            // DateTime.Parse uses the current culture and throws FormatException
                            // if the stored text is not a date it can read.
                            obtainMainDetailVm.ObtainTime = DateTime.Parse(purchaserObtainOrderDto.ObtainTime);
                            obtainMainDetailVm.OrderNumber = purchaserObtainOrderDto.OrderNumber;
                            obtainMainDetailVm.ProductId = purchaserObtainOrderDto.ProductSampleId;
                            obtainMainDetailVm.ProductName = purchaserObtainOrderDto.ProductSampleName;
                            obtainMainDetailVm.ProductTypeId = purchaserObtainOrderDto.ProductTypeId;
                            obtainMainDetailVm.Description = purchaserObtainOrderDto.Description;
                            obtainMainDetailVm.ProductTypeName = purchaserObtainOrderDto.ProductTypeName;
                            // For example, sample "Apple" with type "Large" shows as
                            // "Apple-Large", the same format BtnChooseProduct writes.
                            obtainMainDetailVm.CheckProductName = purchaserObtainOrderDto.ProductSampleName + "-" + purchaserObtainOrderDto.ProductTypeName;
                            var itemDtoList = purchaserObtainOrderDto.StorageOrderObtainItemDtoList;
                            // Saved items are copied only into rows that already exist in the
                            // list, and no rows are added. For example, with 10 rows and 3 items,
                            // rows 0–2 are filled and rows 3–9 stay as they were; with 12 items,
                            // the last 2 are not shown.
                            var itemVmCount = obtainMainDetailVm.StorageObtainDetailItemVmList.Count;
                            for (int i = 0; i < itemDtoList.Count; i++)
                            {
                                StorageOrderObtainItemDto itemDto = itemDtoList[i];
                                if (i < itemVmCount)
                                {
                                    var itemVm = obtainMainDetailVm.StorageObtainDetailItemVmList[i];
                                    itemVm.Id = itemDto.Id;
                                    itemVm.StorageId = itemDto.StorageId;
                                    // The storage name goes into StorageCode, the same property
                                    // that both save paths send back as StorageName.
                                    itemVm.StorageCode = itemDto.StorageName;
                                    itemVm.ProductSpecId = itemDto.ProductSpecId;
                                    itemVm.ProductSpecName = itemDto.ProductSpecName;
                                    itemVm.ProductUnit = itemDto.ProductUnit;
                                    // The item's ObtainVolume fills TotalVolume, and its
                                    // ObtainSingleVolume fills UnitVolume.
                                    itemVm.TotalVolume = itemDto.ObtainVolume;
                                    itemVm.Amount = itemDto.ObtainAmount;
                                    itemVm.UnitVolume = itemDto.ObtainSingleVolume;
                                }
                            }
                        }));
                    }
                }
                //最后，把 dto的信息置入报告者
                d.FromBaseDto(purchaserObtainOrderDto);
            };
            staffer.Start();
        }

        /**
        * 加载仓库和公司信息
        */
        private void InitialzeSpecAndContent()
        {
            // Captured on the UI thread for the same reason as in LoadPurchaserOder.
            var obtainMainDetailVm = DataContext as ObtainMainDetailVM;

            var staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                //仓库
                var storageService = ServiceFactory.GetSerivce<IStorageService>();
                var storageDtoList = storageService.GetAll(""); //没有存储时，返回空列表
                // In create mode a failed storage lookup ends the job before the company name is
                // fetched.
                if (!storageDtoList.Flag)
                {
                    d.FromBaseDto(storageDtoList);
                    return;
                }


                // A synchronous UI-thread call that replaces the storage choices before the
                // company lookup starts.
                Dispatcher.Invoke(new Action(() =>
                {
                    obtainMainDetailVm.StorageStoreVmList.Clear();
                    foreach (var storageDto in storageDtoList)
                    {
                        var storageStoveVm = new ObtainSelectStoreInfoVM();
                        storageStoveVm.Id = storageDto.Id;
                        storageStoveVm.StoreName = storageDto.Name;
                        storageStoveVm.StoreLocation = storageDto.Location;
                        storageStoveVm.Description = storageDto.Description;

                        obtainMainDetailVm.StorageStoreVmList.Add(storageStoveVm);
                    }
                }));

                //公司信息
                //获得供应商公司名称，在远程数据库
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserCompanyInfoDto = purchaserService.GetPurchaserCompanyInfo();
                // If the company lookup fails, CompanyName keeps its previous value and only the
                // failure is reported.
                if (purchaserCompanyInfoDto.Flag)
                {

                    var companyName = purchaserCompanyInfoDto.CompanyName;

                    Dispatcher.Invoke(new Action(() =>
                    {
                        obtainMainDetailVm.CompanyName = companyName + " 入库单";
                    }));
                }
                // Reports the company lookup outcome on both branches, so the Staffer sees success
                // or failure from this last call.
                d.FromBaseDto(purchaserCompanyInfoDto);
            };
            staffer.Start();
        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The same mode switch as in UserControl_Loaded: 0 sends a create request and anything
            // else sends a modify request for vm.Id.
            if (ActionMode == 0)
            {
                CreatePurchaserOrder();
            }
            else
            {
                ModifyPurchaserOrder();
            }
        }


        private void TxbFarmName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change handler runs UpdateBindingSources on its control only once
            // UserControl_Loaded has set controlInitalized.
            if (controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        private void DPAddTime_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as DatePicker).UpdateBindingSources();
        }

        private void CboxShipper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as SyteriaComboBox).UpdateBindingSources();
        }



        /// <summary>
        /// 新入库单，第一步：创建入库单
        /// </summary>
        private void CreatePurchaserOrder()
        {
            // UpdateBindingSources on the form grid returns the binding errors it found; if there
            // are any, the save stops here with no alert of its own.
            var errorList = this.GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
            {
                return;
            }
            ObtainMainDetailVM vm = this.DataContext as ObtainMainDetailVM;

            // Both ids must be positive, and BtnChooseProduct sets them together from the first
            // checked product and its first type.
            if (vm.ProductId <= 0 || vm.ProductTypeId <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                return;
            }

            // 检验下电话号码
            if (!String.IsNullOrWhiteSpace(vm.StorageCustomPhone) && !CheckUtils.CheckPhone(vm.StorageCustomPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            //创建入库单请求对象
            var createStorageObtainDto = new CreateStorageOrderObtainDto();
            createStorageObtainDto.StorageCustomName = vm.StorageCustomName;
            createStorageObtainDto.StorageCustomPhone = vm.StorageCustomPhone;
            // Only the date part is sent, as year-month-day text; the time of day is dropped.
            createStorageObtainDto.ObtainTime = vm.ObtainTime.ToString("yyyy-MM-dd");
            createStorageObtainDto.ProductSampleId = vm.ProductId;
            createStorageObtainDto.ProductSampleName = vm.ProductName;
            createStorageObtainDto.ProductTypeId = vm.ProductTypeId;
            createStorageObtainDto.ProductTypeName = vm.ProductTypeName;
            createStorageObtainDto.Description = vm.Description;

            // ToList takes a snapshot of the rows, and both validation and DTO building work on
            // that fixed list.
            var itemVmList = vm.StorageObtainDetailItemVmList.ToList();
            var itemDtoList = new List<CreateStorageOrderObtainItemDto>();
            // Rows are checked in order, and the first invalid row shows its alert and stops the
            // save before anything is sent.
            foreach (var itemVm in itemVmList)
            {
                // A row counts as an item only when it has a storage; it then needs a spec id and
                // a non-blank unit.
                if (itemVm.StorageId > 0)
                {
                    if (itemVm.ProductSpecId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox(itemVm.StorageCode + "还没有选择对应的规格"));
                        return;
                    }

                    if (String.IsNullOrWhiteSpace(itemVm.ProductUnit))
                    {
                        SyteriaDialogHost.Show(null, new AlertBox(itemVm.StorageCode + "还没有选择对应的单位"));
                        return;
                    }
                    var itemDto = new CreateStorageOrderObtainItemDto();
                    itemDto.StorageId = itemVm.StorageId;
                    itemDto.StorageName = itemVm.StorageCode;
                    itemDto.ProductUnit = itemVm.ProductUnit;
                    // An empty unit volume or amount is sent as 0; the row's TotalVolume is not
                    // copied into the item DTO.
                    itemDto.ObtainSingleVolume = itemVm.UnitVolume ?? 0.0;

                    itemDto.ProductSpecId = itemVm.ProductSpecId;
                    itemDto.ProductSpecName = itemVm.ProductSpecName;
                    itemDto.ObtainAmount = itemVm.Amount ?? 0;

                    itemDtoList.Add(itemDto);
                }
                else
                {
           
                    // A row without a storage is skipped when its spec id, amount and total volume
                    // are all unset, because a lifted comparison with null is false. For example,
                    // StorageId 0 with ProductSpecId 0, Amount null and TotalVolume null is
                    // skipped, but the same row with Amount 2 raises the empty storage number
                    // alert.
                    if (itemVm.ProductSpecId > 0 || itemVm.Amount > 0 || itemVm.TotalVolume > 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("存放的库号不能为空"));
                        return;
                    }
                } 
            }

            // At least one row with a storage is required.
            if (itemDtoList.Count == 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("入库单至少要有一条入库记录"));
                return;
            }
            createStorageObtainDto.StorageOrderObtainItemDtoList = itemDtoList;

            var staffer = new Staffer(this);
            // Registered before Start; it closes the dialog with this control as the command
            // target and then raises OkClick.
            staffer.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                //关闭对话框
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                var service = ServiceFactory.GetSerivce<IStorageObtainService>();
                // The request DTO was fully built on the UI thread, so the worker only sends it
                // and records the result.
                var baseDto = service.CreateStorageObtain(createStorageObtainDto);
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }


        /// <summary>
        /// 修改入库单
        /// </summary>
        private void ModifyPurchaserOrder()
        {
            // Same checks in the same order as CreatePurchaserOrder; this path also carries the
            // order id and each row's id in the request.
            var errorList = this.GridForm.UpdateBindingSources();
            if (errorList.Count > 0)
            {
                return;
            }
            var vm = this.DataContext as ObtainMainDetailVM;
            //productId和productTypeId应该同时不为0
            if (vm.ProductId <= 0 || vm.ProductTypeId <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                return;
            }
            // 检验下电话号码
            if (!String.IsNullOrWhiteSpace(vm.StorageCustomPhone) && !CheckUtils.CheckPhone(vm.StorageCustomPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            } 
            var modifyStorageObtainDto = new ModifyStorageOrderObtainDto();
            // vm.Id was set by LoadPurchaserOder from the saved order and names the order to
            // update.
            modifyStorageObtainDto.Id = vm.Id;
            modifyStorageObtainDto.StorageCustomName = vm.StorageCustomName;
            modifyStorageObtainDto.StorageCustomPhone = vm.StorageCustomPhone;
            modifyStorageObtainDto.ObtainTime = vm.ObtainTime.ToString("yyyy-MM-dd");
            modifyStorageObtainDto.ProductSampleId = vm.ProductId;
            modifyStorageObtainDto.ProductSampleName = vm.ProductName;
            modifyStorageObtainDto.ProductTypeId = vm.ProductTypeId;
            modifyStorageObtainDto.ProductTypeName = vm.ProductTypeName;
            modifyStorageObtainDto.Description = vm.Description;

            //用vm表中的细项，填充dto细项
            var itemVmList = vm.StorageObtainDetailItemVmList.ToList();
            var itemDtoList = new List<ModifyStorageOrderObtainItemDto>();
            foreach (var itemVm in itemVmList)
            {
                if (itemVm.StorageId > 0)
                {
                    if (itemVm.ProductSpecId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox(itemVm.StorageCode + "还没有选择对应的规格"));
                        return;
                    }

                    if (String.IsNullOrWhiteSpace(itemVm.ProductUnit))
                    {
                        SyteriaDialogHost.Show(null, new AlertBox(itemVm.StorageCode + "还没有选择对应的单位"));
                        return;
                    }
                    var itemDto = new ModifyStorageOrderObtainItemDto();
                    // Rows filled by LoadPurchaserOder carry the saved item id; any other row
                    // sends whatever Id it already holds.
                    itemDto.Id = itemVm.Id;
                    itemDto.StorageId = itemVm.StorageId;
                    itemDto.StorageName = itemVm.StorageCode;
                    itemDto.ProductUnit = itemVm.ProductUnit;
                    itemDto.ObtainSingleVolume = itemVm.UnitVolume ?? 0.0;

                    itemDto.ProductSpecId = itemVm.ProductSpecId;
                    itemDto.ProductSpecName = itemVm.ProductSpecName;
                    itemDto.ObtainAmount = itemVm.Amount ?? 0;

                    itemDtoList.Add(itemDto);
                }
                else
                {
                    // The same blank-row rule as in the create path: a storage-less row is an
                    // error only if it has a spec, amount or total volume.
                    if (itemVm.ProductSpecId > 0 || itemVm.Amount > 0 || itemVm.TotalVolume > 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("存放的库号不能为空"));
                        return;
                    }
                }
             }

            //入库项不为空
            if (itemDtoList.Count == 0)
            {
                // With no items, only the alert is shown and no request is made; the else branch
                // does the send.
                SyteriaDialogHost.Show(null, new AlertBox("入库单至少要有一条入库记录"));
            }
            else
            {
                modifyStorageObtainDto.StorageOrderObtainItemDtoList = itemDtoList;

                var staffer = new Staffer(this);
                staffer.OnSuccess += (object control, StafferEventArgs dto) =>
                {
                    //关闭对话框
                    SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                    if (OkClick != null)
                    {
                        OkClick(this);
                    }
                };
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    var service = ServiceFactory.GetSerivce<IStorageObtainService>();
                    var baseDto = service.ModifyStorageObtain(modifyStorageObtainDto);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            }
        }


        /// <summary>
        /// 手动初始化表格控件的编辑值
        /// </summary>
        private void DataGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Read from the DataContext on each selection change, so the product check uses the
            // current ProductId.
            var VM = this.DataContext as ObtainMainDetailVM;

            var sel = sender as DataGrid;
            // Only the first newly selected cell is examined, and removed cells are ignored.
            if (e.AddedCells != null && e.AddedCells.Count > 0)
            {  
                DataGridCellInfo cellInfo = e.AddedCells[0];
                var itemVm = cellInfo.Item as ObtainMainDetailItemVM;
                
                // DisplayIndex is the column's current on-screen position, so these checks follow
                // the order the columns are shown in. The spec column opens for editing only after
                // a product is chosen, because its choices come from ProductSpecVmList.
                if (cellInfo.Column.DisplayIndex == 1) //规格列
                {
                    if (VM.ProductId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                        // Clearing the selection stops the spec cell from staying selected while
                        // no product is chosen.
                        sel.UnselectAll();
                    }
                    else
                    {
                        sel.BeginEdit();
                    }
                }
                else if (cellInfo.Column.DisplayIndex == 0) //库号
                {
                    // The storage column opens for editing as soon as it is selected; other
                    // columns are left to the grid's default behaviour.
                    sel.BeginEdit();
                }
            }
        }

        //相应双击单元格，让它进入编辑状态
        private void DataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Passing the mouse event lets the grid start editing the current cell from this
            // double click.
            dataGrid.BeginEdit(e);
        }

        private void BtnChooseProduct_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ObtainMainDetailVM;
            //选择商品信息的弹出框
            var page = new ObtainSelectProductDialog(vm.ProductId, vm.ProductTypeId);
            //对话框保存后的处理
            page.OkClick += (ObtainSelectProductDialog dialog) =>
            {
                //转移焦点，不然 DataGrid 上选中的行可能会被清空
                //DataGridRowHeaderCheckBox 就会解绑
                DGObtainMainDetail.Focus();

                // Only the first checked product and its first type are used; an empty selection,
                // or a product with no types, leaves the view model unchanged.
                var productList = dialog.CheckedProductSampleList;
                if (productList.Count > 0)
                {
                    if(productList[0].ProductTypeVMList.Count>0)
                    {
                        var selectedItem = productList[0];
                        var selectType = selectedItem.ProductTypeVMList[0];
                        vm.ProductId = selectedItem.Id;
                        vm.ProductName = selectedItem.ProductName;
                        vm.ProductTypeId = selectType.Id;
                        vm.ProductTypeName = selectType.ProductTypeName;
                        vm.CheckProductName = selectedItem.ProductName + "-" + selectType.ProductTypeName;

                        // The spec lookup runs on a plain thread, and the list is replaced on the
                        // UI thread only when the lookup succeeds; on failure the previous spec
                        // list stays. Grid rows are not touched here, so spec ids already chosen
                        // in rows keep their values.
                        new Thread(() =>
                        {
                            var productSepcService = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                            // vm.ProductId is read on the worker after it was set above, so the
                            // specs are fetched for the newly chosen product.
                            var productSpecDtoList = productSepcService.getAll(vm.ProductId);
                            if (productSpecDtoList.Flag)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    vm.ProductSpecVmList.Clear();
                                    if(productSpecDtoList != null && productSpecDtoList.Count > 0)
                                    {
                                        foreach (var spec in productSpecDtoList)
                                        {
                                            var productSpecVm = new ObtainSelectProductSpecInfoVM();
                                            productSpecVm.Id = spec.Id;
                                            productSpecVm.ProductSpecName = spec.Name;
                                            vm.ProductSpecVmList.Add(productSpecVm);
                                        }
                                    }
 
                                }));
                            }
                              
                        }).Start();
                    }
                }
            };

            SyteriaDialogHost.Show(null, page);
        }

        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            var dictService = ServiceFactory.GetSerivce<IDataDictionaryService>();
            // The enterprise card is cached as JSON text in the data dictionary under this key;
            // when a cached card is found, no service call is made.
            var cacheData = dictService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            EnterpriseCardDto dto = null;
            if (!String.IsNullOrWhiteSpace(cacheData))
            {
                dto = JsonConvert.DeserializeObject<EnterpriseCardDto>(cacheData);
            }

            // A missing cache entry, or JSON that deserializes to null, leads to a fetch on a
            // Staffer worker.
            if (dto == null)
            {
                var staffer = new Staffer(this);
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    var service = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    dto = service.GetEnterpriseCard();
                    if (dto.Flag)
                    {
                        // The card zone is added only when the card's Targets contains the
                        // STORAGE_OBTAIN marker; otherwise a plain print is made. Print runs
                        // through Dispatcher.Invoke because it reads the DataContext and may show
                        // alerts.
                        if (dto.Targets != null && dto.Targets.Contains("STORAGE_OBTAIN"))
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                this.Print((printer, boundary) =>
                                {
                                    printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, dto));
                                });
                            }));
                        }
                        else
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                this.Print();
                            }));
                        }
                        // Only a successful fetch is cached, after the print has been run, so a
                        // failed fetch is tried again on the next click.
                        dictService.AddDataDictionary("cache_data_enterprise_card",
                            JsonConvert.SerializeObject(dto));
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            this.Print();
                        }));
                    }
                    // The card lookup result, success or failure, is recorded into the report.
                    d.FromBaseDto(dto);
                };
                staffer.Start();
            }
            else
            {
                // On the cached path, printing runs right away on the UI thread.
                if (dto.Targets != null && dto.Targets.Contains("STORAGE_OBTAIN"))
                {
                    this.Print((printer, boundary) =>
                    {
                        printer.AddPaintZone(PrinterHelper.GetBizCardPaintZone(printer, dto));
                    });
                }
                else
                {
                    this.Print();
                }
            }

        }

        /// <summary>
        /// Lays out the printout from the view model in a fixed order: header text, a ruled
        /// six-column table of items, then summary rows. After that the optional extPrinterAction
        /// adds more zones before the job is sent.
        /// </summary>
        public void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            ObtainMainDetailVM vm = this.DataContext as ObtainMainDetailVM;
            var commonService = ServiceFactory.GetSerivce<ICommonService>();
            var printerInfo = commonService.GetLocalPrinter();
            // Printing needs both a printer name and a positive printer type from the local
            // settings; otherwise an alert is shown and nothing is printed.
            if (String.IsNullOrWhiteSpace(printerInfo.PrinterName))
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
            // The stored printer type is used as the paper width and cast to PaperWidth for the
            // factory.
            var paperWidth = printerInfo.PrinterType;

            var printer = PrinterFactory.GetPrinter(printerName, (Framework.Stamp.PaperWidth)paperWidth);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;
            // The width is set after the factory has chosen the printer and the landscape
            // orientation is set: 3 * 280 = 840.
            printer.PaperActualWidth = (int)(3 * 280);
            printer.DefaultPen.DashStyle = DashStyle.Dash; // 设置线条为虚线

            //设置打印次数
            printer.PageCount = (short)printerInfo.PageCount;
            var boundary = new Boundary(0f, 3f, 0f, 3f);
            // The first text row holds the customer name passed through LimitString with a limit
            // of 6, the phone number, the company header, the product label and the right-aligned
            // date.
            printer.PrintText("姓名：" + CommonUtils.LimitString(vm.StorageCustomName, 6) + " " + vm.StorageCustomPhone,
                "2.5*", boundary);
            printer.PrintText(vm.CompanyName, "auto", boundary);


            printer.PrintText("货品：" + vm.CheckProductName, "1.5*", boundary);
            printer.PrintText(vm.ObtainTime.ToString("yyyy-MM-dd") ?? "", "*", boundary, Align.Right);

            // NewRow ends the text row, so the rule and the table below start on a fresh row.
            printer.NewRow();

            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();

            // The header has six columns, each bracketed by vertical lines, and the item and
            // summary rows below print the same sequence so their columns line up.
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("库号", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("规格", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("数量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("每件重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总吨数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();

            //系统的入库项
            foreach (var itemVm in vm.StorageObtainDetailItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                // Storage and spec names are looked up by id in the lists loaded into the view
                // model; an id with no match prints a blank cell.
                var storageDto = vm.StorageStoreVmList.FirstOrDefault(storeVm => storeVm.Id == itemVm.StorageId);
                printer.PrintText(storageDto == null ? "  " : storageDto.StoreName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                var product = vm.ProductSpecVmList.FirstOrDefault(specVm => specVm.Id == itemVm.ProductSpecId);
                printer.PrintText(product == null ? " " : product.ProductSpecName, "*", boundary);

                printer.PrintVerticalLineWidthPen();
                // Convert.ToString of a null value gives an empty string, so unset amounts and
                // volumes print as empty cells.
                printer.PrintText(Convert.ToString(itemVm.Amount), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.UnitVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // Summary rows follow the items in the same six columns, with the spec column left
            // blank.
            foreach (var itemVm in vm.SumItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(itemVm.StorageCode, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(" ", "*", boundary);

                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.Amount), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.UnitVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(itemVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();

            }
            // The extension runs after the table, so an enterprise card zone is drawn below it.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }

            // Only Start is guarded; a failure while sending the job is shown as an alert with the
            // exception message.
            try
            {
                printer.Start();
            }
            catch (Exception e)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + e.Message));
            }
        }


    }
}
