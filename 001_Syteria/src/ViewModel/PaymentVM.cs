/*
 * Keeps the filter state for a payments screen: a start and end date held as strings, the pay type
 * and customer lists to pick from, the payment results, and a list of search tags that shows each
 * active filter. SyncPayType and SyncAccountClient each take the current selection of one kind and
 * bring the tags of that kind into line with it. They add tags for new picks and remove tags whose
 * pick is gone. Tags of the other kind are never touched, so the two methods can be called in any
 * order. A null selection clears every tag of that kind.
 */
using Syteria.Biz.Entity.Remote;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    class PaymentVM : Syteria.Skin.Presentation.NotifyPropertyChanged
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
        /// Holds tags of both kinds side by side; TagType tells which Sync method owns each entry.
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

        private ObservableCollection<PaymentInfoVM> receiptInfoVmList = new ObservableCollection<PaymentInfoVM>();
        public ObservableCollection<PaymentInfoVM> PaymentInfoVmList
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
                    base.OnPropertyChanged("PaymentInfoVmList");
                }
            }
        }

        #endregion

        public void SyncPayType(List<PayTypeVM> payTypeVmList)
        {
            // ToList takes a snapshot, so the loops below can Add and Remove on SearchTagList
            // without changing what they iterate, and tags added in this call are never checked by
            // the removal loop.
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

            // With tags {1, 2} and a selection of ids {2, 3}, this loop appends a tag for 3 and
            // the next one removes the tag for 1, leaving 2 then 3. Since the snapshot is not
            // updated, an id listed twice gets two tags.
            foreach (PayTypeVM ptv in payTypeVmList)
            {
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

            foreach (SearchTagVM stv in originalStvList)
            {
                // Codes of this kind come from PayTypeId, so they parse back to integers; a code
                // that is not an integer makes Convert.ToInt32 throw.
                int payTypeId = Convert.ToInt32(stv.Code);

                if (!payTypeVmList.Any(sv => sv.PayTypeId == payTypeId))
                {
                    this.SearchTagList.Remove(stv);
                }
            }
        }

        /// <summary>
        /// Same reconcile as SyncPayType, keyed on the customer instead of the pay type.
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
                // The code joins Name and Phone with '-', e.g. "A" and "1" give "A-1", while the
                // tag shows only the name, so two customers with one name get two tags that look
                // alike.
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
