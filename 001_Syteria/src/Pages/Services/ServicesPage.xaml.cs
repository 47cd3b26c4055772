/*
 * Code-behind for an empty services page that only loads its markup.
 */
using System.Windows.Controls;

namespace Syteria.Pages.Services
{
    public partial class ServicesPage : UserControl
    {
        public ServicesPage()
        {
            InitializeComponent();
        }
    }
}
