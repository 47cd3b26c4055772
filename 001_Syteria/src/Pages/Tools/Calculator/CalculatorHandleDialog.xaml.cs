/*
 * 计算器：按键拼出算式，“=”按四则运算的优先级求值，C 清空，← 退格；算式有误时显示“错误”。
 */
using Syteria.Skin.Windows.Controls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Calculator
{
    /// <summary>
    /// 计算器
    /// </summary>
    public partial class CalculatorHandleDialog : UserControl
    {
        public CalculatorHandleDialog()
        {
            InitializeComponent();
        }

        private void BtnKey_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves every key through the routed click; OriginalSource identifies the
            // button, and clicks from anything else are ignored.
            Button button = e.OriginalSource as Button;
            if (button == null)
            {
                return;
            }
            string key = Convert.ToString(button.Content);
            // After an error, the next key starts from an empty expression instead of appending to
            // the error word.
            string text = TxtbExpression.Text == "错误" ? "" : TxtbExpression.Text;
            if (key == "C")
            {
                text = "";
            }
            else if (key == "←")
            {
                text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            }
            else if (key == "=")
            {
                try
                {
                    // DataTable.Compute evaluates the text with operator precedence, so "1+2*3"
                    // gives 7; the format keeps up to ten decimals and drops trailing zeros.
                    text = Convert.ToDecimal(new DataTable().Compute(text, null)).ToString("0.##########");
                }
                catch (Exception)
                {
                    // Any exception from parsing, evaluating or converting the result shows 错误.
                    text = "错误";
                }
            }
            else
            {
                text += key;
            }
            TxtbExpression.Text = text;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
