/*
 * Shows the SMS service packages fetched from the server as rows, each with its own buy button.
 * Picking a package opens a pay-type dialog. Confirming that dialog records the payment type on
 * the row, stores the row in SelectSaasSms, closes this dialog and raises OkClick. On Load, a
 * Staffer fetches the packages and appends one SaasSmsVM per returned package to the OpenSmsVM
 * held as DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Saas
{
    /// <summary>
    ///     OpenSmsDialog.xaml 的交互逻辑
    /// </summary>
    public partial class OpenSmsDialog : UserControl
    {
        public OpenSmsDialog()
        {
            InitializeComponent();
        }

        public event Action<OpenSmsDialog> OkClick;
        public event Action<OpenSmsDialog> CancelClick;

        public SaasSmsVM SelectSaasSms { get; set; }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The view model is read before the Staffer starts. Rows are added only when the remote
        /// call reports Flag, and the result is handed to the Staffer either way.
        /// </summary>
        public void Refresh()
        {
            OpenSmsVM openSmsVm = this.DataContext as OpenSmsVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                ISaasService saasService = ServiceFactory.GetSerivce<ISaasService>();
                RemoteCollection<SaasDto> saasDtoList = saasService.GetSmsAll();
                if (saasDtoList.Flag)
                {
                    // Additions to the collection go through the dispatcher because the collection
                    // is bound to the ItemsControl in the item list.
                    this.Dispatcher.Invoke(() =>
                    {
                        foreach (var it in saasDtoList)
                        {
                            SaasSmsVM saasSmsVm = new SaasSmsVM();
                            saasSmsVm.Id = it.Id;
                            saasSmsVm.Name = it.Name;
                            saasSmsVm.SmsMoney = it.SaasMoney;
                            openSmsVm.SaasSmsVmList.Add(saasSmsVm);
                        }
                    });
                }
                d.FromBaseDto(saasDtoList);
            };
            staffer.Start();
        }

        private void BtnOpenSms_Click(object sender, RoutedEventArgs e)
        {
            // The button sits in the item template, so its DataContext is the package row that was
            // clicked.
            SaasSmsVM saasSmsVm = (sender as Button).DataContext as SaasSmsVM;
            PayTypeDialog dialog = new PayTypeDialog();
            dialog.OkClick += dialog1 =>
            {
                // SelectSaasSms is set before OkClick is raised so that handlers can read the
                // chosen package and its payment type. The dialog is closed through the original
                // buy button, captured here as sender, rather than through the pay-type dialog.
                saasSmsVm.PayType = dialog1.PayType;
                this.SelectSaasSms = saasSmsVm;
                SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
                if (this.OkClick != null)
                    this.OkClick(this);
            };
            SyteriaDialogHost.Show(null, dialog);
        }
    }
}
