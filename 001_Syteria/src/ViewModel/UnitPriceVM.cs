/*
 * 单价设置：选用的价格模板与其中每个规格的单价。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 单价设置
    /// </summary>
    public class UnitPriceVM : NotifyPropertyChanged
    {
        private SpecPriceTemplateVM specPriceTemplateVm;

        /// <summary>
        /// Notifies only when a different template object is assigned. Choosed, Enabled and the
        /// template's other properties raise no events of their own.
        /// </summary>
        public SpecPriceTemplateVM SpecPriceTemplateVm { get { return specPriceTemplateVm; } set { specPriceTemplateVm = value; OnPropertyChanged("SpecPriceTemplateVm"); } }

        /// <summary>
        /// Get-only, so refill it in place for the chosen template.
        /// </summary>
        public ObservableCollection<SpecPriceTemplateRelationVM> SpecPriceTemplateRelationVmList { get; } = new ObservableCollection<SpecPriceTemplateRelationVM>();
    }

    /// <summary>
    /// 价格模板
    /// </summary>
    public class SpecPriceTemplateVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public string TemplateName { get; set; }

        public int TemplateType { get; set; }

        public bool Enabled { get; set; }

        public bool Choosed { get; set; }
    }

    /// <summary>
    /// 规格单价
    /// </summary>
    public class SpecPriceTemplateRelationVM : NotifyPropertyChanged
    {
        private double? price;

        public long Id { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// Nullable, so a spec can be listed with no price yet. Price is the only property in this
        /// class that raises a change event.
        /// </summary>
        public double? Price { get { return price; } set { price = value; OnPropertyChanged("Price"); } }
    }
}
