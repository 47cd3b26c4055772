/*
 * Drives a dialog that creates or edits a storage take order (出库单). It fills a TakeMainDetailVM
 * held in DataContext, validates it and submits it through IStorageTakeService. The constructor
 * sets ActionMode, and that decides the path: 0 only loads the company title on Loaded and creates
 * an order on OK, while 1 loads the order by orderId on Loaded and modifies it on OK. Customer,
 * product, storage, spec and unit-volume choices come from child dialogs whose OkClick handlers
 * write back into the view model and clear dependent rows when an upstream choice changes. Service
 * calls run inside Staffer.DoExecute and push view-model writes through Dispatcher.Invoke;
 * printing builds a table from the same view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Pages.Purchase;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// TakeMainDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TakeMainDetailDialog : UserControl
    {
        /// <summary>
        /// Both events fire after the dialog close command has been executed, and each passes this
        /// control. OkClick comes from the Staffer OnSuccess handler of a create or modify call,
        /// and CancelClick comes from the cancel button.
        /// </summary>
        public event Action<TakeMainDetailDialog> OkClick, CancelClick;
        private const string ORDER_APP_NAME = "出库单";
        /// <summary>
        /// 0 means a new order and 1 means editing orderId; both Loaded and the OK button branch on
        /// it, and any value other than 0 takes the edit path.
        /// </summary>
        public int ActionMode { get; set; } = 0;
        /// <summary>
        /// Order key set by the edit constructor; the load lambda passes this field to
        /// GetStorageTake.
        /// </summary>
        private long orderId = 0;
        /// <summary>
        /// Set to true at the end of the first Loaded and never set back; until then
        /// DPAddTime_SelectedDateChanged does not push the date picker's value into its binding
        /// source.
        /// </summary>
        private bool controlInitalized = false; //控件是否完成初始化

        public TakeMainDetailDialog()
        {
            // Create mode: Loaded will only fetch the company title, and OK will create a new
            // order.
            this.ActionMode = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Edit-mode constructor: the order key is kept so that Loaded can fetch the order it
        /// names.
        /// </summary>
        public TakeMainDetailDialog(long orderId)
        {
            // Edit mode; the value is in place before InitializeComponent and therefore before
            // Loaded can run.
            this.ActionMode = 1;
            this.orderId = orderId;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The close command is executed with the button as its target, so it is routed from
            // the button to the dialog host around it; CancelClick subscribers are notified only
            // after that.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (this.CancelClick != null)
            {
                CancelClick(this);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again if the control is re-added to a visual tree, and each time it
            // restarts the load for the current ActionMode.
            if (ActionMode == 0)
                InitialzeSpecAndContent();
            else
            {
                // Edit mode fills header and rows from the stored order once the visual tree is
                // ready.
                this.LoadTakeOder(orderId);
            }

            // Set after the loads have only been started, so their results may arrive after the
            // flag is already true.
            if (!controlInitalized)
                controlInitalized = true;
        }

        /// <summary>
        /// Fetches the company name first, then the order, and copies both into the view model on
        /// the UI thread. If the company lookup fails, that result goes to Staffer and the order is
        /// not requested. Order items only overwrite rows that already exist in
        /// StorageTakeDetailItemVmList, index by index: with 3 rows and 5 items, rows 0–2 get items
        /// 0–2 and items 3–4 are not shown; with 5 rows and 3 items, rows 3–4 keep what they held.
        /// </summary>
        public void LoadTakeOder(long orderId)
        {
            // Taken from DataContext when the method is called, so the background work writes into
            // that view model even if DataContext changes later.
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                PurchaserCompanyInfoDto companyInfoDto = purchaserService.GetPurchaserCompanyInfo();
                // A failed lookup ends the work here with the failure copied into Staffer's result
                // object, so no field of the view model changes.
                if (!companyInfoDto.Flag)
                {
                    d.FromBaseDto(companyInfoDto);
                    return;
                }

                string companyName = companyInfoDto.CompanyName;

                IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
                StorageOrderTakeDto storageOrderTakeDto = storageTakeService.GetStorageTake(this.orderId);
                if (storageOrderTakeDto.Flag)
                {
                    // Every view-model write is marshalled onto the control's dispatcher, and only
                    // when the order lookup reported success.
                    this.Dispatcher.Invoke(() =>
                    {
                        // The title is the company name followed by " 出库单"; a company called ABC
                        // gives "ABC 出库单".
                        takeMainDetailVm.CompanyName = companyName + " 出库单";
                        takeMainDetailVm.Id = storageOrderTakeDto.Id;
                        takeMainDetailVm.StorageCustomId = storageOrderTakeDto.StorageCustomId;
                        takeMainDetailVm.StorageCustomName = storageOrderTakeDto.StorageCustomName;
                        takeMainDetailVm.StorageCustomPhone = storageOrderTakeDto.StorageCustomPhone;
                        // TakeTime arrives as text and is parsed with the current culture; saving
                        // writes it back as "yyyy-MM-dd", and text that cannot be parsed throws
                        // here inside the dispatcher call.
                        takeMainDetailVm.TakeTime = DateTime.Parse(storageOrderTakeDto.TakeTime);
                        takeMainDetailVm.OrderNumber = storageOrderTakeDto.OrderNumber;
                        takeMainDetailVm.ProductId = storageOrderTakeDto.ProductSampleId;
                        takeMainDetailVm.ProductName = storageOrderTakeDto.ProductSampleName;
                        takeMainDetailVm.ProductTypeId = storageOrderTakeDto.ProductTypeId;
                        takeMainDetailVm.Description = storageOrderTakeDto.Description;
                        takeMainDetailVm.ProductTypeName = storageOrderTakeDto.ProductTypeName;
                        // Label for the chosen product: sample "A" and type "B" give "A-B", built
                        // the same way as in the product chooser.
                        takeMainDetailVm.CheckProductName = storageOrderTakeDto.ProductSampleName + "-" +
                                                            storageOrderTakeDto.ProductTypeName;

                        List<StorageOrderTakeItemDto> storageOrderTakeItemDtoList =
                            storageOrderTakeDto.StorageOrderTakeItemDtoList;
                        // Row count is taken before the loop; rows are only overwritten, never
                        // added or removed.
                        int existItemLen = takeMainDetailVm.StorageTakeDetailItemVmList.Count;
                        for (int i = 0; i < storageOrderTakeItemDtoList.Count; i++)
                        {
                            var storageOrderTakeItemDto = storageOrderTakeItemDtoList[i];
                            if (i < existItemLen)
                            {
                                var takeMainDetailItemVm = takeMainDetailVm.StorageTakeDetailItemVmList[i];
                                takeMainDetailItemVm.Id = storageOrderTakeItemDto.Id;
                                takeMainDetailItemVm.StorageId = storageOrderTakeItemDto.StorageId;
                                // The storage name goes into StorageCode, which the store chooser,
                                // the alerts and the printout all use as the row's 库号.
                                takeMainDetailItemVm.StorageCode = storageOrderTakeItemDto.StorageName;
                                takeMainDetailItemVm.ProductSpecId = storageOrderTakeItemDto.ProductSpecId;
                                takeMainDetailItemVm.ProductSpecName = storageOrderTakeItemDto.ProductSpecName;
                                takeMainDetailItemVm.ProductUnit = storageOrderTakeItemDto.ProductUnit;
                                // The item's TakeVolume becomes the row's TotalVolume, while
                                // TakeSingleVolume becomes UnitVolume a few lines below.
                                takeMainDetailItemVm.TotalVolume = storageOrderTakeItemDto.TakeVolume;
                                takeMainDetailItemVm.Amount = storageOrderTakeItemDto.TakeAmount;
                                takeMainDetailItemVm.UnitVolume = storageOrderTakeItemDto.TakeSingleVolume;
                            }
                        }
                    });
                }

                // The order result is handed to Staffer whether or not it succeeded, so a failed
                // lookup is reported through the same path as a successful one.
                d.FromBaseDto(storageOrderTakeDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Create-mode load: only the title is filled from the company lookup; rows and other
        /// fields keep the values the view model started with, and a failed lookup is just handed
        /// to Staffer.
        /// </summary>
        private void InitialzeSpecAndContent()
        {
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                PurchaserCompanyInfoDto companyInfoDto = purchaserService.GetPurchaserCompanyInfo();
                if (companyInfoDto.Flag)
                {
                    string companyName = companyInfoDto.CompanyName;
                    this.Dispatcher.Invoke(() =>
                    {
                        takeMainDetailVm.CompanyName = companyName + " 出库单";
                    });
                }

                d.FromBaseDto(companyInfoDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Dispatches on ActionMode: 0 creates, any other value modifies. Both paths validate first
        /// and close the dialog only from Staffer's OnSuccess handler.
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
        /// Pushes the picked date into the view model only after the first Loaded has finished, so
        /// date changes raised while the page is being built are not written back.
        /// </summary>
        private void DPAddTime_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.controlInitalized)
                (sender as DatePicker).UpdateBindingSources();
        }

        /// <summary>
        /// 新建出库单
        /// </summary>
        private void CreatePurchaserOrder()
        {
            // UpdateBindingSources pushes the form's inputs into the view model and returns their
            // validation errors; any error ends the method here without an alert.
            List<ValidationError> validationList = this.GridForm.UpdateBindingSources();
            if (validationList.Count > 0) return;

            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            // Both a product sample and its type must be chosen; ids of 0 or less mean nothing was
            // picked.
            if (takeMainDetailVm.ProductId <= 0 || takeMainDetailVm.ProductTypeId <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                return;
            }

            // Header fields are copied as they are; the customer phone is neither sent nor checked
            // on this path, while the modify path checks it.
            CreateStorageOrderTakeDto createStorageOrderTakeDto = new CreateStorageOrderTakeDto();
            createStorageOrderTakeDto.StorageCustomId = takeMainDetailVm.StorageCustomId;
            createStorageOrderTakeDto.StorageCustomName = takeMainDetailVm.StorageCustomName;
            createStorageOrderTakeDto.TakeTime = takeMainDetailVm.TakeTime.ToString("yyyy-MM-dd");
            createStorageOrderTakeDto.ProductSampleId = takeMainDetailVm.ProductId;
            createStorageOrderTakeDto.ProductSampleName = takeMainDetailVm.ProductName;
            createStorageOrderTakeDto.ProductTypeId = takeMainDetailVm.ProductTypeId;
            createStorageOrderTakeDto.ProductTypeName = takeMainDetailVm.ProductTypeName;
            createStorageOrderTakeDto.Description = takeMainDetailVm.Description;

            List<TakeMainDetailItemVM> orderItemVmList =
                takeMainDetailVm.StorageTakeDetailItemVmList.ToList<TakeMainDetailItemVM>();
            List<CreateStorageOrderTakeItemDto> storageOrderTakeItemDtoList =
                new List<CreateStorageOrderTakeItemDto>();
            // A row with a storage (StorageId > 0) must have a spec and a non-blank unit. A row
            // without a storage must be empty, and is then skipped. The first failing row shows an
            // alert and returns, so nothing is sent. Example: rows (storage 5, spec 2, "件"), (0,
            // spec 0, Amount null, TotalVolume 0) and (0, spec 3) give one accepted row, one
            // skipped row and an alert on the third.
            foreach (TakeMainDetailItemVM storageTakeDetailItemVM in orderItemVmList)
            {
                if (storageTakeDetailItemVM.StorageId > 0)
                {
                    if (storageTakeDetailItemVM.ProductSpecId <= 0)
                    {
                        SyteriaDialogHost.Show(null,
                            new AlertBox(storageTakeDetailItemVM.StorageCode + "还没有选择对应的规格"));
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(storageTakeDetailItemVM.ProductUnit))
                    {
                        SyteriaDialogHost.Show(null,
                            new AlertBox(storageTakeDetailItemVM.StorageCode + "还没有选择对应的单位"));
                        return;
                    }

                    // A missing UnitVolume or Amount is sent as 0; the row's TotalVolume is not
                    // part of the item.
                    CreateStorageOrderTakeItemDto item = new CreateStorageOrderTakeItemDto()
                    {
                        StorageId = storageTakeDetailItemVM.StorageId,
                        StorageName = storageTakeDetailItemVM.StorageCode,
                        ProductUnit = storageTakeDetailItemVM.ProductUnit,
                        TakeSingleVolume = storageTakeDetailItemVM.UnitVolume ?? 0,
                        ProductSpecId = storageTakeDetailItemVM.ProductSpecId,
                        ProductSpecName = storageTakeDetailItemVM.ProductSpecName,
                        TakeAmount = storageTakeDetailItemVM.Amount ?? 0,
                    };
                    storageOrderTakeItemDtoList.Add(item);
                }
                else
                {
                    //库位为0，即什么都无允许存放
                    if (storageTakeDetailItemVM.ProductSpecId > 0 || storageTakeDetailItemVM.Amount > 0 ||
                        storageTakeDetailItemVM.TotalVolume > 0)
                    {
                        // Reached when a row has a spec, an amount or a total volume but no
                        // storage; a null Amount or TotalVolume compares false with > 0 and does
                        // not trigger it.
                        SyteriaDialogHost.Show(null, new AlertBox("存放的库号不能为空"));
                        return;
                    }
                }
            }

            // At least one row with a storage is required, so a grid holding only empty rows is
            // rejected.
            if (storageOrderTakeItemDtoList.Count == 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("入库单至少要有一条入库记录"));
                return;
            }

            createStorageOrderTakeDto.StorageOrderTakeItemDtoList = storageOrderTakeItemDtoList;

            // Only this success handler closes the dialog; it executes the close command targeted
            // at the control and then raises OkClick, and nothing else here closes the dialog.
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    OkClick(this);
                }
            };
            // The DTO was fully built on the UI thread before Start, so the work only sends it and
            // copies the reply into Staffer's result with FromBaseDto.
            staffer.DoExecute += (o, d) =>
            {
                IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
                BaseDto baseDto = storageTakeService.CreateStorageTake(createStorageOrderTakeDto);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        /// <summary>
        /// 修改出库单
        /// </summary>
        private void ModifyPurchaserOrder()
        {
            // Same form-validation step as creating: binding errors stop the save silently.
            List<ValidationError> validationList = this.GridForm.UpdateBindingSources();
            if (validationList.Count > 0) return;

            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            if (takeMainDetailVm.ProductId <= 0 || takeMainDetailVm.ProductTypeId <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                return;
            }

            // Editing also runs CheckPhone on the customer phone when one is filled in; a blank
            // phone passes.
            if (!string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomPhone))
            {
                if (!Biz.Utils.CheckUtils.CheckPhone(takeMainDetailVm.StorageCustomPhone))
                {
                    SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                    return;
                }
            }

            // Id names the order being changed; LoadTakeOder copied it from the fetched order.
            ModifyStorageOrderTakeDto modifyStorageOrderTakeDto = new ModifyStorageOrderTakeDto();
            modifyStorageOrderTakeDto.Id = takeMainDetailVm.Id;
            modifyStorageOrderTakeDto.StorageCustomName = takeMainDetailVm.StorageCustomName;
            modifyStorageOrderTakeDto.TakeTime = takeMainDetailVm.TakeTime.ToString("yyyy-MM-dd");
            modifyStorageOrderTakeDto.ProductSampleId = takeMainDetailVm.ProductId;
            modifyStorageOrderTakeDto.ProductSampleName = takeMainDetailVm.ProductName;
            modifyStorageOrderTakeDto.ProductTypeId = takeMainDetailVm.ProductTypeId;
            modifyStorageOrderTakeDto.ProductTypeName = takeMainDetailVm.ProductTypeName;
            modifyStorageOrderTakeDto.Description = takeMainDetailVm.Description;
            modifyStorageOrderTakeDto.StorageCustomId = takeMainDetailVm.StorageCustomId;

            List<TakeMainDetailItemVM> orderItemVmList =
                takeMainDetailVm.StorageTakeDetailItemVmList.ToList<TakeMainDetailItemVM>();
            List<ModifyStorageOrderTakeItemDto> storageOrderTakeItemDtoList =
                new List<ModifyStorageOrderTakeItemDto>();
            // Same row rules as creating, but each accepted row also carries its Id as the view
            // model holds it, and UnitVolume and Amount are passed through without the ?? 0
            // defaulting used when creating.
            foreach (TakeMainDetailItemVM storageTakeDetailItemVM in orderItemVmList)
            {
                if (storageTakeDetailItemVM.StorageId > 0)
                {
                    if (storageTakeDetailItemVM.ProductSpecId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox(storageTakeDetailItemVM.StorageCode + "还没有选择对应的规格"));
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(storageTakeDetailItemVM.ProductUnit))
                    {
                        SyteriaDialogHost.Show(null,
                            new AlertBox(storageTakeDetailItemVM.StorageCode + "还没有选择对应的单位"));
                        return;
                    }

                    storageOrderTakeItemDtoList.Add(new ModifyStorageOrderTakeItemDto()
                    {
                        Id = storageTakeDetailItemVM.Id,
                        StorageId = storageTakeDetailItemVM.StorageId,
                        StorageName = storageTakeDetailItemVM.StorageCode,
                        ProductUnit = storageTakeDetailItemVM.ProductUnit,
                        TakeSingleVolume = storageTakeDetailItemVM.UnitVolume,
                        ProductSpecId = storageTakeDetailItemVM.ProductSpecId,
                        ProductSpecName = storageTakeDetailItemVM.ProductSpecName,
                        TakeAmount = storageTakeDetailItemVM.Amount,
                    });
                }
                else
                {
                    //如果库位为0，即什么都无允许存放
                    if (storageTakeDetailItemVM.ProductSpecId > 0 || storageTakeDetailItemVM.Amount > 0 ||
                        storageTakeDetailItemVM.TotalVolume > 0)
                    {
                        // Same rule as when creating: content in a row without a storage blocks
                        // the save.
                        SyteriaDialogHost.Show(null, new AlertBox("存放的库号不能为空"));
                        return;
                    }
                }
            }

            if (storageOrderTakeItemDtoList.Count == 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("入库单至少要有一条入库记录"));
                return;
            }

            modifyStorageOrderTakeDto.StorageOrderTakeItemDtoList = storageOrderTakeItemDtoList;

            // Same close-then-OkClick order as creating, on success only.
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IStorageTakeService storageTakeService = ServiceFactory.GetSerivce<IStorageTakeService>();
                // The modify DTO built above is sent as it is; the reply goes to Staffer through
                // FromBaseDto.
                BaseDto baseDto = storageTakeService.ModifyStorageTake(modifyStorageOrderTakeDto);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        #region 选择库位

        /// <summary>
        /// 选择库位处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            DataGrid dataGrid = sender as DataGrid;
            // Only the first added cell is used, and its column is identified by DisplayIndex,
            // which follows the order the columns are currently shown in. Index 0 opens the
            // storage chooser, 1 the spec chooser and 3 the unit-volume chooser; other columns do
            // nothing. All cells are deselected at the end so the same cell can be clicked again,
            // and the resulting event has no added cells, so it opens nothing.
            if (e.AddedCells != null && e.AddedCells.Count > 0)
            {
                DataGridCellInfo cellInfo = e.AddedCells[0];
                TakeMainDetailItemVM takeMainDetailItemVm = cellInfo.Item as TakeMainDetailItemVM;
                //如果选择的单元格为规格列
                if (cellInfo.Column.DisplayIndex == 1)
                {
                    //有物品规格选择
                    if (string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomName))
                    {
                        // Every chooser first needs a customer name and then a product; the checks
                        // run in that order, and only the first missing one is reported.
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个客户"));
                    }
                    //有物品规格选择
                    else if (takeMainDetailVm.ProductId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                    }
                    else
                    {
                        // The spec chooser is given the row's current spec, storage, unit and unit
                        // volume (null becomes 0), plus the order's customer, product and type.
                        TakeSelectProductSpecDialog selectProductSpecDialog = new TakeSelectProductSpecDialog(
                            takeMainDetailItemVm.ProductSpecId,
                            takeMainDetailVm.StorageCustomId,
                            takeMainDetailVm.StorageCustomName,
                            takeMainDetailVm.StorageCustomPhone,
                            takeMainDetailVm.ProductId,
                            takeMainDetailVm.ProductTypeId,
                            takeMainDetailItemVm.StorageId,
                            takeMainDetailItemVm.ProductUnit,
                            takeMainDetailItemVm.UnitVolume.GetValueOrDefault());

                        selectProductSpecDialog.OkClick += (dialog) =>
                        {
                            // The first checked spec is taken; a null or empty list clears the
                            // row's spec to 0 and "".
                            List<TakeSelectProductSpecInfoVM> orderStorageProductList = dialog.CheckedProductSpecList;
                            if (orderStorageProductList != null && orderStorageProductList.Count > 0)
                            {
                                var orderStorageProduct = orderStorageProductList[0];
                                takeMainDetailItemVm.ProductSpecId = orderStorageProduct.Id;
                                takeMainDetailItemVm.ProductSpecName = orderStorageProduct.ProductSpecName;
                            }
                            else
                            {
                                takeMainDetailItemVm.ProductSpecId = 0;
                                takeMainDetailItemVm.ProductSpecName = "";
                            }
                        };

                        SyteriaDialogHost.Show(null, selectProductSpecDialog);
                    }
                }
                else if (cellInfo.Column.DisplayIndex == 3) //如果选择的单元格为单件重量
                {
                    //有物品规格选择
                    if (string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomName))
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个客户"));
                    }
                    //有物品规格选择
                    else if (takeMainDetailVm.ProductId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                    }
                    else
                    {
                        // The unit-volume chooser gets the row's current unit volume (null becomes
                        // 0), spec, storage and unit, plus the order's customer and product.
                        TakeSelectSingleVolumeDialog selectSingleVolumeDialog = new TakeSelectSingleVolumeDialog(
                            takeMainDetailItemVm.UnitVolume.GetValueOrDefault(),
                            takeMainDetailVm.StorageCustomId,
                            takeMainDetailVm.StorageCustomName,
                            takeMainDetailVm.StorageCustomPhone,
                            takeMainDetailVm.ProductId,
                            takeMainDetailVm.ProductTypeId,
                            takeMainDetailItemVm.ProductSpecId,
                            takeMainDetailItemVm.StorageId,
                            takeMainDetailItemVm.ProductUnit);

                        selectSingleVolumeDialog.OkClick += (dialog) =>
                        {
                            List<TakeSelectSingleVolumeInfoVM> orderStorageSingleVolumeList =
                                dialog.CheckedSingleVolumeList;

                            if (orderStorageSingleVolumeList != null && orderStorageSingleVolumeList.Count > 0)
                            {
                                var orderStorageSingleVolume = orderStorageSingleVolumeList[0];
                                // The selected entry's Id is what gets stored as the row's
                                // UnitVolume; no selection sets it back to null.
                                takeMainDetailItemVm.UnitVolume = orderStorageSingleVolume.Id;
                            }
                            else
                            {
                                takeMainDetailItemVm.UnitVolume = null;
                            }
                        };

                        SyteriaDialogHost.Show(null, selectSingleVolumeDialog);
                    }
                }
                else if (cellInfo.Column.DisplayIndex == 0) //如果选择的单元格为库号
                {
                    //判断用户是否选择了一个客户
                    if (string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomName))
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个客户"));
                    }
                    //判断用户是否选择了一个商品
                    else if (takeMainDetailVm.ProductId <= 0)
                    {
                        SyteriaDialogHost.Show(null, new AlertBox("请选择一个商品"));
                    }
                    else
                    {
                        // The storage chooser gets the row's current storage and the order's
                        // customer and product; the last three arguments are passed as 0, "" and
                        // 0.
                        TakeSelectStoreDialog selectStoreDialog = new TakeSelectStoreDialog(
                            takeMainDetailItemVm.StorageId,
                            takeMainDetailVm.StorageCustomId,
                            takeMainDetailVm.StorageCustomName,
                            takeMainDetailVm.StorageCustomPhone,
                            takeMainDetailVm.ProductId,
                            takeMainDetailVm.ProductTypeId,
                            0,
                            "",
                            0);
                        selectStoreDialog.OkClick += (dialog) =>
                        {
                            List<TakeSelectStoreInfoVM> orderStorageStoreList = dialog.CheckedStorageStoresList;
                            if (orderStorageStoreList != null && orderStorageStoreList.Count > 0)
                            {
                                var orderStorageStore = orderStorageStoreList[0];
                                if (takeMainDetailItemVm != null)
                                {
                                    // Picking a different storage keeps Amount but resets spec,
                                    // unit (to "件") and unit volume; picking the same storage
                                    // again changes nothing.
                                    if (takeMainDetailItemVm.StorageId != orderStorageStore.Id)
                                    {
                                        takeMainDetailItemVm.StorageId = orderStorageStore.Id;
                                        takeMainDetailItemVm.StorageCode = orderStorageStore.StoreName;
                                        takeMainDetailItemVm.ProductSpecId = 0;
                                        takeMainDetailItemVm.ProductSpecName = "";
                                        takeMainDetailItemVm.ProductUnit = "件";
                                        takeMainDetailItemVm.UnitVolume = null;
                                    }
                                }
                            }
                            else
                            {
                                // With nothing checked, the row is returned to no storage, with
                                // Amount cleared too and the unit set to "件".
                                takeMainDetailItemVm.StorageId = 0;
                                takeMainDetailItemVm.StorageCode = "";
                                takeMainDetailItemVm.ProductSpecId = 0;
                                takeMainDetailItemVm.ProductSpecName = "";
                                takeMainDetailItemVm.ProductUnit = "件";
                                takeMainDetailItemVm.Amount = null;
                                takeMainDetailItemVm.UnitVolume = null;
                            }
                        };

                        SyteriaDialogHost.Show(null, selectStoreDialog);
                    }
                }

                //然后取消这次选中；让用户的选择行为看起来自然
                dataGrid.UnselectAllCells();
            }
        }

        private void DataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = (sender as DataGrid);
            // Double-clicking starts editing the current cell, with the mouse event passed as the
            // editing event.
            dataGrid.BeginEdit(e);
        }

        #endregion 选择库位

       

       
        /// <summary>
        /// A customer must be chosen first. The chooser's first checked sample and that sample's
        /// first type become the order's product; an empty result, or a first sample with no types,
        /// leaves everything unchanged.
        /// </summary>
        private void BtnChooseProduct_Click(object sender, RoutedEventArgs e)
        {
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            if (string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请选择一个客户"));
                return;
            }

            TakeSelectProductDialog selectProductDialog = new TakeSelectProductDialog(
                takeMainDetailVm.StorageCustomId,
                takeMainDetailVm.StorageCustomName,
                takeMainDetailVm.StorageCustomPhone,
                takeMainDetailVm.ProductId,
                takeMainDetailVm.ProductTypeId);
            selectProductDialog.OkClick += (dialog) =>
            {
                var selectedProductList = dialog.CheckedProductSampleList;
                if (selectedProductList.Count > 0 && selectedProductList[0].ProductTypeVMList.Count > 0)
                {
                    TakeSelectProductSampleVM takeSelectProductSampleVm = selectedProductList[0];
                    TakeSelectProductTypeVM takeSelectProductTypeVm = takeSelectProductSampleVm.ProductTypeVMList[0];
                    //判断是否修改了物品的内容
                    if (takeMainDetailVm.ProductId != takeSelectProductSampleVm.Id ||
                        takeMainDetailVm.ProductTypeId != takeSelectProductTypeVm.Id)
                    {
                        // Only a different sample or type replaces the product. Every row then
                        // loses its storage, spec, unit, unit volume and amount, since the row
                        // choosers are opened with the product's ids. Here the unit is cleared to
                        // "", and it becomes "件" again only when a storage is picked for the row.
                        takeMainDetailVm.ProductId = takeSelectProductSampleVm.Id;
                        takeMainDetailVm.ProductName = takeSelectProductSampleVm.ProductName;
                        takeMainDetailVm.ProductTypeId = takeSelectProductTypeVm.Id;
                        takeMainDetailVm.ProductTypeName = takeSelectProductTypeVm.ProductTypeName;
                        takeMainDetailVm.CheckProductName =
                            takeSelectProductSampleVm.ProductName + "-" + takeSelectProductTypeVm.ProductTypeName;

                        //清空CODE
                        foreach (TakeMainDetailItemVM item in takeMainDetailVm.StorageTakeDetailItemVmList)
                        {
                            item.ProductSpecId = 0;
                            item.ProductSpecName = "";
                            item.StorageId = 0;
                            item.StorageCode = "";
                            item.ProductUnit = "";
                            item.UnitVolume = null;
                            item.Amount = null;
                        }
                    }
                }
            };

            SyteriaDialogHost.Show(null, selectProductDialog);
        }

        /// <summary>
        /// The customer counts as changed when its phone or name differs; the id is not compared. A
        /// change replaces the customer, clears the product and its label, and empties every row
        /// the same way a product change does. An empty selection changes nothing.
        /// </summary>
        private void BtnChooseCustom_Click(object sender, RoutedEventArgs e)
        {
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            var dialog = new TakeSelectStorageCustomerDialog(takeMainDetailVm.StorageCustomId,
                takeMainDetailVm.StorageCustomName, takeMainDetailVm.StorageCustomPhone);
            dialog.OkClick += (control) =>
            {
                var selectedSupplierList = dialog.CheckedStorageCustomInfoList;
                if (selectedSupplierList.Count > 0)
                {
                    TakeSelectStorageCustomerInfoVM takeSelectStorageCustomerInfoVm = selectedSupplierList[0];
                    //判断是否修改了客户的内容，然后清除Code
                    if (takeMainDetailVm.StorageCustomPhone != takeSelectStorageCustomerInfoVm.CustomPhone ||
                        takeMainDetailVm.StorageCustomName != takeSelectStorageCustomerInfoVm.CustomName)
                    {
                        takeMainDetailVm.StorageCustomId = takeSelectStorageCustomerInfoVm.CustomId;
                        takeMainDetailVm.StorageCustomName = takeSelectStorageCustomerInfoVm.CustomName;
                        takeMainDetailVm.StorageCustomPhone = takeSelectStorageCustomerInfoVm.CustomPhone;
                        takeMainDetailVm.ProductId = 0;
                        takeMainDetailVm.ProductName = "";
                        takeMainDetailVm.ProductTypeId = 0;
                        takeMainDetailVm.ProductTypeName = "";
                        takeMainDetailVm.CheckProductName = "";

                        //清空CODE
                        foreach (TakeMainDetailItemVM item in takeMainDetailVm.StorageTakeDetailItemVmList)
                        {
                            item.ProductSpecId = 0;
                            item.ProductSpecName = "";
                            item.StorageId = 0;
                            item.StorageCode = "";
                            item.ProductUnit = "";
                            item.UnitVolume = null;
                            item.Amount = null;
                        }
                    }
                }
            };
            SyteriaDialogHost.Show(null, dialog);
        }


        #region 打印处理

        /// <summary>
        /// The enterprise card only decides whether extra drawing is added to the printout. A card
        /// cached as JSON under "cache_data_enterprise_card" is used directly; otherwise it is
        /// fetched through IEnterpriseCardService inside Staffer. Either way, the card is drawn
        /// only when its Targets list contains "STORAGE_TAKE".
        /// </summary>
        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            IDataDictionaryService dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
            string enterpriseContent = dataDictionaryService.GetDataDictionaryValueByName("cache_data_enterprise_card");
            Biz.Entity.Remote.EnterpriseCardDto enterpriseCardDto = null;
            if (!string.IsNullOrWhiteSpace(enterpriseContent))
            {
                enterpriseCardDto =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<Biz.Entity.Remote.EnterpriseCardDto>(enterpriseContent);
            }

            // Reached when nothing is cached or the cached text deserialised to null.
            if (enterpriseCardDto == null)
            {
                Staffer staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    IEnterpriseCardService enterpriseCardService = ServiceFactory.GetSerivce<IEnterpriseCardService>();
                    enterpriseCardDto = enterpriseCardService.GetEnterpriseCard();
                    // A failed fetch still prints, without the card, and is not cached, so the
                    // next click asks the service again.
                    if (enterpriseCardDto.Flag)
                    {
                        if (enterpriseCardDto.Targets != null)
                        {
                            if (enterpriseCardDto.Targets.Contains("STORAGE_TAKE"))
                            {
                                // Print reads DataContext and may open alerts, so each call from
                                // the background work goes through the dispatcher.
                                this.Dispatcher.Invoke(() =>
                                {
                                    Print(((printer, boundary) =>
                                    {
                                        printer.AddPaintZone(
                                        Infrastructure.PrinterHelper.GetBizCardPaintZone(printer, enterpriseCardDto));
                                    }));
                                });
                            }
                            else
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    Print();
                                });
                            }
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                Print();
                            });
                        }
                        // Cached only on a successful fetch and after Print has returned, because
                        // Dispatcher.Invoke waits for it; later clicks then skip the service call,
                        // whatever Targets holds.
                        dataDictionaryService.AddDataDictionary("cache_data_enterprise_card", Newtonsoft.Json.JsonConvert.SerializeObject(enterpriseCardDto));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            Print();
                        });
                    }

                    // The fetch result is reported to Staffer whichever printing branch ran.
                    d.FromBaseDto(enterpriseCardDto);
                };
                staffer.Start();
            }
            else
            {
                // Cached-card path: prints directly on the calling thread, with no Staffer.
                if (enterpriseCardDto.Targets != null && enterpriseCardDto.Targets.Contains("STORAGE_TAKE"))
                {
                    Print(((printer, boundary) =>
                    {
                        printer.AddPaintZone(Infrastructure.PrinterHelper.GetBizCardPaintZone(printer, enterpriseCardDto));
                    }));
                }
                else
                {
                    Print();
                }
            }
        }

        /// <summary>
        /// Builds and sends the printout from the current view model. It stops with an alert when
        /// no printer name is configured, when the printer type is 0 or less, or when a non-blank
        /// customer phone fails CheckPhone. The layout is a header line, then a six-column table of
        /// detail rows, then the SumItemVmList rows, then whatever extPrinterAction draws.
        /// </summary>
        public void Print(Action<Framework.Stamp.Printer, Framework.Stamp.Boundary> extPrinterAction = null)
        {
            TakeMainDetailVM takeMainDetailVm = this.DataContext as TakeMainDetailVM;
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            PrinterInfoDto printerInfoDto = commonService.GetLocalPrinter();
            if (String.IsNullOrWhiteSpace(printerInfoDto.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }

            if (printerInfoDto.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }

            if (!string.IsNullOrWhiteSpace(takeMainDetailVm.StorageCustomPhone))
            {
                if (!Biz.Utils.CheckUtils.CheckPhone(takeMainDetailVm.StorageCustomPhone))
                {
                    SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                    return;
                }
            }
            

            string printerName = printerInfoDto.PrinterName;
            int printerType = printerInfoDto.PrinterType;
            // The stored printer type is cast straight to PaperWidth, so its number is read as
            // that enum's value.
            Framework.Stamp.Printer printer = Framework.Stamp.PrinterFactory.GetPrinter(printerName, (Framework.Stamp.PaperWidth)printerType);

            // Each job is set to landscape, with actual paper width 840 and a dashed default pen
            // for the table lines.
            printer.PrintDocument.DefaultPageSettings.Landscape = true;//横向打印
            printer.PaperActualWidth = 840;//纸张实际宽度与缩放控制
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            // The configured page count is narrowed to short for the printer.
            printer.PageCount = (short)printerInfoDto.PageCount;

            // One boundary object is shared by every text cell in the printout and is also passed
            // to extPrinterAction.
            Framework.Stamp.Boundary boundary =
                new Framework.Stamp.Boundary(0, 3, 0, 3);
            // Header line: customer name passed through LimitString with 6, then the phone; the
            // company title; "货品：" plus the product label; and the take date as "yyyy-MM-dd",
            // right-aligned. Each cell uses the size argument written next to it.
            printer.PrintText("姓名：" + Biz.Utils.CommonUtils.LimitString(takeMainDetailVm.StorageCustomName, 6) + " " +
                              takeMainDetailVm.StorageCustomPhone, "2.5*", boundary);
            printer.PrintText(takeMainDetailVm.CompanyName, "auto", boundary);
            printer.PrintText("货品：" + takeMainDetailVm.CheckProductName, "1.5*", boundary);
            printer.PrintText(takeMainDetailVm.TakeTime.ToString("yyyy-MM-dd") + "", "*", boundary,
                Framework.Stamp.Align.Right);

            // A horizontal rule, then the column headers; a vertical line comes before each cell
            // and one more closes the row, so six columns use seven lines.
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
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

            // One table row per detail row, including empty ones; a blank storage code prints as
            // two spaces. Convert.ToString turns a null number into an empty string, so unset
            // amounts and volumes leave blank cells.
            foreach (TakeMainDetailItemVM takeMainDetailItemVm in takeMainDetailVm.StorageTakeDetailItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(
                    string.IsNullOrWhiteSpace(takeMainDetailItemVm.StorageCode)
                        ? "  "
                        : takeMainDetailItemVm.StorageCode, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.ProductSpecName), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.Amount), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.UnitVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // Summary rows use the same six columns: the first prints whatever StorageCode holds,
            // and the spec column is a single space.
            foreach (TakeMainDetailItemVM takeMainDetailItemVm in takeMainDetailVm.SumItemVmList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(takeMainDetailItemVm.StorageCode, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(" ", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.Amount), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.UnitVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(takeMainDetailItemVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            // The extra drawing runs after the table and summary rows, on the same printer and
            // boundary.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }
            // An exception from sending the job is shown in an alert with its message instead of
            // leaving the click handler.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }

        #endregion
    }
}
