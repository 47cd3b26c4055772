/*
 * A bindable code and name pair for one region, notifying views when either value changes.
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// Each setter stores and notifies only when the string differs by ordinal comparison, so null
    /// to null raises nothing.
    /// </summary>
    public class RegionVM : NotifyPropertyChanged
    {
        private string code;
        private string name;

        public string Code
        {
            get { return code; }
            set
            {
                if (code != value)
                {
                    code = value;
                    OnPropertyChanged("Code");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
    }
}
