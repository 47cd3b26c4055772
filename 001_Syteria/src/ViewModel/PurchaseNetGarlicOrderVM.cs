/*
 * Holds the header fields of one garlic purchase order and three bindable lists: farm types,
 * shippers and order lines. Each setter raises a change notification only when the new value
 * differs from the stored one, so redundant bindings don't fire. A separate one-row list carries
 * the totals row, which the constructor creates. That row changes only when RefreshSum is called,
 * because neither the setters nor the collections in this class call it.
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    internal class PurchaseNetGarlicOrderVM : NotifyPropertyChanged
    {
        private ObservableCollection<FarmTypeVM> farmTypeVMList = new ObservableCollection<FarmTypeVM>();

        private ObservableCollection<ShipperVM> shipperVMList = new ObservableCollection<ShipperVM>();

        private ObservableCollection<PurchaseNetGarlicOrderItemVM> purchaseNetGarlicOrderItemVMList = new ObservableCollection<PurchaseNetGarlicOrderItemVM>();
        /// <summary>
        /// Kept apart from the line items so the totals row is never summed into itself; RefreshSum
        /// always reads its first element.
        /// </summary>
        private ObservableCollection<PurchaseNetGarlicOrderItemVM> sumItemVMList = new ObservableCollection<PurchaseNetGarlicOrderItemVM>();

        private String serialNumber;
        public String SerialNumber
        {
            get => serialNumber;
            set
            {
                // String comparison here is by value, so assigning an equal string raises no
                // notification.
                if (serialNumber != value)
                {
                    serialNumber = value;
                    OnPropertyChanged(nameof(SerialNumber));
                }
            }
        }
        /// <summary>
        /// These auto-properties raise no change notification, so a binding won't see a later
        /// assignment.
        /// </summary>
        public String AccountType { get; set; }

        public long Id { get; set; }

        private long? shipperId;
        private string shipperName;
        private string farmerPhone;
        private string farmerName;
        private long? farmTypeId;
        private string farmTypeName;
        private string companyName;
        private string orderNumber;
        private double sumUnitPrice;
        private double sumTotalVolume;
        private double sumMoney;
        private double sumRemainVolume;
        private double sumUnitVolume;
        private long sumAmount;
        private FarmTypeVM selectFarmTypeVM;
        private ShipperVM selectShipperVM;
        /// <summary>
        /// Defaults to the moment the model is built, so a new order starts stamped with the
        /// current time.
        /// </summary>
        private DateTime orderTime =DateTime.Now;

        public PurchaseNetGarlicOrderVM()
        {
            // RefreshSum reads index 0 without a check, so this seeded row must stay first and the
            // list must never be emptied.
            SumItemVmList.Add(new PurchaseNetGarlicOrderItemVM()
            {
                SpecificationId = 0,
                SpecificationName = "总计",
                IsRefreshSum = false
            });
        }

        /// <summary>
        /// Nullable comparison treats null and a value as different, so clearing the id from 5 to
        /// null does notify.
        /// </summary>
        public long? FarmTypeId { get => farmTypeId; set {
                if (farmTypeId != value)
                {
                    this.farmTypeId = value;
                    OnPropertyChanged(nameof(this.FarmTypeId));
                }
            } }
        public string ShipperName { get => shipperName; set
            {
                if (shipperName != value)
                {
                    this.shipperName = value;
                    OnPropertyChanged(nameof(this.ShipperName));
                }
            } }
        public long? ShipperId { get => shipperId; set
            {
                if (shipperId != value)
                {
                    this.shipperId = value;
                    OnPropertyChanged(nameof(this.ShipperId));
                }
            } }
        public string OrderNumber { get => orderNumber; set
            {
                if (orderNumber != value)
                {
                    this.orderNumber = value;
                    OnPropertyChanged(nameof(this.OrderNumber));
                }
            } }
        public string CompanyName
        {
            get => companyName; set
            {
                if (companyName != value)
                {
                    this.companyName = value;
                    OnPropertyChanged(nameof(this.CompanyName));
                }
            }
        }
        public string FarmerPhone
        {
            get => farmerPhone; set
            {
                if (farmerPhone != value)
                {
                    this.farmerPhone = value;
                    OnPropertyChanged(nameof(this.FarmerPhone));
                }
            }
        }
        public string FarmerName
        {
            get => farmerName; set
            {
                if (farmerName != value)
                {
                    this.farmerName = value;
                    OnPropertyChanged(nameof(this.FarmerName));
                }
            }
        }
        public DateTime OrderTime { get => orderTime; set {
                if (orderTime != value)
                {
                    orderTime = value;
                    OnPropertyChanged(nameof(this.OrderTime));
                }
            } }
        /// <summary>
        /// Replacing the whole collection notifies here; adding to or removing from the existing
        /// one relies on ObservableCollection's own events instead.
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList
        {
            get => farmTypeVMList;
            set
            {
                if (farmTypeVMList != value)
                {
                    this.farmTypeVMList = value;
                    OnPropertyChanged(nameof(this.FarmTypeVMList));
                }
            }
        }
        public ObservableCollection<ShipperVM> ShipperVMList
        {
            get => shipperVMList;
            set
            {
                if (shipperVMList != value)
                {
                    this.shipperVMList = value;
                    OnPropertyChanged(nameof(this.ShipperVMList));
                }
            }
        }
        /// <summary>
        /// Comparison is by reference, and a new item list leaves the totals row stale until
        /// RefreshSum runs again.
        /// </summary>
        public ObservableCollection<PurchaseNetGarlicOrderItemVM> PurchaseNetGarlicOrderItemVMList { get => purchaseNetGarlicOrderItemVMList; set {
                if (purchaseNetGarlicOrderItemVMList != value)
                {
                    purchaseNetGarlicOrderItemVMList = value;
                    OnPropertyChanged(nameof(this.PurchaseNetGarlicOrderItemVMList));
                }
            } }
        
        /// <summary>
        /// Setting this to an empty collection makes RefreshSum throw ArgumentOutOfRangeException
        /// on its index 0.
        /// </summary>
        public ObservableCollection<PurchaseNetGarlicOrderItemVM> SumItemVmList
        {
            get => sumItemVMList; set
            {
                if (sumItemVMList != value)
                {
                    sumItemVMList = value;
                    OnPropertyChanged(nameof(this.SumItemVmList));
                }
            }
        }

        

        /// <summary>
        /// Overwrites the totals row in place, so bindings to that row update through the row's own
        /// properties rather than through a new list.
        /// </summary>
        public void RefreshSum()
        {
            var sumRow = SumItemVmList[0];
            // On an empty item list every Sum returns 0, so the price falls to the zero branch
            // below.
            sumRow.Amount =  purchaseNetGarlicOrderItemVMList.Sum(vm => vm.Amount);
            sumRow.Money = purchaseNetGarlicOrderItemVMList.Sum(vm => vm.Money);
            sumRow.RemainVolume = purchaseNetGarlicOrderItemVMList.Sum(vm => vm.RemainVolume);
            sumRow.TotalVolume = purchaseNetGarlicOrderItemVMList.Sum(vm => vm.TotalVolume);
            // The guard avoids dividing by zero, which for doubles would give infinity or NaN. For
            // example, Money 100 over TotalVolume 3 gives 33.3333…, which rounds to 33.3333 at
            // four places; a midpoint such as 0.00005 rounds away from zero.
            if(sumRow.TotalVolume != 0)
                sumRow.UnitPrice = Math.Round(sumRow.Money / sumRow.TotalVolume, 4, MidpointRounding.AwayFromZero);
            else
                sumRow.UnitPrice =  0;
        }
    }
}
