/*
 * A borderless modal alert that shows HintText and returns true when confirmed. The window is its
 * own DataContext and raises PropertyChanged for HintText, so text set before or after the window
 * is shown appears in the bound TextBlock.
 */
using Syteria.Skin.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syteria.Pages.Common
{
    public partial class AlertWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {

        private String hintText;
        public String HintText
        {

            get
            {
                return hintText;
            }

            set
            {
                hintText = value;
                InvokePropertyChanged("HintText");
            }
        }

        public AlertWindow()
        {
            InitializeComponent();
            // Using the window itself as the binding source is what lets the XAML read HintText
            // without a separate view model.
            this.DataContext = this;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true; it throws
            // if the window was opened with Show rather than ShowDialog.
            this.DialogResult = true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void InvokePropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null) eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With WindowStyle set to None there is no system title bar, so the header border
            // calls DragMove to let the user move the window.
            DragMove();
        }
    }
}
