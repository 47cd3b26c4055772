/*
 * Holds what a receipts screen filters on and shows: start and end dates as strings, the pay types
 * and customers to choose from, the receipt rows, and search tags mirroring the active filters.
 * Its two Sync methods reconcile the tag list against the latest choice of one kind. They append a
 * tag for each new choice, drop tags whose choice was cleared, and leave tags of the other kind
 * alone. Passing null drops every tag of that kind. Change notices are raised only when a setter
 * gets a value that differs.
 */
using Syteria.Biz.Entity.Remote;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    class ReceiptVM : Syteria.Skin.Presentation.NotifyPropertyChanged
    {
        private String endDateTime;
        public String EndDateTime
        {
            get
            {
                return this.endDateTime;
            }
            set
            {
                if (this.endDateTime != value)
                {
                    this.endDateTime = value;
                    base.OnPropertyChanged("EndDateTime");
                }
            }
        }

        private String startDateTime;
        public String StartDateTime
        {
            get
            {
                return this.startDateTime;
            }
            set
            {
                if (this.startDateTime != value)
                {
                    this.startDateTime = value;
                    base.OnPropertyChanged("StartDateTime");
                }
            }
        }

        #region 集合

        /// <summary>
        /// One shared list for pay type and customer tags; each Sync method filters it by TagType
        /// before changing anything.
        /// </summary>
        private ObservableCollection<SearchTagVM> searchTagList = new ObservableCollection<SearchTagVM>();
        public ObservableCollection<SearchTagVM> SearchTagList
        {
            set
            {
                if (this.searchTagList != value)
                {
                    this.searchTagList = value;
                    base.OnPropertyChanged("SearchTagList");
                }
            }
            get
            {
                return this.searchTagList;
            }
        }

        private ObservableCollection<PayTypeVM> payTypeVmList = new ObservableCollection<PayTypeVM>();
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
                    this.payTypeVmList = value;
                    base.OnPropertyChanged("PayTypeVmList");
                }
            }
        }

        private ObservableCollection<AccountClientVM> accountClientVmList = new ObservableCollection<AccountClientVM>();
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

        private ObservableCollection<ReceiptInfoVM> receiptInfoVmList = new ObservableCollection<ReceiptInfoVM>();
        public ObservableCollection<ReceiptInfoVM> ReceiptInfoVmList
        {
            get
            {
                return this.receiptInfoVmList;
            }
            set
            {
                if (this.receiptInfoVmList != value)
                {
                    this.receiptInfoVmList = value;
                    base.OnPropertyChanged("ReceiptInfoVmList");
                }
            }
        }

        #endregion

        public void SyncPayType(List<PayTypeVM> payTypeVmList)
        {
            // Materialised with ToList before any change, so Add and Remove below never alter the
            // sequence being looped over, and tags created during this call are left out of the
            // removal pass.
            List<SearchTagVM> originalStvList = this.SearchTagList.Where(st => st.TagType == SearchTagType.PayType).ToList<SearchTagVM>();

            if (payTypeVmList == null)
            {
                if (originalStvList != null && originalStvList.Count > 0)
                {
                    foreach (SearchTagVM stv in originalStvList)
                    {
                        this.SearchTagList.Remove(stv);
                    }
                }
                return;
            }

            foreach (PayTypeVM ptv in payTypeVmList)
            {
                // Tags for pay types are keyed by the id as text, e.g. id 5 gives "5"; a choice
                // whose key is already present adds nothing.
                String code = Convert.ToString(ptv.PayTypeId);
                if (!originalStvList.Any(sstv => sstv.Code == code))
                {
                    this.SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = Convert.ToString(ptv.PayTypeName),
                        TagType = SearchTagType.PayType
                    });
                }
            }

            // Example: tags {5, 7} against choices {7} removes the tag for 5 and keeps 7; tags of
            // the customer kind are not in this loop at all.
            foreach (SearchTagVM stv in originalStvList)
            {
                // Reverses the key built above; a key that does not read as an integer makes
                // Convert.ToInt32 throw.
                int payTypeId = Convert.ToInt32(stv.Code);

                if (!payTypeVmList.Any(sv => sv.PayTypeId == payTypeId))
                {
                    this.SearchTagList.Remove(stv);
                }
            }
        }

        /// <summary>
        /// Works like SyncPayType but keys each tag on the customer's name and phone.
        /// </summary>
        public void SyncAccountClient(List<AccountClientVM> accountClientVmList)
        {
            List<SearchTagVM> originalStvList = this.SearchTagList.Where(st => st.TagType == SearchTagType.AccountClient).ToList<SearchTagVM>();

            if (accountClientVmList == null)
            {
                if (originalStvList != null && originalStvList.Count > 0)
                {
                    foreach (SearchTagVM stv in originalStvList)
                    {
                        this.SearchTagList.Remove(stv);
                    }
                }
                return;
            }

            foreach (AccountClientVM acv in accountClientVmList)
            {
                // The key is Name + "-" + Phone, e.g. "A" and "1" give "A-1", and TagName keeps
                // the name alone. Listing one customer twice adds two tags, because the snapshot
                // does not see tags added here.
                String code = Convert.ToString(acv.Name + "-" + acv.Phone);
                if (!originalStvList.Any(sstv => sstv.Code == code))
                {
                    this.SearchTagList.Add(new SearchTagVM()
                    {
                        Code = code,
                        TagName = Convert.ToString(acv.Name),
                        TagType = SearchTagType.AccountClient
                    });
                }
            }

            foreach (SearchTagVM stv in originalStvList)
            {
                String code = stv.Code;
                // A tag matches its customer when the code built from Name and Phone, as above,
                // equals the tag's code.
                if (!accountClientVmList.Any(sv => sv.Name + "-" + sv.Phone == code))
                {
                    this.SearchTagList.Remove(stv);
                }
            }
        }
    }
}
