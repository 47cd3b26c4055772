/*
 * Wraps a PrintDocument for one named printer and paper width and offers the same layout calls as
 * PaintZone, forwarding them to an internal zone. More zones can be attached with AddPaintZone.
 * Start flushes pending rows and prints. It then replaces the PrintDocument with a new one for the
 * same printer and paper size and clears every zone, so each Start prints only what was defined
 * since the one before. During printing, the PrintPage handler paints the internal zone first and
 * then the added zones, all on the same page surface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using NLog;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 打印
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Reads and writes the internal zone's paper width, which its rows use as their width when
        /// no row width is set.
        /// </summary>
        public int PaperActualWidth
        {
            get { return mPaintZone.PaperActualWidth; }
            set { mPaintZone.PaperActualWidth = value; }
        }

        private readonly Logger logger = LogManager.GetLogger("Printer", typeof(Printer));

        // 自定义的打印区
        private PaintZone mPaintZone;

        // 字符宽度比例
        private const float CHAR_PERCENTAGE = 0.7352f;
        /// <summary>
        /// 行的高度
        /// </summary>
        public const float LINE_HEIGHT_PERCENTAGE = 1.6f;

        /// <summary>
        /// 字体名称
        /// </summary>
        public const string FONT_NAME = "微软雅黑";

        /// <summary>
        /// 默认的字体大小
        /// </summary>
        public int DefaultFontSize { get; set; } = 12;
        /// <summary>
        /// 默认的画笔
        /// </summary>
        public Pen DefaultPen { get; set; } = new Pen(Brushes.Black);

        /// <summary>
        /// 打印的份数
        /// </summary>
        public short PageCount
        {
            // Start builds a new PrintDocument and copies only the printer name and paper size
            // into it, so a copy count set here must be set again before each Start.
            get { return printDocument.DefaultPageSettings.PrinterSettings.Copies; }
            set { printDocument.DefaultPageSettings.PrinterSettings.Copies = value; }
        }

        /// <summary>
        /// 打印文档
        /// </summary>
        public PrintDocument PrintDocument
        {
            // A reference taken here goes stale after Start, which disposes this instance and
            // creates another.
            get { return printDocument; }
        }


        // 打印绘制区
        private List<PaintZone> paintZones = new List<PaintZone>();

        // 打印文档
        private PrintDocument printDocument = new PrintDocument();

        /// <summary>
        /// paperWidth is read as millimetres and multiplied by 3.937 to give hundredths of an inch,
        /// the unit PaperSize uses, rounded up: 72.1 becomes 284. paperHight goes to PaperSize
        /// unchanged, so it must already be in hundredths of an inch.
        /// </summary>
        internal Printer(string PrinterName, double paperWidth, int paperHight)
        {
            // The internal zone starts at origin 0,0 and is linked back to this printer.
            mPaintZone = new PaintZone(this, 0, 0);
            mPaintZone.PaperActualWidth = Convert.ToInt32(Math.Ceiling(paperWidth * 3.937));

            //  新打印机
            printDocument.PrinterSettings.PrinterName = PrinterName;
            // Start hooks this same handler to each new document it creates.
            printDocument.PrintPage += PrintPageHandler;

            // 纸张的宽
            printDocument.DefaultPageSettings.PaperSize = new PaperSize("", mPaintZone.PaperActualWidth, paperHight);

            // Start sets the same controller again on every new document.
            printDocument.PrintController = new StandardPrintController();
        }

        // 执行打印区的打印操作
        private void PrintPageHandler(object sender, PrintPageEventArgs e)
        {
            // Quality settings are applied to the page surface before any zone draws. HasMorePages
            // is never set, so each Print produces a single page.
            Graphics graphics = e.Graphics;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;    //高质量、低速度呈现。
            graphics.CompositingQuality = CompositingQuality.HighQuality;//高质量呈现
            graphics.SmoothingMode = SmoothingMode.AntiAlias; //消除锯齿边
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;//高质量
            // Each zone gets the page's Graphics right before Paint because Paint both measures
            // and draws through it; added zones use their own Top and Left on the same surface.
            mPaintZone.InitGraphics(graphics);
            mPaintZone.Paint();

            // 打印
            foreach (var paintZone in paintZones)
            {
                paintZone.InitGraphics(graphics);
                paintZone.Paint();
            }
        }

        #region 定义之行定义操作接口
        /// <summary>
        /// 新建一行
        /// </summary>
        public void NewRow()
        {
            mPaintZone.NewRow();
        }
        #endregion

        #region 定义之文本定义操作接口

        /// <summary>
        /// 打印文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="margin"></param>
        /// <param name="fontSize"></param>
        /// <param name="align"></param>
        /// <param name="vlign"></param>
        public void PrintText(string content, string width, string height, Boundary margin, int fontSize, Align align = Align.Center, Vlign vlign = Vlign.Center)
        {
            // All text overloads end here; the shorter ones pass this printer's DefaultFontSize
            // rather than the zone's FontSize.
            mPaintZone.PrintText(content, width, height, margin, fontSize, align, vlign);
        }


        /// <summary>
        /// 打印文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void PrintText(string content, string width, string height)
        {
            PrintText(content, width, height, new Boundary(0), DefaultFontSize, Align.Center, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="boundary"></param>
        public void PrintText(string content, string width, Boundary boundary)
        {
            PrintText(content, width, "auto", boundary, DefaultFontSize, Align.Center, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="boundary"></param>
        /// <param name="align"></param>
        public void PrintText(string content, string width, Boundary boundary, Align align)
        {
            PrintText(content, width, "auto", boundary, DefaultFontSize, align, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="align"></param>
        public void PrintText(string content, string width, Align align)
        {
            PrintText(content, width, "auto", new Boundary(0), DefaultFontSize, align, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        public void PrintText(string content, string width)
        {
            PrintText(content, width, "auto", new Boundary(0), DefaultFontSize, Align.Center, Vlign.Center);
        }

        #endregion

        #region 定义之水平线定义操作接口
        /// <summary>
        /// 打印水平线
        /// </summary>
        public void PrintHorizontalLine()
        {
            PrintHorizontalLine("auto");
        }

        /// <summary>
        /// 打印水平线(按画笔的尺寸)
        /// </summary>
        public void PrintHorizontalLineWidthPen()
        {
            // Uses this printer's black DefaultPen, not the zone's gray one, both for the height
            // string and for drawing.
            PrintHorizontalLine(Convert.ToString(DefaultPen.Width));
        }

        /// <summary>
        /// 打印水平线
        /// </summary>
        /// <param name="height"></param>
        public void PrintHorizontalLine(string height)
        {
            PrintHorizontalLine(DefaultPen, height, new Boundary(0));
        }

        /// <summary>
        /// 打印水平线
        /// </summary>
        /// <param name="pen"></param>
        /// <param name="height"></param>
        /// <param name="margin"></param>
        public void PrintHorizontalLine(Pen pen, string height, Boundary margin)
        {
            // Width "auto", Vlign.Center and Align.Stretch match PaintZone's own horizontal-line
            // defaults; only the pen and font size come from this printer.
            PrintLine(pen, "auto", height, Orientation.Horizontal, margin, DefaultFontSize, Vlign.Center, Align.Stretch);
        }
        #endregion

        #region 定义之垂直线定义操作接口
        /// <summary>
        /// 打印垂直线
        /// </summary>
        public void PrintVerticalLine()
        {
            PrintVerticalLine(DefaultPen, "auto", new Boundary(0));
        }

        /// <summary>
        /// 打印垂直线(按画笔的尺寸)
        /// </summary>
        public void PrintVerticalLineWidthPen()
        {
            PrintVerticalLine(DefaultPen, Convert.ToString(DefaultPen.Width), new Boundary(0));
        }
        /// <summary>
        /// 打印垂直线
        /// </summary>
        /// <param name="width"></param>
        public void PrintVerticalLine(string width)
        {
            PrintVerticalLine(DefaultPen, width, new Boundary(0));
        }
        /// <summary>
        /// 打印垂直线
        /// </summary>
        /// <param name="pen"></param>
        /// <param name="width"></param>
        /// <param name="margin"></param>
        public void PrintVerticalLine(Pen pen, string width, Boundary margin)
        {
            // Width "auto" makes the line as wide as the pen, and height "auto" stretches it to
            // the row height.
            PrintLine(pen, width, "auto", Orientation.Vertical, margin, DefaultFontSize, Vlign.Stretch, Align.Center);
        }
        #endregion

        #region 定义之线定义操作接口
        /// <summary>
        /// 打印线
        /// </summary>
        /// <param name="pen"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="orientation"></param>
        /// <param name="margin"></param>
        /// <param name="fontSize"></param>
        /// <param name="vlign"></param>
        /// <param name="align"></param>
        public void PrintLine(Pen pen, string width, string height, Orientation orientation, Boundary margin, int fontSize, Vlign vlign, Align align)
        {
            // Every line overload ends in this single forward to the internal zone.
            mPaintZone.PrintLine(pen, width, height, orientation, margin, fontSize, vlign, align);
        }
        #endregion

        #region 定义之图片定义操作接口
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="image"></param>
        public void PrintImage(Image image)
        {
            // Both "auto", so the image keeps its pixel size inside a slot as wide as the row.
            PrintImage(image, "auto", "auto");
        }
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void PrintImage(Image image, string width, string height)
        {
            PrintImage(image, width, height, new Boundary(0), Vlign.Center, Align.Center);
        }

        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="margin"></param>
        /// <param name="vlign"></param>
        /// <param name="align"></param>
        public void PrintImage(Image image, string width, string height, Boundary margin, Vlign vlign, Align align)
        {
            mPaintZone.PrintImage(image, width, height, margin, vlign, align);
        }
        #endregion

        /// <summary>
        /// 添加打印区
        /// </summary>
        /// <param name="paintZone"></param>
        public void AddPaintZone(PaintZone paintZone)
        {
            // Attaching sets the zone's Printer link; its paper width, Top and Left stay whatever
            // the caller set on it.
            paintZone.InitPrinter(this);
            paintZones.Add(paintZone);
        }

        /// <summary>
        /// 打印
        /// </summary>
        public bool Start()
        {
            // Pending rows are flushed first, or the last row of each zone, never followed by
            // NewRow, would be skipped by Paint.
            mPaintZone.Refresh();
            foreach (var paintZone in paintZones)
            {
                paintZone.Refresh();
            }

            //S 执行打印
            printDocument.Print();
            //E 执行打印
            var printerName = printDocument.PrinterSettings.PrinterName;
            // Print runs the PrintPage handler before returning. The document is then disposed and
            // replaced by a new one with the same printer name, paper size, handler and
            // controller.
            var paperSize = printDocument.DefaultPageSettings.PaperSize;
            printDocument.Dispose();
            printDocument = new PrintDocument();
            printDocument.PrinterSettings.PrinterName = printerName;
            printDocument.PrintPage += PrintPageHandler;
            printDocument.DefaultPageSettings.PaperSize = paperSize;
            printDocument.PrintController = new StandardPrintController();

            // 清空定义数据结构
            mPaintZone.Clear();
            // Every zone is emptied after printing, so its rows must be defined again before the
            // next Start.
            foreach (var paintZone in paintZones)
            {
                paintZone.Clear();
            }


            // Returns true whenever printing returns normally; there is no false path.
            return true;
        }
    }
}
