/*
 * Shows one broadcast, chosen by id, in a dialog. When the control loads, a Staffer job fetches
 * the record through IBroadcastService, copies its fields onto the view model in DataContext on
 * the UI thread, loads the picture if a URL is present, and passes the record to the job's report.
 * The close button shuts the dialog host that contains the control.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Syteria.Pages.Tools.Boardcast.Hall
{
    /// <summary>
    /// BroadcastLookupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class BroadcastLookupDialog : UserControl
    {
        /// <summary>
        /// Set once by the constructor and read only when the load handler fetches the record.
        /// </summary>
        private long broadcastId;

        public BroadcastLookupDialog(long broadcastId)
        {
            this.broadcastId = broadcastId;
            InitializeComponent();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // Passing the button as the target lets the routed command travel up to the dialog
            // host that contains this control.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IBroadcastService service = ServiceFactory
                    .GetSerivce<IBroadcastService>();
                BroadcastDto broadcastDto = service.GetBroadcast(broadcastId);

                // Dispatcher.Invoke runs the view-model and image updates on the UI thread and
                // waits for them to finish.
                this.Dispatcher.Invoke(() =>
                {
                    // DataContext must already hold a BroadcastLookupVM; with any other value the
                    // cast yields null and the assignments below throw.
                    BroadcastLookupVM broadcastLookupVM = this.DataContext as BroadcastLookupVM;
                    broadcastLookupVM.Content = broadcastDto.Content;
                    broadcastLookupVM.Image = broadcastDto.Image;
                    broadcastLookupVM.Location = broadcastDto.Location;
                    broadcastLookupVM.Title = broadcastDto.Title;
                    broadcastLookupVM.Phone = broadcastDto.Phone;
                    broadcastLookupVM.Volume = broadcastDto.Volume;
                    broadcastLookupVM.ImageUrl = broadcastDto.ImageUrl;
                    broadcastLookupVM.FarmTypeId = broadcastDto.FarmTypeId;
                    broadcastLookupVM.FarmTypeName = broadcastDto.FarmTypeName;
                    broadcastLookupVM.AddTime = broadcastDto.AddTime;

                    // A null, empty or whitespace URL leaves the image source as it was.
                    if (!string.IsNullOrWhiteSpace(broadcastDto.ImageUrl))
                        this.ImgBroadcast.Source = BitmapFrame.Create(
                                new Uri(broadcastDto.ImageUrl));
                });

                // Runs only after the synchronous UI update above has returned.
                d.FromBaseDto(broadcastDto);
            };
            // Called after the handler is attached, so the handler is in place when the job runs.
            staffer.Start();
        }
    }
}
