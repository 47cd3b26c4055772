/*
 * Shows a dialog with the remaining-stock detail for one shipper and farm type, and can print it
 * as a landscape table. When the control loads, it fetches the purchaser company info and then the
 * remaining-stock detail inside a Staffer job. It copies the results into the bound
 * OverstockNetGarlicDetailVM on the UI thread and derives purchase, sale and remaining totals
 * there. Print reads that same view model, so it shows whatever the last load filled in. It lays
 * out a title row, a ten-column header, one row per specification and a totals row.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// OverstockNetGarlicDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class OverstockNetGarlicDetailDialog : UserControl
    {
        /// <summary>
        /// Both ids are captured by the constructor and read back in UserControl_Loaded, so the
        /// first load always uses the values the dialog was opened with.
        /// </summary>
        private long shipperId;
        private long farmTypeId;
        public OverstockNetGarlicDetailDialog(long shipperId,long farmTypeId)
        {
            this.shipperId = shipperId;
            this.farmTypeId = farmTypeId;
            InitializeComponent();
        }

        /// <summary>
        /// Loading is deferred to Loaded so that the XAML has been initialized and the DataContext
        /// is available when the result is written.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadOverstockOder(shipperId, farmTypeId);
        }

        /// <summary>
        /// Can also be called directly to reload with other ids, because it clears the detail list
        /// before refilling it. Any failure is reported through d.FromBaseDto, and the view model
        /// is only touched when the detail call succeeds.
        /// </summary>
        public void LoadOverstockOder(long shipperId,long farmTypeId)
        {
            Staffer s = new Staffer(this);
            s.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var purchaserDto = purchaserService.GetPurchaserCompanyInfo();
                // If the company info call fails, its result is handed to the job and the detail
                // call is skipped, so a company-info failure and an empty result never show at the
                // same time.
                if (!purchaserDto.Flag)
                {
                    d.FromBaseDto(purchaserDto);
                    return;
                }
                INetGarlicService serivce = ServiceFactory.GetSerivce<INetGarlicService>();
                var shipperProductDetailDto = serivce.GetRemainDetail(shipperId,farmTypeId);
                if (shipperProductDetailDto.Flag)
                {
                    // View-model writes are marshalled through Dispatcher.Invoke because bound
                    // properties and the observable list must be changed on the UI thread.
                    Dispatcher.Invoke(() =>
                    {
                        var model = this.DataContext as OverstockNetGarlicDetailVM;
                        model.CompanyName = purchaserDto.CompanyName;
                        model.FarmTypeId = shipperProductDetailDto.FarmTypeId;
                        model.FarmTypeName = shipperProductDetailDto.FarmTypeName;                        
                        model.ShipperId = shipperProductDetailDto.ShipperId;
                        model.ShipperName = shipperProductDetailDto.ShipperName;
                        // The displayed update date is the local date at load time, not a value
                        // returned by the service.
                        model.LastUpdateTime = DateTime.Now.ToShortDateString();
                        // Without this Clear, each repeated load would append a second copy of
                        // every specification row.
                        model.OverstockNetGarlicDetailInfoVMList.Clear();
                        // The DTO's TotalPrice fields map to the view model's Money fields, and
                        // its Remain* fields map to Over*. Only the remaining tunnage is carried
                        // for tonnage totals; purchase and sale tunnage appear per row but are
                        // never summed.
                        foreach(ShipperProductDto item in shipperProductDetailDto.ShipperProductList)
                        {                            
                            model.OverstockNetGarlicDetailInfoVMList.Add(new OverstockNetGarlicDetailInfoVM
                            {
                                Id = item.Id,
                                SpecificationId = item.SpecificationId,
                                SpecificationName = item.SpecificationName,
                                LastUpdateTime = item.LastUpdateTime,
                                PurchaseVolume = item.PurchaseVolume,
                                PurchaseTunnage = item.PurchaseTunnage,                             
                                PurchaseAvgPrice = item.PurchaseAvgPrice,
                                PurchaseMoney = item.PurchaseTotalPrice,
                                SaleTunnage = item.SaleTunnage,
                                SaleVolume = item.SaleVolume,
                                SaleAvgPrice = item.SaleAvgPrice,
                                SaleMoney = item.SaleTotalPrice,
                                OverTunnage = item.RemainTunnage,
                                OverVolume = item.RemainVolume,
                                OverAvgPrice = item.RemainAvgPrice,
                                OverMoney = item.RemainTotalPrice                                
                            });
                        }
                        // With no rows, the total properties are not written, so they keep
                        // whatever values they held before.
                        if (model.OverstockNetGarlicDetailInfoVMList.Count > 0)
                        {
                            List<OverstockNetGarlicDetailInfoVM> oList = model.OverstockNetGarlicDetailInfoVMList.ToList();
                            double purchaseVolume = oList.Sum(t => t.PurchaseVolume);
                            double purchaseMoney = oList.Sum(t => t.PurchaseMoney);
                            model.TotalPurchaseVolume = Convert.ToString(purchaseVolume);
                            model.TotalPurchaseMoney = Convert.ToString(purchaseMoney);
                            // This is a weighted average rather than a mean of the row averages,
                            // and a zero volume yields "0" instead of a division result. For
                            // example, money 1234.5 over volume 300 gives 4.115, rounded to four
                            // places with midpoints away from zero.
                            model.TotalPurchaseAvgPrice = purchaseVolume == 0 ? "0" : Math.Round(purchaseMoney / purchaseVolume, 4, MidpointRounding.AwayFromZero).ToString();

                            double saleVolume = oList.Sum(t => t.SaleVolume);
                            double saleMoney = oList.Sum(t => t.SaleMoney);
                            model.TotalSaleVolume = Convert.ToString(saleVolume);
                            model.TotalSaleMoney = Convert.ToString(saleMoney);
                            model.TotalSaleAvgPrice = saleVolume == 0 ? "0" : Math.Round(saleMoney / saleVolume, 4, MidpointRounding.AwayFromZero).ToString();

                            double overVolume = oList.Sum(t => t.OverVolume);
                            double overTunnage = oList.Sum(t => t.OverTunnage);
                            model.TotalOverVolume = Convert.ToString(overVolume);
                            model.TotalOverTunnage = Convert.ToString(overTunnage);
                            // The remaining average is computed as (purchase money − sale money) /
                            // remaining volume, not from the rows' OverMoney. For example, 1000 −
                            // 400 over 150 gives 4.
                            model.TotalOverAvgPrice = overVolume == 0 ? "0" : Math.Round((purchaseMoney - saleMoney) / overVolume, 4, MidpointRounding.AwayFromZero).ToString();
                        }
                    });
                }
                // This runs whether or not the detail call succeeded, so the job always receives
                // the detail call's status and message.
                d.FromBaseDto(shipperProductDetailDto);                
            };
            s.Start();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Passes a null parameter and uses the clicked button as the command target, so the
            // host that contains this button is the one that closes.
            SyteriaDialogHost.CloseDialogCommand.Execute((object)null, sender as Button);
        }

        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            Print();
        }

        // extPrinterAction: 打印外延动作，即在完成标准打印动作后要附加额外的打印内容，通过此参数外调给后台执行。
        private void Print(Action<Printer, Boundary> extPrinterAction = null)
        {
            // The printout uses the view model's current contents, so it reflects the last
            // completed load.
            var model = this.DataContext as OverstockNetGarlicDetailVM;
            #region 打印站位数据
            ICommonService service = ServiceFactory.GetSerivce<ICommonService>();
            PrinterInfoDto printer = service.GetLocalPrinter();
            // Both checks return before a Printer is created and show an alert telling the user
            // what to configure.
            if (string.IsNullOrWhiteSpace(printer.PrinterName))
            {
                SyteriaDialogHost.Show(content: new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (printer.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(content: new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            #endregion

            string printerName = printer.PrinterName;
            int printerType = printer.PrinterType;
            // The stored printer type is cast directly to PaperWidth, which is why a type of zero
            // or less is rejected just above.
            Printer p = PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType);
            p.PrintDocument.DefaultPageSettings.Landscape = true;
            p.PaperActualWidth = 1040;
            p.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            p.PageCount = (short)printer.PageCount;
            // The same Boundary is reused for every cell, so all cells share one inset.
            Boundary minB = new Boundary(0, 3, 0, 3);
            // Title row: the shipper and farm type take 2* each, the company name is sized to its
            // text with "auto", and the date takes 4* and is right-aligned.
            p.PrintText("收购商：" + model.ShipperName, "2*", minB, Align.Center);
            p.PrintText("类型:" + model.FarmTypeName, "2*", minB);
            p.PrintText(model.CompanyName + " 余货单", "auto", minB);
            p.PrintText(model.LastUpdateTime, "4*", minB, Align.Right);
            p.NewRow();
            p.PrintHorizontalLineWidthPen();
            p.NewRow();
            // Each of the ten columns is preceded by a vertical line and the row closes with one
            // more, giving eleven lines per row. The data rows and totals row repeat exactly this
            // pattern so that the columns line up.
            p.PrintVerticalLineWidthPen();
            p.PrintText("规格", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("收购重量", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("收购金额", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("收购平均价", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("出售重量", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("出售金额", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("出售平均价", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("余货重量", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("余货吨数", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText("余货平均价", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.NewRow();
            p.PrintHorizontalLineWidthPen();
            p.NewRow();
            // Each specification row is followed by a horizontal rule, so every row sits in its
            // own box.
            foreach (var item in model.OverstockNetGarlicDetailInfoVMList)
            {
                p.PrintVerticalLineWidthPen();
                p.PrintText(item.SpecificationName, "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.PurchaseVolume), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.PurchaseMoney), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.PurchaseAvgPrice), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.SaleVolume), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.SaleMoney), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.SaleAvgPrice), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.OverVolume), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.OverTunnage), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.PrintText(Convert.ToString(item.OverAvgPrice), "*", minB);
                p.PrintVerticalLineWidthPen();
                p.NewRow();
                p.PrintHorizontalLineWidthPen();
                p.NewRow();
            }
            // The totals row prints the strings already computed in LoadOverstockOder; nothing is
            // recalculated here.
            p.PrintVerticalLineWidthPen();
            p.PrintText("总计", "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalPurchaseVolume), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalPurchaseMoney), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalPurchaseAvgPrice), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalSaleVolume), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalSaleMoney), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalSaleAvgPrice), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalOverVolume), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalOverTunnage), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.PrintText(Convert.ToString(model.TotalOverAvgPrice), "*", minB);
            p.PrintVerticalLineWidthPen();
            p.NewRow();
            p.PrintHorizontalLineWidthPen();
            // 执行APP的打印外延动作
            if (extPrinterAction != null)
            {
                // The caller's extra content is drawn after the totals rule and before printing
                // starts, using the same printer and boundary.
                extPrinterAction(p, minB);
            }
            try
            {
                // Only errors thrown while printing is started are caught here and shown to the
                // user as an alert.
                p.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }
    }
}
