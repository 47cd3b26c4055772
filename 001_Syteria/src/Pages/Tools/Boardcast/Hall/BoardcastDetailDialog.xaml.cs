/*
 * Collects a new supply broadcast in a dialog and sends it to the server. The BoardcastDetailVM in
 * DataContext holds the form values. The farm-type combo box reloads its choices from
 * ICommonService whenever it drops down, and the upload button stores the chosen image path in the
 * view model. Saving validates the bound form, copies the values and calls
 * IBroadcastService.CreateBroadcast through a Staffer. On success the dialog closes and OkClick is
 * raised so the opener can react.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Syteria.ViewModel;
using Syteria.Framework.Factory;
using Syteria.Biz.Service;
using Syteria.Biz.Dto.Remote;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Skin.Windows.Controls;
using System.IO;
using Syteria.Pages.Common;

namespace Syteria.Pages.Tools.Boardcast.Hall
{
    /// <summary>
    /// BoardcastDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class BoardcastDetailDialog : UserControl
    {
        public event Action<BoardcastDetailDialog> OkClick;

        public event Action<BoardcastDetailDialog> CancelClick;

        public BoardcastDetailDialog()
        {
            InitializeComponent();
        }

        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            LoadFarmType();
        }

        private void LoadFarmType()
        {

            BoardcastDetailVM boardcastDetailVm = null;
            this.Dispatcher.Invoke(() =>
            {
                boardcastDetailVm = this.DataContext as BoardcastDetailVM;
                // The list is cleared before fetching, so a failed or empty result leaves no
                // choices. Unlike on the broadcast list page, no leading "all" entry is added
                // here, so only real farm types can be picked.
                boardcastDetailVm.FarmTypeVMList.Clear();
            });

            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = commonService.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    boardcastDetailVm.FarmTypeVMList.Clear();
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        FarmTypeVM farmTypeVM = new FarmTypeVM();
                        farmTypeVM.Id = dto.Id;
                        farmTypeVM.Name = dto.Name;
                        boardcastDetailVm?.FarmTypeVMList.Add(farmTypeVM);
                    }

                });

            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            string imageSrcFile;
            string phone;
            string title;
            string content;
            long farmTypeId;
            double volume;
            string location;

            // Pushes pending binding values into the view model and collects validation errors.
            // Any error stops the save before the service is called, leaving the dialog open for
            // correction.
            List<System.Windows.Controls.ValidationError> vars = GridForm.UpdateBindingSources();
            if (vars != null && vars.Count > 0)
            {
                return;
            }

            BoardcastDetailVM boardcastDetailVm = this.DataContext as BoardcastDetailVM;
            // Values are copied into locals so that the DoExecute handler works from this snapshot
            // rather than reading the view model again.
            title = boardcastDetailVm.Title;
            location = boardcastDetailVm.Location;
            phone = boardcastDetailVm.Phone;
            farmTypeId = boardcastDetailVm.FarmTypeId;
            content = boardcastDetailVm.Content;
            imageSrcFile = boardcastDetailVm.ImageSrcFile;
            volume = boardcastDetailVm.Volume;

            Staffer staffManager = new Staffer(this);
            staffManager.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                // This runs only after Staffer reports success. The dialog is closed first and
                // OkClick is raised afterwards.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffManager.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IBroadcastService s = ServiceFactory.GetSerivce<IBroadcastService>();
                // Only the local image file path is passed, not the image data; the path is empty
                // or unset unless the upload button accepted a file.
                BaseDto result = s.CreateBroadcast(imageSrcFile, phone, title, content, farmTypeId, volume,location);
                d.FromBaseDto(result);
            };

            staffManager.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising OkClick, so nothing is sent and the opener is not notified.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnUploadFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "图片文件 (*.png;*.jpg;*.jpeg)|*.png;*.jpg;*.jpeg";
            bool? result = dialog.ShowDialog();
            // ShowDialog returns false or null when the user cancels, and in that case nothing
            // changes.
            if (result.HasValue && result.Value)
            {
                string filename = dialog.FileName;
                FileInfo fileInfo = new FileInfo(filename);
                long size = fileInfo.Length;
                // Files larger than 1,048,576 bytes are rejected with an alert, and any previously
                // chosen path is kept. For example, a 1,500,000-byte photo is refused, while a
                // 900,000-byte one is stored.
                if (size > 1024 * 1024)
                {
                   SyteriaDialogHost.Show(null,new AlertBox("图片文件要小于2M"));
                }
                else
                {
                    BoardcastDetailVM boardcastDetailVm = this.DataContext as BoardcastDetailVM;
                    boardcastDetailVm.ImageSrcFile = dialog.FileName;
                }
            }


        }
    }
}
