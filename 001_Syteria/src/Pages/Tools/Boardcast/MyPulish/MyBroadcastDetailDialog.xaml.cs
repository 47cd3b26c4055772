/*
 * Backs a dialog that shows one broadcast, lets the user edit its fields and replace its image,
 * and saves the changes. When the dialog loads, it fetches the farm-type list and the broadcast
 * for the id given to the constructor, copies them into the MyBroadcastDetailVM held in
 * DataContext, and shows the remote image. Opening the farm-type drop-down reloads the list.
 * Saving validates the bound form, uploads an image only if a new local file was picked, closes
 * the dialog on success and raises OkClick. The handlers cast DataContext to MyBroadcastDetailVM,
 * so one must be set before the dialog loads.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Boardcast.MyPulish
{
    /// <summary>
    /// MyBroadcastDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MyBroadcastDetailDialog
    {
        /// <summary>
        /// Set before InitializeComponent and read only by the load handler to fetch the record;
        /// saving uses the view-model's Id instead.
        /// </summary>
        private long broadcastId;

        public MyBroadcastDetailDialog(long broadcastId)
        {
            this.broadcastId = broadcastId;
            InitializeComponent();
        }

        /// <summary>
        /// 弹出要选择的列表值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            LoadFarmType();
        }

        private void LoadFarmType()
        {
            MyBroadcastDetailVM myBroadcastDetailVm = null;
            // View-model access goes through Dispatcher.Invoke, so this method works when called
            // from the drop-down event and from the Staffer DoExecute handler.
            this.Dispatcher.Invoke(() =>
            {
                myBroadcastDetailVm = this.DataContext as MyBroadcastDetailVM;
                myBroadcastDetailVm.FarmTypeVMList.Clear();
            });
            ICommonService service = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = service.GetFarmTypes();
            // The list is refilled only when Flag reports success and at least one item came back;
            // otherwise it stays empty after the first clear.
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    myBroadcastDetailVm.FarmTypeVMList.Clear();
                    foreach (var item in farmTypeDtoList)
                    {
                        // Each DTO becomes a new FarmTypeVM that carries only Id and Name.
                        FarmTypeVM farmTypeVm = new FarmTypeVM();
                        farmTypeVm.Id = item.Id;
                        farmTypeVm.Name = item.Name;
                        myBroadcastDetailVm?.FarmTypeVMList.Add(farmTypeVm);
                    }
                });
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // UpdateBindingSources returns the binding failures; any non-empty result stops the
            // save, while null or an empty result lets it continue.
            var result = GridForm.UpdateBindingSources();
            if (result != null && result.Count > 0) return;
            MyBroadcastDetailVM broadcastDetailVM = this.DataContext as MyBroadcastDetailVM;
            // This local shadows the field and holds the Id that the load handler copied from the
            // fetched record.
            var broadcastId = broadcastDetailVM.Id;
            var title = broadcastDetailVM.Title;
            var location = broadcastDetailVM.Location;
            var phone = broadcastDetailVM.Phone;
            var farmTypeId = broadcastDetailVM.FarmTypeId;
            var content = broadcastDetailVM.Content;
            var imageSrcFile = broadcastDetailVM.ImageSrcFile;
            var volume = broadcastDetailVM.Volume;
            //判断如果没有修改图片，那么imageSrcFile会是一个网络地址，那么这里需要置空，不上传图片
            if (!string.IsNullOrWhiteSpace(imageSrcFile) &&
                (imageSrcFile.StartsWith("http://") || imageSrcFile.StartsWith("https://")))
            {
                imageSrcFile = null;
            }
            else
            {
                // Any value that is not a URL is treated as a local path; File.Exists returns
                // false for null, empty or missing paths, so no image is sent in those cases.
                if (!File.Exists(imageSrcFile))
                {
                    imageSrcFile = null;
                }
            }
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                // The dialog closes first, and then OkClick is raised with this dialog as its
                // argument.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IBroadcastService service = ServiceFactory.GetSerivce<IBroadcastService>();
                // The arguments are passed in the order id, image, phone, title, content, farm
                // type, volume, location, which differs from the order they were read above.
                BaseDto serviceResult = service.ModifyBroadcast(broadcastId,imageSrcFile,phone,title,content,farmTypeId,volume,location);
                d.FromBaseDto(serviceResult);
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button is the command target for closing the dialog.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// 选择附件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUploadFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "图片文件 (*.png;*.jpg;*.jpeg)|*.png;*.jpg;*.jpeg";
            if (openFileDialog.ShowDialog() == true)
            {
                string fileName = openFileDialog.FileName;
                FileInfo fi = new FileInfo(fileName);
                long fileSize = fi.Length;
                // 1048576 bytes is 1 MiB; a 1,048,577-byte file triggers the alert and leaves the
                // view-model unchanged, while a file of exactly 1,048,576 bytes is accepted.
                if (fileSize > 1048576)
                {
                    SyteriaDialogHost.Show(null, new AlertBox("图片文件要小于1M"));
                    return;
                }
                MyBroadcastDetailVM broadcastDetailVM = this.DataContext as MyBroadcastDetailVM;
                // A local path stored here is not an http or https URL, which makes the save
                // handler upload this file.
                broadcastDetailVM.ImageSrcFile = openFileDialog.FileName;
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                // The farm types are loaded before the broadcast is fetched and copied into the
                // view-model.
                LoadFarmType();
                IBroadcastService service = ServiceFactory.GetSerivce<IBroadcastService>();
                BroadcastDto broadcastDto = service.GetBroadcast(broadcastId);
                this.Dispatcher.Invoke(() =>
                {
                    MyBroadcastDetailVM broadcastDetailVm = this.DataContext as MyBroadcastDetailVM;
                    broadcastDetailVm.Id = broadcastDto.Id;
                    broadcastDetailVm.Content = broadcastDto.Content;
                    broadcastDetailVm.Image = broadcastDto.Image;
                    broadcastDetailVm.Location = broadcastDto.Location;
                    broadcastDetailVm.Title = broadcastDto.Title;
                    broadcastDetailVm.Phone = broadcastDto.Phone;
                    broadcastDetailVm.Volume = broadcastDto.Volume;
                    // The remote URL goes into ImageSrcFile; the save handler detects its http or
                    // https prefix and sends no image unless the user picks a new file.
                    broadcastDetailVm.ImageSrcFile = broadcastDto.ImageUrl;
                    broadcastDetailVm.FarmTypeId = broadcastDto.FarmTypeId;
                    broadcastDetailVm.FarmTypeName = broadcastDto.FarmTypeName;
                    broadcastDetailVm.AddTime = broadcastDto.AddTime;
                    // With no URL, ImgBroadcast keeps whatever source it already has.
                    if (!string.IsNullOrWhiteSpace(broadcastDto.ImageUrl))
                        ImgBroadcast.Source = BitmapFrame.Create(new Uri(broadcastDto.ImageUrl), BitmapCreateOptions.None,
                            BitmapCacheOption.Default);
                });
                d.FromBaseDto(broadcastDto);
            };
            staffer.Start();
        }
        /// <summary>
        /// 处理成功后的回调方法
        /// </summary>
        public event Action<MyBroadcastDetailDialog> OkClick;

        /// <summary>
        /// 点击取消回调的方法
        /// </summary>
        public event Action<MyBroadcastDetailDialog> CancelClick;
    }
}
