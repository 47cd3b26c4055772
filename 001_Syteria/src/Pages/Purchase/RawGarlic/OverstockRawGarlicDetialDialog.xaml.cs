/*
 * Shows and prints the remaining-stock detail for one shipper and farm type. The constructor
 * stores the two ids, and the Loaded handler passes them to LoadOverstockOder. That method fetches
 * the purchaser company info and the remain detail through services, copies them into the
 * OverstockRawGarlicDetailVM taken from DataContext, and computes the totals. Print reads that
 * same view model, so it prints whatever the last load left there, laid out as a ten-column table
 * with a totals row.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// OverstockRawGarlicDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class OverstockRawGarlicDetailDialog : UserControl
    {
        /// <summary>
        /// Set only by the constructor and read by the Loaded handler; LoadOverstockOder uses its
        /// own parameters and does not write these fields back.
        /// </summary>
        private long shipperId;
        private long farmTypeId;

        #region [ 构造函数 ]

        /// <summary>
        /// 初始化 <see cref="OverstockRawGarlicDetailDialog"/> 类的新实例。
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="farmTypeId"></param>
        public OverstockRawGarlicDetailDialog(long shipperId, long farmTypeId)
        {
            // The ids are stored before InitializeComponent, so they are in place when Loaded
            // fires later and calls the loader.
            this.shipperId = shipperId;
            this.farmTypeId = farmTypeId;
            InitializeComponent();
        }

        #endregion

        #region [ 加载 ]
        /// <summary>
        /// Runs on every Loaded event. A repeated load does not duplicate rows, because the loader
        /// clears the detail list before refilling it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadOverstockOder(shipperId,farmTypeId);
        }
        #endregion

        /// <summary>
        /// 获取指定的余货信息。
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="farmTypeId"></param>
        public void LoadOverstockOder(long shipperId, long farmTypeId)
        {
            // The work is attached to DoExecute and started at the end of the method. The handler
            // reports its outcome through d.FromBaseDto.
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                // Company info is requested first. If its Flag is false, that DTO goes to d and
                // the handler returns, so GetRemainDetail is never called.
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserDto = purchaserService.GetPurchaserCompanyInfo();
                if (!purchaserDto.Flag)
                {
                    d.FromBaseDto(purchaserDto);
                    return;
                }
                IRawGarlicService service = ServiceFactory.GetSerivce<IRawGarlicService>();

                ShipperProductDetailDto shipperProductDetail = service.GetRemainDetail(shipperId, farmTypeId);

                // When Flag is false the view model is left as it was, but the detail DTO still
                // reaches d below.
                if (shipperProductDetail.Flag)
                {
                    // Dispatcher.Invoke runs the view-model updates on the control's dispatcher
                    // thread and waits for them. The list and totals are therefore filled before
                    // d.FromBaseDto is called.
                    this.Dispatcher.Invoke(() =>
                    {
                        #region 详情
                        /*基本信息*/
                        OverstockRawGarlicDetailVM overstockRawGarlicdetailVM = this.DataContext as OverstockRawGarlicDetailVM;
                        overstockRawGarlicdetailVM.CompanyName = purchaserDto.CompanyName;
                        overstockRawGarlicdetailVM.FarmTypeId = shipperProductDetail.FarmTypeId;
                        overstockRawGarlicdetailVM.FarmTypeName = shipperProductDetail.FarmTypeName;
                        overstockRawGarlicdetailVM.ShipperId = shipperProductDetail.ShipperId;
                        overstockRawGarlicdetailVM.ShipperName = shipperProductDetail.ShipperName;
                        // The header date is today's local short date at load time, not a time
                        // from the DTO. It is also the date Print puts in the title row.
                        overstockRawGarlicdetailVM.LastUpdateTime = DateTime.Now.ToShortDateString();


                        /*明细*/
                        overstockRawGarlicdetailVM.OverstockRawGarlicDetailInfoVMList.Clear();

                        // Each ShipperProductDto becomes one row. The DTO's *TotalPrice values map
                        // to the *Money properties, and the Remain* values map to the Over*
                        // properties.
                        foreach (ShipperProductDto shipperProductDto in shipperProductDetail.ShipperProductList)
                        {
                            OverstockRawGarlicDetailInfoVM overstockRawGarlicdetailInfoVM = new OverstockRawGarlicDetailInfoVM();

                            overstockRawGarlicdetailInfoVM.Id = shipperProductDto.Id;
                            overstockRawGarlicdetailInfoVM.SpecificationId = shipperProductDto.SpecificationId;
                            overstockRawGarlicdetailInfoVM.SpecificationName = shipperProductDto.SpecificationName;
                            overstockRawGarlicdetailInfoVM.LastUpdateTime = shipperProductDto.LastUpdateTime;
                            overstockRawGarlicdetailInfoVM.PurchaseVolume = shipperProductDto.PurchaseVolume;
                            overstockRawGarlicdetailInfoVM.PurchaseTunnage = shipperProductDto.PurchaseTunnage;
                            overstockRawGarlicdetailInfoVM.PurchaseAvgPrice = shipperProductDto.PurchaseAvgPrice;
                            overstockRawGarlicdetailInfoVM.PurchaseMoney = shipperProductDto.PurchaseTotalPrice;
                            overstockRawGarlicdetailInfoVM.SaleTunnage = shipperProductDto.SaleTunnage;
                            overstockRawGarlicdetailInfoVM.SaleVolume = shipperProductDto.SaleVolume;
                            overstockRawGarlicdetailInfoVM.SaleAvgPrice = shipperProductDto.SaleAvgPrice;
                            overstockRawGarlicdetailInfoVM.SaleMoney = shipperProductDto.SaleTotalPrice;
                            overstockRawGarlicdetailInfoVM.OverTunnage = shipperProductDto.RemainTunnage;
                            overstockRawGarlicdetailInfoVM.OverVolume = shipperProductDto.RemainVolume;
                            overstockRawGarlicdetailInfoVM.OverAvgPrice = shipperProductDto.RemainAvgPrice;
                            overstockRawGarlicdetailInfoVM.OverMoney = shipperProductDto.RemainTotalPrice;

                            overstockRawGarlicdetailVM.OverstockRawGarlicDetailInfoVMList.Add(overstockRawGarlicdetailInfoVM);
                        }

                        /*合计*/
                        if (overstockRawGarlicdetailVM.OverstockRawGarlicDetailInfoVMList.Count > 0)
                        {
                            // The sums run over a List snapshot of the rows. If there are no rows,
                            // this block is skipped and every Total* property keeps the string it
                            // held before.
                            List<OverstockRawGarlicDetailInfoVM> list = overstockRawGarlicdetailVM.OverstockRawGarlicDetailInfoVMList.ToList();

                            double totalPurchaseVolume = list.Sum(t => t.PurchaseVolume);
                            double totalPurchaseMoney = list.Sum(t => t.PurchaseMoney);
                            overstockRawGarlicdetailVM.TotalPurchaseVolume = Convert.ToString(totalPurchaseVolume);
                            overstockRawGarlicdetailVM.TotalPurchaseMoney = Convert.ToString(totalPurchaseMoney);
                            // Average is total money divided by total volume, rounded to 4
                            // decimals with midpoints away from zero. For example, money 1000 over
                            // volume 300 gives "3.3333". A zero volume yields "0" instead of the
                            // Infinity or NaN that double division would give.
                            overstockRawGarlicdetailVM.TotalPurchaseAvgPrice = totalPurchaseVolume == 0d ? "0" : Math.Round(totalPurchaseMoney / totalPurchaseVolume, 4, MidpointRounding.AwayFromZero).ToString();

                            double totalSaleVolume = list.Sum(t => t.SaleVolume);
                            double totalSaleMoney = list.Sum(t => t.SaleMoney);
                            overstockRawGarlicdetailVM.TotalSaleVolume = Convert.ToString(totalSaleVolume);
                            overstockRawGarlicdetailVM.TotalSaleMoney = Convert.ToString(totalSaleMoney);
                            overstockRawGarlicdetailVM.TotalSaleAvgPrice = totalSaleVolume == 0d ? "0" : Math.Round(totalSaleMoney / totalSaleVolume, 4, MidpointRounding.AwayFromZero).ToString();

                            // Both remaining volume and remaining tonnage are summed, but only the
                            // volume is used as the divisor below.
                            double totalOverVolume = list.Sum(t => t.OverVolume);
                            double totalOverTunnage = list.Sum(t => t.OverTunnage);
                            overstockRawGarlicdetailVM.TotalOverVolume = Convert.ToString(totalOverVolume);
                            overstockRawGarlicdetailVM.TotalOverTunnage = Convert.ToString(totalOverTunnage);
                            // The remaining average price is not an average of the rows'
                            // OverAvgPrice. It is purchase money minus sale money, divided by
                            // remaining volume. For example, (1000 − 400) / 150 gives "4". A zero
                            // remaining volume gives "0".
                            overstockRawGarlicdetailVM.TotalOverAvgPrice = totalOverVolume == 0d ? "0" : Math.Round((totalPurchaseMoney - totalSaleMoney) / totalOverVolume, 4, MidpointRounding.AwayFromZero).ToString();
                        }
                        #endregion
                    });
                }

                // Reached whenever the company lookup succeeded, whether or not the detail Flag
                // was true, so d carries the detail result in both cases.
                d.FromBaseDto(shipperProductDetail);
            };
            // Called after the handler is attached, so the work runs with it in place.
            staffer.Start();
        }

        #region Event Handler

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the enclosing dialog host by executing its close command with the clicked
            // button as the target.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            // No extension callback is passed, so the printout holds only the title, the table and
            // the totals.
            Print();
        }

        #endregion
        #region Func
        /// <summary>
        /// The optional callback is given the configured printer and shared boundary after the
        /// table has been laid out, so anything it prints follows the totals row.
        /// </summary>
        void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            OverstockRawGarlicDetailVM overstockRawGarlicdetailVM = this.DataContext as OverstockRawGarlicDetailVM;
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            PrinterInfoDto printInfo = commonService.GetLocalPrinter();

            // The printer name is checked first, then the printer type. Printing starts only when
            // a name is set and the type is positive; otherwise an alert explains which setting is
            // missing.
            if (string.IsNullOrWhiteSpace(printInfo.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
            }
            else if (printInfo.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
            }
            else
            {
                string printerName = printInfo.PrinterName;
                int paperType = printInfo.PrinterType;
                #region 准备要打印的数据

                #region Title

                // The stored printer type is cast straight to PaperWidth, so its numeric values
                // must line up with that enum. Landscape, actual paper width, dash pen and page
                // count are all set before any text is laid out.
                Printer printer = PrinterFactory.GetPrinter(printerName, (PaperWidth)paperType);
                printer.PrintDocument.DefaultPageSettings.Landscape = true;
                printer.PaperActualWidth = 1040;

                printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                printer.PageCount = (short)printInfo.PageCount;

                // One boundary instance is reused for every cell, the title row included.
                Boundary boundary = new Boundary(0, 3, 0, 3);
                // The title row has four cells in this order: shipper, farm type, company name
                // with the document title, then the load date right-aligned. The widths are passed
                // as the strings shown.
                printer.PrintText("收购商：" + overstockRawGarlicdetailVM.ShipperName, "2*", boundary, Align.Left);
                printer.PrintText("类型:" + overstockRawGarlicdetailVM.FarmTypeName, "2*", boundary);
                printer.PrintText(overstockRawGarlicdetailVM.CompanyName + " 余货单", "auto", boundary);
                printer.PrintText(overstockRawGarlicdetailVM.LastUpdateTime, "4*", boundary, Align.Right);
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
                printer.NewRow();
                #endregion

                #region details

                // Every table row follows one pattern: a vertical line before each cell and after
                // the last, then NewRow, a horizontal line and NewRow. There are ten columns, and
                // the header, each detail row and the totals row must keep them in the same order
                // for the values to sit under the right headings.
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("规格", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("收购重量", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("收购金额", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("收购平均价", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("出售重量", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("出售金额", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("出售平均价", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("余货重量", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("余货吨数", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText("余货平均价", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
                printer.NewRow();

                // Rows are printed from the view model's list as the last load left it. Numeric
                // values are turned to text with Convert.ToString, which uses the current culture
                // and no fixed decimal count.
                foreach (OverstockRawGarlicDetailInfoVM order in overstockRawGarlicdetailVM.OverstockRawGarlicDetailInfoVMList)
                {
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(order.SpecificationName, "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.PurchaseVolume), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.PurchaseMoney), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.PurchaseAvgPrice), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.SaleVolume), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.SaleMoney), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.SaleAvgPrice), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.OverVolume), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.OverTunnage), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.PrintText(Convert.ToString(order.OverAvgPrice), "*", boundary);
                    printer.PrintVerticalLineWidthPen();
                    printer.NewRow();
                    printer.PrintHorizontalLineWidthPen();
                    printer.NewRow();
                }

                /*合计*/
                printer.PrintVerticalLineWidthPen();
                // The totals are already strings built during loading. Convert.ToString passes
                // them through, and a total missing after an empty load prints as empty text.
                printer.PrintText("总计", "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalPurchaseVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalPurchaseMoney), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalPurchaseAvgPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalSaleVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalSaleMoney), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalSaleAvgPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalOverVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalOverTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(overstockRawGarlicdetailVM.TotalOverAvgPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                // The closing horizontal line has no NewRow after it, so extension content starts
                // on the same row position.
                printer.PrintHorizontalLineWidthPen();

                #endregion
                #endregion


                // The callback runs after all table content is queued and before Start.
                if (extPrinterAction != null)
                {
                    extPrinterAction(printer, boundary);
                }

                // Only failures thrown by Start are caught here and shown with their message.
                // Earlier failures, such as in GetPrinter or the settings lookup, are not handled
                // in this method.
                try
                {
                    printer.Start();
                }
                catch (Exception ex)
                {
                    SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
                }

            }
        }

        #endregion
    
    }
}
