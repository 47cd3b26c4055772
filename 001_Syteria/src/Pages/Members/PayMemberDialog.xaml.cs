/*
 * Shows a QR code for a member order's pay URL and polls the order status every second on a timer.
 * When the status is 3, it switches to a success view that counts down three seconds and then
 * closes. Both timers fire on thread-pool threads, so every UI change goes through
 * Dispatcher.Invoke. The view model's PayUrl and Id must be set before Loaded fires. Closing from
 * the success view tells the owning CheckMemberDialog whether to refresh purchaser info.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Pages.Members;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Syteria.Pages.Members
{
    /// <summary>
    /// PayMemberDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PayMemberDialog : Border
    {
        private string orderId = null;
        /// <summary>
        /// Polls the order status. Each callback stops the timer before the remote call and rearms
        /// it afterwards, so polls never overlap.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Created disarmed. ShowSuccessView arms it, and each tick lowers closeEffectiveTime by
        /// one.
        /// </summary>
        private Timer closeTimer;
        private Thread closeThread;
        private CheckMemberDialog checkMemberDialog;

        public PayMemberDialog(CheckMemberDialog checkMemberDialog)
        {
            InitializeComponent();
            this.checkMemberDialog = checkMemberDialog;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Seconds left before the success view closes itself, reset to 3 on each Loaded.
        /// </summary>
        private int closeEffectiveTime = 3;
        public void Close()
        {
            var viewModel = this.DataContext as PayMemberVM;
            // Stops polling so the order is no longer checked once the dialog is hidden.
            if (timer != null)
                timer.Change(-1, -1);
            SyteriaDialogHost.Hiden();

            // Only the success view closes the parent, passing whether Status is 1. Closing from
            // the pay view leaves CheckMemberDialog open.
            if (GrdPaySuccess.Visibility == Visibility.Visible)
            {
                checkMemberDialog.Close(viewModel.Status == 1);
            }

        }

        private void PayMemberDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            GrdPay.Visibility = Visibility.Visible;
            GrdPaySuccess.Visibility = Visibility.Collapsed;
            closeEffectiveTime = 3;
            if (closeThread != null && closeThread.IsAlive)
            {
                closeThread.Abort();
            }

            var viewModel = this.DataContext as PayMemberVM;
            viewModel.Status = 0;
            // Reads PayUrl, so the caller must set it before showing the dialog. The image is 200
            // by 200 pixels.
            ImagePayQrCode.Source = CreateQRCode(viewModel.PayUrl, 200, 200);
            InitializeCheckOrderStatus();
        }

        public void InitializeCheckOrderStatus()
        {
            var viewModel = this.DataContext as PayMemberVM;
            if (timer == null)
            {
                // The timer's state is the order Id, which CheckOrderStatusCallback converts to
                // the order id string. The first poll comes after one second.
                timer = new Timer(CheckOrderStatusCallback, viewModel.Id, 1000, 1000);
            }
            else
            {
                // Any earlier timer is stopped and replaced, since the dialog is reused across
                // orders and Loaded runs each time it is shown.
                timer.Change(-1, -1);
                timer = null;
                timer = new Timer(CheckOrderStatusCallback, viewModel.Id, 1000, 1000);
            }
            if (closeTimer == null)
            {
                // A due time of -1 keeps it idle until ShowSuccessView arms it.
                closeTimer = new Timer(CalcValidCloseTime, viewModel.Id, -1, -1);
            }
            else
            {
                closeTimer.Change(-1, -1);
                closeTimer = null;
                closeTimer = new Timer(CalcValidCloseTime, viewModel.Id, -1, -1);
            }
        }
        private void CalcValidCloseTime(object state)
        {
            // Stopped on entry and rearmed at the end, so ticks cannot overlap while
            // Dispatcher.Invoke waits.
            closeTimer.Change(-1, -1);
            closeEffectiveTime--;
            this.Dispatcher.Invoke(new Action(() =>
            {
                (this.DataContext as PayMemberVM).CloseTime = closeEffectiveTime;
            }));

            // Starting from 3, the ticks show 2, 1, then 0. At 0, polling is disposed and Close
            // runs on the UI thread, about three seconds after success.
            if (closeEffectiveTime <= 0)
            {
                closeTimer.Change(-1, -1);
                timer.Change(-1, -1);
                timer.Dispose();
                timer = null;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Close();
                }));
                return;
            }

            closeTimer.Change(1000, 1000);
        }

        private void CheckOrderStatusCallback(object state)
        {
            string orderId = Convert.ToString(state);
            timer.Change(-1, -1);
            var memberCenterBiz = ServiceFactory.GetSerivce<IMemberCenterService>();
            var ret = memberCenterBiz.OrderStatus(orderId);
            // DataValue 3 is taken as paid. A failed call or any other value retries one second
            // later.
            if (ret.Flag && ret.DataValue == 3)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ShowSuccessView();
                }));
                timer.Change(-1, -1);
            }
            else
            {
                timer.Change(1000, 1000);
            }
        }

        private void ShowSuccessView()
        {
            GrdPay.Visibility = Visibility.Collapsed;
            GrdPaySuccess.Visibility = Visibility.Visible;
            var viewModel = this.DataContext as PayMemberVM;
            // Close passes Status 1 to CheckMemberDialog.Close as the request to refresh purchaser
            // info.
            viewModel.Status = 1;
            closeTimer.Change(1000, 1000);
        }

        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Renders content as a UTF-8 QR bitmap with no margin using ZXing, then turns the GDI
        /// bitmap into a WPF BitmapSource.
        /// </summary>
        private ImageSource CreateQRCode(string content, int width = 128, int height = 128)
        {
            QrCodeEncodingOptions options = new QrCodeEncodingOptions()
            {
                DisableECI = true,
                CharacterSet = "UTF-8",
                Width = width,
                Height = height,
                Margin = 0,
            };
            BarcodeWriter writer = null;
            writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options = options;

            var result = writer.Write(content);
            IntPtr ptr = result.GetHbitmap();
            BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr,
                IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // CreateBitmapSourceFromHBitmap copies the pixels, so the GDI handle from GetHbitmap
            // is released here to avoid a handle leak each time a code is drawn.
            DeleteObject(ptr);
            result.Dispose();
            return bitmapSource;
        }
    }
}
