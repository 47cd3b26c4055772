/*
 * Builds a QR code image for the URL passed in, merges a logo taken from the assembly's embedded
 * resources into it, and shows the result. The OK, cancel and close buttons all simply close the
 * dialog.
 */
using Syteria.Skin.Windows.Controls;
using Syteria.Biz.Utils;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// Interaction logic for QrCodeDialog.xaml
    /// </summary>
    public partial class QrCodeDialog : UserControl
    {
        private string qrCodeUrl;
        public QrCodeDialog(string qrCodeUrl)
        {
            this.qrCodeUrl = qrCodeUrl;
            InitializeComponent();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Stream logostream = this.GetType().Assembly.GetManifestResourceStream("Syteria.Resources.qrlogo.png");
            var logoBit = new System.Drawing.Bitmap(logostream);
            // The QR bitmap is created at size 182, and the logo is merged in with a ratio of
            // 0.23.
            var bit = BarcodeUtils.Create(qrCodeUrl, 182);
            var mergerQrImg = BarcodeUtils.MergeQrImg(bit, logoBit, 0.23);

            BitmapImage logolmg = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                mergerQrImg.Save(ms, ImageFormat.Png);
                // Setting CacheOption to OnLoad makes EndInit read the whole stream at once, so
                // the image stays valid after the using block disposes the MemoryStream; Freeze
                // then makes it read-only.
                logolmg.BeginInit();
                logolmg.StreamSource = ms;
                logolmg.CacheOption = BitmapCacheOption.OnLoad;
                logolmg.EndInit();
                logolmg.Freeze();
            }
            // The WPF image now holds its own decoded copy, so the GDI bitmaps and the resource
            // stream can be disposed.
            mergerQrImg.Dispose();
            bit.Dispose();
            logoBit.Dispose();
            logostream.Dispose();
            this.ImageQrCode.Source = logolmg;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
