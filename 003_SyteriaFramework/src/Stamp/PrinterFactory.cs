/*
 * Creates Printer instances from a printer name and either a numeric paper width or a PaperWidth
 * value.
 */
using System;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 打印工厂
    /// </summary>
    public static class PrinterFactory
    {
        /// <summary>
        /// 取打印机
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="paperWidth"></param>
        /// <param name="pagerHeight"></param>
        /// <returns></returns>
        public static Printer GetPrinter(string printerName, double paperWidth, int? pagerHeight = null)
        {
            // An empty or null name throws ArgumentException; a missing page height defaults to
            // 10000, which Printer hands to PaperSize unchanged.
            if (string.IsNullOrEmpty(printerName)) 
                throw new ArgumentException("printerName");
            return new Printer(printerName, paperWidth, pagerHeight ?? 10000);
        }

        /// <summary>
        /// 取打印机
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="paperWidth"></param>
        /// <param name="pagerHeight"></param>
        /// <returns></returns>
        public static Printer GetPrinter(string printerName, PaperWidth paperWidth, int? pagerHeight = null)
        {
            // Each enum value maps to the width number passed on; for example Paper80mm passes
            // 72.1, which Printer turns into a paper width of 284. Any other value throws
            // ArgumentException.
            switch (paperWidth)
            {
                case PaperWidth.Paper80mm:
                    return GetPrinter(printerName, 72.1, pagerHeight);
                case PaperWidth.Paper76mm:
                    return GetPrinter(printerName, 63.5, pagerHeight);
                case PaperWidth.Paper58mm:
                    return GetPrinter(printerName, 48.0, pagerHeight);
                default:
                    throw new ArgumentException("paperWidth");
            }
        }
    }
}
