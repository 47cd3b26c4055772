/*
 * A dialog that either creates a storage entry or renames an existing one, chosen by ActionMode:
 * the parameterless constructor sets 0 for create, and the (id, name) constructor sets 1 for edit.
 * In edit mode, loading copies the given name into the text box. Save rejects a blank name, then
 * sets up a Staffer whose DoExecute handler calls createStorage or modifyStorage through
 * ServiceFactory and whose OnSuccess handler closes the dialog and raises OkClick. The close
 * button only closes the dialog.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.StorageCode
{
    public partial class StorageDetailDialog : UserControl
    {
        private bool controlInitalized = false;
        private long storageId;
        private String storageName;

        /// <summary>
        /// 0 means create and 1 means edit; each constructor sets it before InitializeComponent
        /// runs.
        /// </summary>
        public int ActionMode { get; set; } = 0;
        public event Action<StorageDetailDialog> OkClick;
        public event Action<StorageDetailDialog> CancelClick;

        public StorageDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }

        public StorageDetailDialog(long storageId, String storageName)
        {
            this.storageId = storageId;
            this.storageName = storageName;
            this.ActionMode = 1;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only edit mode pre-fills the name, so in create mode the text box starts empty.
            if (ActionMode == 1)
            {
                LoadStorage(storageId, storageName);
            }

            if (!controlInitalized) controlInitalized = true;
        }

        private void LoadStorage(long storageId, String storageName)
        {
            TxtbStorageName.Text = storageName;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Copying the id and text into locals means the DoExecute lambdas use the values from
            // the moment Save was clicked.
            long txtStorageId = this.storageId;
            String txtStorageName = TxtbStorageName.Text;

            // A name made only of spaces counts as empty, so the user sees an alert and nothing is
            // sent.
            if (String.IsNullOrWhiteSpace(txtStorageName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("库号不能为空"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                // The dialog closes first, and only then is OkClick raised with this instance.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };

            // Only one DoExecute handler is attached: 0 creates, and any other value modifies
            // storageId.
            if (this.ActionMode == 0)
            {
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    IStorageService storageService = ServiceFactory.GetSerivce<IStorageService>();
                    // The two trailing arguments are always passed as empty strings.
                    BaseDto responseDto = storageService.createStorage(txtStorageName, "", "");
                    d.FromBaseDto(responseDto);
                };
            }
            else
            {
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    IStorageService storageService = ServiceFactory.GetSerivce<IStorageService>();
                    BaseDto responseDto = storageService.modifyStorage(txtStorageId, txtStorageName, "", "");
                    d.FromBaseDto(responseDto);
                };
            }

            // Start is called last, after both handlers have been attached.
            staffer.Start();
        }
    }
}
