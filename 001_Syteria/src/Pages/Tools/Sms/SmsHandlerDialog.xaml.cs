/*
 * Runs the messaging dialog. On load it selects the first tab and calls Refresh, which fetches the
 * purchaser's messaging config and writes its expiry text and message count into the SmsHandlerVM
 * DataContext. Once OpenStatus is 1, it hides the open-subscription button. Tab selection and
 * FrameSms navigation are kept in step both ways: choosing a tab navigates the frame, and a
 * navigation inside the frame selects the matching tab. Opening a subscription shows
 * OpenSmsDialog, whose OkClick hands its selection to CreateSmsOrder. CreateSmsOrder requests an
 * order from ISaasService and shows a QR code for the returned payment URL.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.Pages.Tools.Saas;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Sms
{
    /// <summary>
    /// Interaction logic for SmsHandlerDialog.xaml
    /// </summary>
    public partial class SmsHandlerDialog : UserControl
    {
        public SmsHandlerDialog()
        {
            InitializeComponent();
        }


       
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting index 0 raises SelectionChanged, which navigates FrameSms to the first tab's
            // page. The HasItems guard avoids selecting an index that does not exist.
            if (TabMenus.HasItems)
            {
                TabMenus.SelectedIndex = 0;
            }
            Refresh();
        }

        public void Refresh()
        {
            Staffer staffer = new Staffer(this);
            // This status load runs without the progress bar. The work is in DoExecute, and the
            // result goes to d through FromBaseDto.
            staffer.IsDisplayProgressBar = false;
            staffer.DoExecute += (o, d) =>
            {
                ISmsService smsService = ServiceFactory.GetSerivce<ISmsService>();
                SmsPurchaserConfigDto smsPurchaserDto = smsService.GetPurchaserSmsConfig();
                // The labels and button change only when Flag is set; otherwise they keep their
                // previous values. The dto is still passed to d.FromBaseDto in either case.
                if (smsPurchaserDto.Flag)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // With the "as" cast, any DataContext other than SmsHandlerVM yields null
                        // and the assignments below would fail, so the dialog needs that view
                        // model set.
                        SmsHandlerVM smsHandlerVm = this.DataContext as SmsHandlerVM;
                        // Only OpenStatus 1 hides the button and shows LimitOpenTime. Any other
                        // value shows the button again and sets the text to "未开通".
                        if (smsPurchaserDto.OpenStatus == 1)
                        {
                            BtnOpenSmsSaas.Visibility = Visibility.Collapsed;                            
                            smsHandlerVm.OpenLimitTime = smsPurchaserDto.LimitOpenTime;
                        }
                        else
                        {
                            BtnOpenSmsSaas.Visibility = Visibility.Visible;
                            smsHandlerVm.OpenLimitTime = "未开通";
                        }
                        // For example, an SmsCount of 120 is shown as "120 条".
                        smsHandlerVm.SmsCountText = string.Format("{0} 条", smsPurchaserDto.SmsCount);
                    }));                    
                }
                d.FromBaseDto(smsPurchaserDto);
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // Tab items are expected to be Link objects. The first newly added one supplies
                // the URL that FrameSms is redirected to.
                Link current = e.AddedItems[0] as Link;
                PagesHelper.RedirectToPage(FrameSms, current.UrlSource);
            }
        }

        private void FrameSms_OnNavigated(object sender, NavigationEventArgs e)
        {
            // Navigations can also start inside the frame, so this maps the frame's new source
            // back to a tab. If the selected tab's URL differs, the tab whose UrlSource equals the
            // source is selected; when none matches, the selection is left alone.
            if (TabMenus.SelectedItems != null && TabMenus.SelectedItems.Count > 0)
            {
                Link current = TabMenus.SelectedItems[0] as Link;
                if (current.UrlSource != e.Source)
                {
                    Link last = TabMenus.ItemsSource.OfType<Link>().FirstOrDefault(lk => lk.UrlSource == e.Source);
                    if (last!=null)
                    {
                       // Setting SelectedItem raises SelectionChanged, which redirects FrameSms to
                       // that same source.
                       TabMenus.SelectedItem = last;
                    }
                }
            }
            else
            {
                // When no tab is selected, the source is assigned as SelectedValue, and the tab
                // list resolves the item through its selected-value binding.
                TabMenus.SelectedValue = e.Source;
            }
        }

        private void BtnOpenSmsSaas_Click(object sender, RoutedEventArgs e)
        {
            OpenSmsDialog dialog = new OpenSmsDialog();
            // CreateSmsOrder runs when the user confirms in OpenSmsDialog. The dialog passes
            // itself so its current selection can be read.
            dialog.OkClick += CreateSmsOrder;
            SyteriaDialogHost.Show(null, dialog);
        }

        private void CreateSmsOrder(OpenSmsDialog dialog)
        {
            // The chosen package is read here before Staffer starts. Its Id and PayType are then
            // captured by the lambda.
            SaasSmsVM saasSmsVm = dialog.SelectSaasSms;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                ISaasService saasService = ServiceFactory.GetSerivce<ISaasService>();
                OpenSaasOrderDto openSaasOrderDto = saasService.OpenSaas(saasSmsVm.Id, saasSmsVm.PayType);
                // The QR dialog is shown only for a successful order, and the dto goes to
                // d.FromBaseDto either way. The dialog is built on the dispatcher and receives
                // SaasPayUrl as its content.
                if (openSaasOrderDto.Flag)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        QrCodeDialog qrCodeDialog = new QrCodeDialog(openSaasOrderDto.SaasPayUrl);
                        SyteriaDialogHost.Show(null, qrCodeDialog);
                    }));
                }
                d.FromBaseDto(openSaasOrderDto);
            };
            staffer.Start();
        }

        private void BtnRechargeSms_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
