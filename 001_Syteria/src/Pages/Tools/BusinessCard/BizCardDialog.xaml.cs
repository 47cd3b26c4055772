/*
 * 企业名片：读取并保存公司名称、电话、地址、二维码图片(Base64)以及名片要附在哪些单据上
 * (IEnterpriseCardService)。打印时名片附在 Targets 含有该单据代码的单据后面。
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Syteria.Pages.Tools.BusinessCard
{
    /// <summary>
    /// 企业名片
    /// </summary>
    public partial class BizCardDialog : UserControl
    {
        /// <summary>
        /// Base64 text of the image currently shown, kept apart from the Image control so that Save
        /// can send it; null or blank means no image.
        /// </summary>
        private string qrCode;

        public BizCardDialog()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                EnterpriseCardDto dto = ServiceFactory.GetSerivce<IEnterpriseCardService>().GetEnterpriseCard();
                // On failure the fields stay as they were; the result still goes to Staffer
                // through d.FromBaseDto.
                if (dto.Flag)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TxtbCompanyName.Text = dto.CompanyName;
                        TxtbPhone.Text = dto.PhoneNumber;
                        TxtbAddress.Text = dto.Address;
                        ShowQrCode(dto.QrCode);
                        foreach (CheckBox box in WpTargets.Children)
                        {
                            // Each check box's Tag holds a document code; the box is ticked only
                            // when Targets contains that code, and a null Targets leaves every box
                            // unticked.
                            box.IsChecked = dto.Targets != null && dto.Targets.Contains((string)box.Tag);
                        }
                    }));
                }
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void ShowQrCode(string base64)
        {
            qrCode = base64;
            // Cleared first so that a blank value removes the previous image instead of leaving it
            // shown.
            ImgQrCode.Source = null;
            if (!string.IsNullOrWhiteSpace(base64))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // The decoded bytes go into a memory stream that BitmapImage reads during EndInit;
                // text that is not valid Base64 throws FormatException here.
                image.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
                image.EndInit();
                ImgQrCode.Source = image;
            }
        }

        private void BtnUploadFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "图片文件 (*.png;*.jpg;*.jpeg)|*.png;*.jpg;*.jpeg";
            if (dialog.ShowDialog() == true)
            {
                // The file's bytes are stored as Base64, so an uploaded image takes the same path
                // as one loaded from the service.
                ShowQrCode(Convert.ToBase64String(File.ReadAllBytes(dialog.FileName)));
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            string companyName = TxtbCompanyName.Text;
            string phone = TxtbPhone.Text;
            string address = TxtbAddress.Text;
            // Tags of the ticked boxes are joined with commas: for example, boxes tagged a and b
            // give "a,b".
            string configValue = string.Join(",", WpTargets.Children.OfType<CheckBox>().Where(box => box.IsChecked == true).Select(box => (string)box.Tag));
            // Every value is read into a local before Staffer starts, so the save work does not
            // touch any control.
            string qr = qrCode;
            Staffer staffer = new Staffer(this);
            // The dialog closes only when Staffer reports success; otherwise it stays open with
            // the data that was entered.
            staffer.OnSuccess += (control, args) => SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
            staffer.DoExecute += (o, d) =>
            {
                d.FromBaseDto(ServiceFactory.GetSerivce<IEnterpriseCardService>().SaveEnterpriseCard(qr, companyName, address, phone, configValue));
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
