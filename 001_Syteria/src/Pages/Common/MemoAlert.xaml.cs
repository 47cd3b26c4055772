/*
 * Shows a memo reminder in a draggable popup whose data context is itself. Setting MemoText raises
 * PropertyChanged so the bound text updates. The caller sets id; the detail button passes it to
 * the owning MainWindow's ShowMemoDetail and then closes. The close and ignore buttons only close.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// MemoAlert.xaml 的交互逻辑
    /// </summary>
    public partial class MemoAlert : System.Windows.Window, INotifyPropertyChanged
    {
        private MainWindow mainWindow;
        private string memoText;

        public string MemoText
        {
            get
            {
                return memoText;
            }
            set
            {
                memoText = value;
                // Raised on every set, even when the value is unchanged.
                InvokePropertyChanged("MemoText");
            }
        }

        /// <summary>
        /// Passed to ShowMemoDetail as is; if the caller never sets it, 0 is sent.
        /// </summary>
        public long id { get; set; }

        public MemoAlert(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            InitializeComponent();
            // Binding to itself lets the XAML read MemoText without a separate view model.
            DataContext = this;
        }

        private void BtnClosed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void BtnLookDetail_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mainWindow.ShowMemoDetail(id);
            Close();
        }

        private void BtnIgnore_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the borderless popup by holding the left button.
            DragMove();
        }
    }
}
