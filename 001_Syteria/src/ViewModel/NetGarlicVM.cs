/*
 * Exposes a bindable collection of Link items for a WPF view, with a change notification raised
 * only when the whole collection is replaced.
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;
using System.Windows;

namespace Syteria.ViewModel
{
    public class NetGarlicVM : NotifyPropertyChanged
    {
        private ObservableCollection<Link> links = new ObservableCollection<Link>();

        public ObservableCollection<Link> Links
        {
            get { return links; }
            set {
                // Compares by reference, so changing items in the current collection never reaches
                // this setter.
                if (links != value)
                {
                    links = value;
                    OnPropertyChanged("Links");
                }
            }
        }
    }
}
