/*
 * Holds the filter state for a customer bill list: a name-and-phone text, a chosen customer, a
 * chosen pay type id, and the customer, pay type and bill lists they are picked from. Each setter
 * stores and raises PropertyChanged only when the new value differs from the old one. The
 * constructor puts an "all" entry at the top of both choice lists and makes it the starting
 * choice, so a new screen opens unfiltered.
 */
using Syteria.Biz.Entity.Remote;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    public class BillClientVM : Syteria.Skin.Presentation.NotifyPropertyChanged
    {
        private ObservableCollection<BillClientInfoVM> billClientInfoVmList = new ObservableCollection<BillClientInfoVM>();
        private ObservableCollection<AccountClientVM> accountClientVmList = new ObservableCollection<AccountClientVM>();
        private ObservableCollection<PayTypeVM> payTypeVmList = new ObservableCollection<PayTypeVM>();

        private String selectNameAndPhone = null;
        public String SelectNameAndPhone
        {
            get
            {
                return this.selectNameAndPhone;
            }
            set
            {
                if (this.selectNameAndPhone != value)
                {
                    this.selectNameAndPhone = value;
                    base.OnPropertyChanged("SelectNameAndPhone");
                }
            }
        }

        private AccountClientVM selectAccountClientVM;
        public AccountClientVM SelectAccountClientVM
        {
            get
            {
                return this.selectAccountClientVM;
            }
            set
            {
                if (this.selectAccountClientVM != value)
                {
                    this.selectAccountClientVM = value;
                    base.OnPropertyChanged("SelectAccountClientVM");
                }
            }
        }

        /// <summary>
        /// Starts at -1, the id the constructor gives its "全部" pay type, so that entry is chosen
        /// before any selection is made.
        /// </summary>
        private Int32? selectPayTypeId = -1;
        public Int32? SelectPayTypeId
        {
            get
            {
                return this.selectPayTypeId;
            }
            set
            {
                if (this.selectPayTypeId != value)
                {
                    this.selectPayTypeId = value;
                    base.OnPropertyChanged("SelectPayTypeId");
                }
            }
        }

        #region 集合

        /// <summary>
        /// Assigning a new collection replaces the list holding the blank entry from the
        /// constructor; the new list has that entry only if the caller puts it there.
        /// </summary>
        public ObservableCollection<AccountClientVM> AccountClientVmList
        {
            set
            {
                if (this.accountClientVmList != value)
                {
                    this.accountClientVmList = value;
                    base.OnPropertyChanged("AccountClientVmList");
                }
            }
            get
            {
                return this.accountClientVmList;
            }
        }

        public ObservableCollection<PayTypeVM> PayTypeVmList
        {
            get
            {
                return this.payTypeVmList;
            }
            set
            {
                if (this.payTypeVmList != value)
                {
                    payTypeVmList = value;
                    base.OnPropertyChanged("PayTypeVmList");
                }
            }
        }

        public ObservableCollection<BillClientInfoVM> BillClientInfoVmList
        {
            get
            {
                return this.billClientInfoVmList;
            }
            set
            {
                if (this.billClientInfoVmList != value)
                {
                    billClientInfoVmList = value;
                    base.OnPropertyChanged("BillClientInfoVmList");
                }
            }
        }

        #endregion

        public BillClientVM()
        {
            // A customer whose Name and Phone are both empty stands for no customer filter; it is
            // added only if no such entry exists yet.
            if (!AccountClientVmList.Any(clientVm => clientVm.Name == "" && clientVm.Phone == ""))
            {
                AccountClientVM accountClientVm = new AccountClientVM();
                accountClientVm.Phone = "";
                accountClientVm.Name = "";
                // Index 0 keeps the blank choice first in the list.
                AccountClientVmList.Insert(0, accountClientVm);
                // Writes the field, not the property, so no PropertyChanged is raised while the
                // object is still being built.
                this.selectAccountClientVM = accountClientVm;
            }

            if (!PayTypeVmList.Any(clientVm => clientVm.PayTypeId == -1))
            {
                PayTypeVM payTypeVm = new PayTypeVM();
                payTypeVm.PayTypeId = -1;
                payTypeVm.PayTypeName = "全部";
                // Index 0 keeps the "all" entry first in the list.
                PayTypeVmList.Insert(0, payTypeVm);
            }
        }
    }
}
