/*
 * Shows the product units from the settings service as a list where one unit is picked, starting
 * with the unit named at construction. Loading triggers Refresh, which fetches the units through a
 * Staffer, rebuilds the rows on the dispatcher thread and checks the row whose name matches.
 * Clicking a row checks it and unchecks the others. CheckedProductUnitList returns whatever is
 * checked at the moment it is read, such as from an OkClick handler.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Storage
{
    /// <summary>
    ///  选择产品单位
    /// </summary>
    public partial class ObtainSelectProductUnitDialog : UserControl
    {
        public event Action<ObtainSelectProductUnitDialog> OkClick;

        public event Action<ObtainSelectProductUnitDialog> CancelClick;

        /// <summary>
        /// Name of the unit to pre-check; it is compared with each fetched unit name by exact,
        /// case-sensitive string equality.
        /// </summary>
        private string productUnitName;
        /// <summary>
        /// 选择的产品单位
        /// </summary>
        public List<ObtainSelectProductUnitInfoVM> CheckedProductUnitList
        {
            get
            {
                ObtainSelectProductUnitVM selectProductUnitVm =this.DataContext as ObtainSelectProductUnitVM   ;
                return 
                (from ObtainSelectProductUnitInfoVM vm in selectProductUnitVm.ProductUnitVmList
                where vm.IsChecked
                select vm
                ).ToList();
            }
        }
        public ObtainSelectProductUnitDialog(string productUnitName)
        {
            this.productUnitName = productUnitName;
             
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only closes the dialog; no event is raised here.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

       
        /// <summary>
        /// There is no filter here: the whole unit list is fetched each time.
        /// </summary>
        private void Refresh()
        {
            ObtainSelectProductUnitVM    obtainSelectProductUnitVm =   this.DataContext as   ObtainSelectProductUnitVM;


            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                ISettingsServicie settingsServicie =
                    ServiceFactory.GetSerivce<ISettingsServicie>();
                RemoteCollection<ProductUnitDto> productUnitDtoList = settingsServicie.GetProductUnit();
                // When Flag is false nothing in the list changes, and the report still receives
                // the result below.
                if (productUnitDtoList.Flag)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        obtainSelectProductUnitVm.ProductUnitVmList.Clear ();
                        foreach (ProductUnitDto productUnitDto in productUnitDtoList)
                        {
                            ObtainSelectProductUnitInfoVM obtainSelectProductUnitInfoVm =  new ObtainSelectProductUnitInfoVM();
                            obtainSelectProductUnitInfoVm.ProductUnitName = productUnitDto.Unit;
                            obtainSelectProductUnitVm.ProductUnitVmList.Add(obtainSelectProductUnitInfoVm);
                        }
                        // Only the first row with the matching name is checked: starting name
                        // "box" with units "bag" and "box" checks the second row, and with no
                        // match nothing starts checked.
                        ObtainSelectProductUnitInfoVM vmFind = obtainSelectProductUnitVm.ProductUnitVmList.Where(vm => vm.ProductUnitName == productUnitName).FirstOrDefault();
                        if (vmFind  != null)
                        {
                            vmFind.IsChecked = true;
                        }

                     }));
                }

                d.FromBaseDto(productUnitDtoList);
            };
            staffer.Start();
        }

      
        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            ObtainSelectProductUnitVM selectProductUnitVm =  this.DataContext as  ObtainSelectProductUnitVM;
            // The row's view model comes from the clicked button's DataContext.
            ObtainSelectProductUnitInfoVM rowVm =  (sender as Button).DataContext as ObtainSelectProductUnitInfoVM;
            rowVm.IsChecked = true;
            foreach (ObtainSelectProductUnitInfoVM obtainSelectProductUnitInfoVm in selectProductUnitVm.ProductUnitVmList)
            {
                // Unchecking goes by name, not by row, so another row with the same unit name as
                // the clicked one keeps its state; with unique names exactly one row stays
                // checked.
                if (obtainSelectProductUnitInfoVm.ProductUnitName != rowVm.ProductUnitName)
                {
                    obtainSelectProductUnitInfoVm.IsChecked = false;
                }
            }
        }
    }
}
