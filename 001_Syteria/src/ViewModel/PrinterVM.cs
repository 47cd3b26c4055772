/*
 * 打印设置：本机选用的打印机与纸张类型。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 打印设置
    /// </summary>
    public class PrinterVM : NotifyPropertyChanged
    {
        private string printerName;
        private int printerType;

        /// <summary>
        /// Both setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string PrinterName { get { return printerName; } set { printerName = value; OnPropertyChanged("PrinterName"); } }

        /// <summary>
        /// PrinterType is a bare int code, and this class places no limit on its range.
        /// </summary>
        public int PrinterType { get { return printerType; } set { printerType = value; OnPropertyChanged("PrinterType"); } }
    }
}
