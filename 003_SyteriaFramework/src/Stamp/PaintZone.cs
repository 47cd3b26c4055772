/*
 * Builds a print layout as rows of text, line and image columns, then measures and draws it onto a
 * GDI+ Graphics surface. The Print* methods add column definitions to a pending row that is
 * created on demand. NewRow or Refresh moves that row into the stored list, and the next column
 * added starts another row. Paint needs a surface from InitGraphics first; it turns each stored
 * row into a DataRow by parsing width and height strings ("auto", a plain number, or a star share
 * such as "2*"), sizes and aligns the columns, draws them, and moves the running y down by the row
 * height. Clear drops the stored rows so the zone can be filled again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 打印区
    /// </summary>
    public class PaintZone
    {
        /// <summary>
        /// 新行偏移量
        /// </summary>
        public float NewLineOffset
        {
            // Fixed fallback height given to line columns whose Height is "auto" when they are
            // first built; vertical lines can later be stretched to the row height.
            get { return 25.6f; }
        }
        /// <summary>
        /// 打印
        /// </summary>
        public Printer Printer { get; private set; }

        /// <summary>
        /// 画布
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// 顶部距离
        /// </summary>
        public float Top { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize { get; set; } = 12;

        /// <summary>
        /// 字体相关
        /// </summary>
        public Font font { get; set; }
        /// <summary>
        /// 左侧距离
        /// </summary>
        public float Left { get; set; }

        /// <summary>
        /// 打印区的宽
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 纸张实际宽度 高度自适应
        /// </summary>
        public int PaperActualWidth{ get; set; }

        /// <summary>
        /// 默认的画笔
        /// </summary>
        public Pen DefaultPen { get; set; } = new Pen(Brushes.Gray);
        /// <summary>
        /// 大于纸张实际宽度将不处理
        /// </summary>
        public int RowActualWidth { get; set; } = -1;
        /// <summary>
        /// 当前高度
        /// </summary>
        private float currentLineHeight = 0;
        /// <summary>
        /// 结构定义
        /// </summary>
        private readonly List<RowDefinition> storeRowDefinitions = new List<RowDefinition>();

        /// <summary>
        /// 临时的行定义
        /// </summary>
        private RowDefinition buildRowDefinition;

        /// <summary>
        /// This form leaves Printer and Graphics unset; InitPrinter and InitGraphics supply them,
        /// and Graphics must be set before Paint runs.
        /// </summary>
        public PaintZone()
        {

        }

        public PaintZone(Printer printer)
        {
            this.Printer = printer;
        }

        /// <summary>
        /// Top is the y at which Paint places the first row, and Left is the x at which every row's
        /// first column starts.
        /// </summary>
        public PaintZone(Printer printer, float top, float left)
        {
            Printer = printer;
            Top = top;
            Left = left;
        }

        /// <summary>
        /// Printer.AddPaintZone calls this to attach the zone to that printer.
        /// </summary>
        public void InitPrinter(Printer printer)
        {
            this.Printer = printer;
        }

        /// <summary>
        /// Printer passes the page's Graphics in each PrintPage event just before calling Paint, so
        /// measuring and drawing use the surface of the page being printed.
        /// </summary>
        public void InitGraphics(Graphics graphics)
        {
            Graphics = graphics;
        }
        /// <summary>
        /// 分析
        /// </summary>
        public void Analyze()
        {
        }

        /// <summary>
        /// 打印
        /// </summary>
        public void Paint()
        {
            // The running y restarts at Top on every call, so painting again draws the same rows
            // in the same place. Only stored rows are drawn; a pending row that has not yet gone
            // through NewRow or Refresh is skipped.
            currentLineHeight = Top;
            foreach (var rowDefinition in storeRowDefinitions)
            {
                var dataRow = ResolveRowDefinition(Graphics, rowDefinition);
                PaintingDataRow(Graphics, dataRow);
                // Example: with Top 0 and rows 30 and 45 high, the rows are drawn at y 0 and y 30,
                // and the running y ends at 75.
                currentLineHeight += dataRow.Height;
            }
        }

        /// <summary>
        /// Sizes a row in three passes over its columns. The first builds one DataColumn per
        /// definition from its own Width string and takes the tallest margin-plus-height as the row
        /// height. The second splits the width left by fixed and auto columns among star columns,
        /// measures star text again now that its width is known, and applies horizontal alignment.
        /// The third runs once the row height is final: it turns "auto" heights into that row
        /// height and applies vertical alignment.
        /// </summary>
        private DataRow ResolveRowDefinition(Graphics graphics, RowDefinition rowDefinition)
        {
            var dataRow = new DataRow();


            // RowActualWidth of -1 means no explicit row width, so the paper width is used.
            // ProportionWidth starts equal to Width, and each fixed or auto column subtracts its
            // own width, leaving the share for star columns.
            if (RowActualWidth == -1)
            {
                dataRow.Width = PaperActualWidth;
                dataRow.ProportionWidth = PaperActualWidth;
                // Row height starts at zero and only grows as columns are measured.
                dataRow.Height = 0;
            }
            else
            {
                dataRow.Width = RowActualWidth;
                dataRow.ProportionWidth = RowActualWidth;
                dataRow.Height = 0;
            }


            // Columns are resolved in the order they were added, which is also their drawing order
            // from left to right.
            var columnDefinitions = rowDefinition.ColumnDefinitions;
            foreach (var columnDefinition in columnDefinitions)
            {
                DataColumn dataColumn;
                // Kinds are tested in this order; any other ColumnDefinition subtype stops the
                // whole Paint with InvalidCastException.
                if (columnDefinition is TextColumnDefinition)
                {
                    var textColumnDefinition = columnDefinition as TextColumnDefinition;
                    dataColumn = CreateDataColumn(graphics, rowDefinition, dataRow, textColumnDefinition);

                }
                else if (columnDefinition is ImageColumnDefinition)
                {
                    var imageColumnDefinition = columnDefinition as ImageColumnDefinition;
                    dataColumn = CreateDataColumn(graphics, rowDefinition, dataRow, imageColumnDefinition);
                }
                else if (columnDefinition is LineColumnDefinition)
                {
                    var lineColumnDefinition = columnDefinition as LineColumnDefinition;
                    dataColumn = CreateDataColumn(graphics, rowDefinition, dataRow, lineColumnDefinition);
                }
                else
                {
                    throw new InvalidCastException("有不能识别的元素");
                }


                // Row height is the largest vertical footprint of any column. Star text columns
                // have no measured height yet at this point, so the second pass raises the row
                // height for them.
                if (dataRow.Height < (dataColumn.Margin.Top + dataColumn.ActualHeight + dataColumn.Margin.Bottom))
                {
                    dataRow.Height =
                        dataColumn.Margin.Top + dataColumn.ActualHeight + dataColumn.Margin.Bottom;
                }

                dataRow.Add(dataColumn);
            }



            // 根据比例更新对应的Width && 更新包含的Height
            foreach (var item in dataRow.DataColumns)
            {
                // Only star columns get a width here. Example: paper width 284 and one fixed
                // column "80" leave ProportionWidth 204; columns "1*" and "2*" make
                // TotalProportion 3, so they get widths 68 and 136.
                if (item.Proportion > 0)
                {
                    item.Width = dataRow.ProportionWidth * (item.Proportion / dataRow.TotalProportion);
                    if (item is DataTextColumn)
                    {
                        var item2 = item as DataTextColumn;

                        // The text is measured again inside its final width so that wrapped lines
                        // count toward its height.
                        var size2 = graphics.MeasureString(item2.Content, item2.Font, new SizeF(item2.Width, 0), item2.StringFormat);

                        // A numeric Height string still overrides the measured height; "auto"
                        // keeps the measured one.
                        item2.ActualHeight = GetMeasureHeight(item.ColumnDefinition.Height, size2.Height);
                        item2.ActualWidth = size2.Width;

                        if (dataRow.Height < (item2.Margin.Top + item2.ActualHeight + item2.Margin.Bottom))
                        {
                            dataRow.Height = item2.Margin.Top + item2.ActualHeight + item2.Margin.Bottom;
                        }
                    }
                }

                // 宽度相关位置的处理
                if (item.ColumnDefinition.Align == Align.Center)
                {
                    // Center replaces both side margins with half of the spare width. Example:
                    // Width 100 and ActualWidth 60 give left and right margins of 20, whatever
                    // margins were set before.
                    item.Margin.Left = (item.Width - item.ActualWidth) / 2;
                    item.Margin.Right = (item.Width - item.ActualWidth) / 2;
                }
                else if (item.ColumnDefinition.Align == Align.Right)
                {
                    // Right keeps the set left margin and adds all the spare width to it, pushing
                    // content to the right edge; Left and Stretch leave the margins as they are.
                    item.Margin.Left = item.Margin.Left + (item.Width - item.ActualWidth);
                    item.Margin.Right = 0;
                }
            }


            // 根据比例更新对应的Height
            foreach (var item in dataRow.DataColumns)
            {
                // An "auto" height takes the final row height; a numeric one keeps its own value.
                item.Height = GetMeasureHeight(item.ColumnDefinition.Height, dataRow.Height);

                // 计算实际高度是否存在
                if (item is DataLineColumn)
                {
                    var item2 = item as DataLineColumn;
                    // Vertical lines are drawn ActualHeight long, so they take the same resolved
                    // height here and span the whole row when their Height is "auto".
                    if (item2.Orientation == Orientation.Vertical)
                    {
                        item.ActualHeight = GetMeasureHeight(item.ColumnDefinition.Height, dataRow.Height);
                    }
                }


                // 高度相关的对齐方式
                if (item.ColumnDefinition.Vlign == Vlign.Center)
                {
                    // Vertical centering splits the spare height. Example: Height 40 and
                    // ActualHeight 20 give a top margin of 10; the set top and bottom margins are
                    // replaced.
                    item.Margin.Top = (item.Height - item.ActualHeight) / 2;
                    item.Margin.Bottom = (item.Height - item.ActualHeight) / 2;
                }
                else if (item.ColumnDefinition.Vlign == Vlign.Bottom)
                {
                    // Bottom adds all the spare height to the set top margin and zeroes the bottom
                    // one; Top and Stretch leave both margins unchanged.
                    item.Margin.Top = item.Margin.Top + (item.Height - item.ActualHeight);
                    item.Margin.Bottom = 0;
                }
            }
            return dataRow;
        }

        /// <summary>
        /// 取测量高度
        /// </summary>
        /// <param name="heightValue"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public float GetMeasureHeight(string heightValue, float height)
        {
            // "auto" in any letter case returns the given fallback height; any other string must
            // parse as a float in the current culture. Null, empty or unparseable values throw
            // InvalidCastException. Example: ("auto", 18.5) returns 18.5 and ("30", 18.5) returns
            // 30.
            if ("auto".Equals(heightValue, StringComparison.CurrentCultureIgnoreCase))
            {
                return height;
            }

            float result;
            if (!float.TryParse(heightValue, out result))
            {
                throw new InvalidCastException("元素的高度格式不正确");
            }
            return result;
        }

        #region 创建数据列
        /// <summary>
        /// 创建数据列
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rowDefinition"></param>
        /// <param name="dataRow"></param>
        /// <param name="lineColumnDefinition"></param>
        /// <returns></returns>
        private DataColumn CreateDataColumn(Graphics graphics, RowDefinition rowDefinition, DataRow dataRow, LineColumnDefinition lineColumnDefinition)
        {
            // Builds a line column. Width is required and read in three forms: a star share, any
            // text ending in "auto", or a plain number; only the star form leaves the width to the
            // second pass of ResolveRowDefinition.
            var item = new DataLineColumn();
            item.ColumnDefinition = lineColumnDefinition;
            item.Margin = lineColumnDefinition.Margin;
            item.Pen = lineColumnDefinition.Pen;
            item.FontSize = lineColumnDefinition.FontSize;
            // An "auto" height falls back to NewLineOffset here; a vertical line may be stretched
            // to the row height later.
            item.Height = GetMeasureHeight(lineColumnDefinition.Height, NewLineOffset);
            item.Orientation = lineColumnDefinition.Orientation;
            // PaintingDataRow draws a line with its Pen alone, without using this Font or
            // StringFormat.
            item.Font = new Font("微软雅黑", lineColumnDefinition.FontSize, FontStyle.Regular);
            item.StringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.NoWrap
            };

            // Width
            if (string.IsNullOrEmpty(lineColumnDefinition.Width))
            {
                // A null or empty Width is rejected before any suffix is checked.
                throw new InvalidCastException("定义的Width数据格式不正确");
            }

            if (lineColumnDefinition.Width.EndsWith("*"))
            {
                // Example: "3*" gives factor 3 and a bare "*" gives 1; the factor is also added to
                // the row total used to split the remaining width.
                var text = lineColumnDefinition.Width.TrimEnd('*');
                float factor;
                if (string.IsNullOrWhiteSpace(text))
                {
                    factor = 1;
                }
                else
                {
                    if (!float.TryParse(text, out factor))
                    {
                        throw new InvalidCastException("定义的Width数据格式不正确");
                    }
                }

                item.Proportion = factor;
                dataRow.TotalProportion += factor;
            }
            else if (lineColumnDefinition.Width.EndsWith("auto", StringComparison.CurrentCultureIgnoreCase))
            {
                // 横着的用纸张宽度
                if (lineColumnDefinition.Orientation == Orientation.Horizontal)
                {
                    // A horizontal auto line spans the row's full width and is as thick as its
                    // pen.
                    item.Width = dataRow.Width;
                    item.ActualWidth = dataRow.Width;
                    item.ActualHeight = lineColumnDefinition.Pen.Width;
                }
                else
                {
                    // A vertical auto line takes only the pen's width across and, for now, its
                    // initial Height down.
                    item.Width = lineColumnDefinition.Pen.Width;
                    item.ActualWidth = lineColumnDefinition.Pen.Width;
                    item.ActualHeight = item.Height;
                }

                // Subtracting keeps star columns out of space already taken; a full-width
                // horizontal line leaves no width for star columns in its row.
                dataRow.ProportionWidth -= item.Width;
                item.Proportion = 0;
            }
            else {
                float result;
                if (!float.TryParse(lineColumnDefinition.Width, out result))
                {
                    throw new InvalidCastException("定义的Width数据格式不正确");
                }

                item.Proportion = 0;
                item.Width = result;
                // With a fixed width, a horizontal line is that long, while a vertical line still
                // takes only the pen's thickness across.
                if (lineColumnDefinition.Orientation == Orientation.Horizontal)
                {
                    item.ActualWidth = result;
                }
                else
                {
                    item.ActualWidth = lineColumnDefinition.Pen.Width;
                }
                dataRow.ProportionWidth -= result;
            }

            return item;
        }

        /// <summary>
        /// 创建数据列
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rowDefinition"></param>
        /// <param name="imageColumnDefinition"></param>
        /// <returns></returns>
        private DataColumn CreateDataColumn(Graphics graphics, RowDefinition rowDefinition, DataRow dataRow, ImageColumnDefinition imageColumnDefinition)
        {
            // Builds an image column. Its height comes from the Height string, with "auto" falling
            // back to the image's pixel height, and the width rules below do not change it. Unlike
            // lines and text, a star factor here must be a whole number.
            var item = new DataImageColumn();
            item.ColumnDefinition = imageColumnDefinition;
            item.Margin = imageColumnDefinition.Margin;
            item.FontSize = imageColumnDefinition.FontSize;
            item.ActualHeight = GetMeasureHeight(imageColumnDefinition.Height, imageColumnDefinition.Image.Height);
            item.Height = item.ActualHeight;
            item.Image = imageColumnDefinition.Image;
            item.Font = new Font("微软雅黑", imageColumnDefinition.FontSize, FontStyle.Regular);
            item.StringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces
            };

            // Width
            if (imageColumnDefinition.Width.EndsWith("*"))
            {
                // Example: "2*" gives factor 2, while "1.5*" fails to parse as an int and throws.
                var text = imageColumnDefinition.Width.TrimEnd('*');
                int factor;
                if (string.IsNullOrWhiteSpace(text))
                {
                    factor = 1;
                }
                else
                {
                    if (!int.TryParse(text, out factor))
                    {
                        throw new InvalidCastException("定义的Width数据格式不正确");
                    }
                }
                item.Proportion = factor;
                dataRow.TotalProportion += factor;
            }
            else if (imageColumnDefinition.Width.EndsWith("auto", StringComparison.CurrentCultureIgnoreCase))
            {
                // An auto image takes the whole row width as its slot but is drawn at the image's
                // own pixel width, and alignment places it inside that slot.
                item.Width = dataRow.Width;
                item.ActualWidth = imageColumnDefinition.Image.Width;
                dataRow.ProportionWidth -= item.Width;
                item.Proportion = 0;
            }
            else
            {
                float result;
                if (!float.TryParse(imageColumnDefinition.Width, out result))
                {
                    throw new InvalidCastException("定义的Width数据格式不正确");
                }

                // A fixed width sets only the slot; the image is still drawn at its pixel width.
                item.Proportion = 0;
                item.Width = result;
                item.ActualWidth = imageColumnDefinition.Image.Width;
                dataRow.ProportionWidth -= result;
            }

            return item;
        }

        /// <summary>
        /// 创建数据列
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rowDefinition"></param>
        /// <param name="textColumnDefinition"></param>
        /// <returns></returns>
        private DataColumn CreateDataColumn(Graphics graphics, RowDefinition rowDefinition, DataRow dataRow, TextColumnDefinition textColumnDefinition)
        {
            // Builds a text column. Auto width measures the text on one line with no width limit,
            // a numeric width measures it wrapped inside that width, and a star width leaves
            // measuring to the second pass of ResolveRowDefinition.
            var item = new DataTextColumn();
            item.ColumnDefinition = textColumnDefinition;
            item.Margin = textColumnDefinition.Margin;
            item.FontSize = textColumnDefinition.FontSize;
            item.Content = textColumnDefinition.Content;
            item.StringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces
            };
            item.Font = new Font("微软雅黑", textColumnDefinition.FontSize, FontStyle.Regular);

            if (textColumnDefinition.Width.EndsWith("*"))
            {
                var text = textColumnDefinition.Width.TrimEnd('*');
                float factor;
                if (string.IsNullOrWhiteSpace(text))
                {
                    factor = 1;
                }
                else
                {
                    if (!float.TryParse(text, out factor))
                    {
                        throw new InvalidCastException("定义的Width数据格式不正确");
                    }
                }
                item.Proportion = factor;
                dataRow.TotalProportion += factor;
            }
            else if (textColumnDefinition.Width.Equals("auto", StringComparison.CurrentCultureIgnoreCase))
            {
                // Only the exact word "auto" in any case picks this branch, unlike line and image
                // columns, which take any Width ending in "auto".
                var widthHeightF = graphics.MeasureString(textColumnDefinition.Content, item.Font);

                item.Width = widthHeightF.Width;
                item.ActualHeight = GetMeasureHeight(textColumnDefinition.Height, widthHeightF.Height);
                item.Height = item.ActualHeight;
                item.ActualWidth = widthHeightF.Width;

                dataRow.ProportionWidth -= item.Width;
                item.Proportion = 0;
            }
            else
            {
                float result;
                if (!float.TryParse(textColumnDefinition.Width, out result))
                {
                    throw new InvalidCastException("定义的Width数据格式不正确");
                }

                // The layout box is result wide and 2000 high, so the text wraps at the given
                // width and its wrapped height is measured.
                var widthHeightF = graphics.MeasureString(textColumnDefinition.Content, item.Font, new SizeF(result, 2000), item.StringFormat);

                item.Width = result;
                item.ActualHeight = GetMeasureHeight(textColumnDefinition.Height, widthHeightF.Height);
                item.Height = item.ActualHeight;
                // ActualWidth can be narrower than Width, and alignment uses the difference.
                item.ActualWidth = widthHeightF.Width;
                dataRow.ProportionWidth -= result;
            }
            return item;
        }
        #endregion

        #region 定义之行定义操作接口
        /// <summary>
        /// 新建一行
        /// </summary>
        public void NewRow()
        {
            // Moves the pending row into the stored list. With nothing pending this does nothing,
            // so repeated calls never store an empty row.
            if (buildRowDefinition != null)
            {
                storeRowDefinitions.Add(buildRowDefinition);
                buildRowDefinition = null;
            }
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
            // The pending row is created when the first column is added after construction, NewRow
            // or Refresh.
            if (buildRowDefinition == null)
            {
                buildRowDefinition = new RowDefinition();
            }
            // Each column keeps its own alignment and font size, and stores a Boundary newly built
            // from margin rather than the caller's instance.
            var columnDefinition = new TextColumnDefinition
            {
                Content = content,
                Width = width,
                Height = height,
                Align = align,
                Vlign = vlign,
                FontSize = fontSize,
                Margin = new Boundary(margin)
            };
            buildRowDefinition.Add(columnDefinition);
        }
        /// <summary>
        /// 打印文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void PrintText(string content, string width, string height)
        {
            // The shorter overloads fill in a zero margin, this zone's FontSize and centered
            // alignment; most of them also use an "auto" height.
            PrintText(content, width, height, new Boundary(0), FontSize,  Align.Center, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="boundary"></param>
        public void PrintText(string content, string width, Boundary boundary)
        {
            PrintText(content, width, "auto", boundary, FontSize, Align.Center, Vlign.Center);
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
            PrintText(content, width, "auto", boundary, FontSize, align, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="boundary"></param>
        /// <param name="fontSize"></param>
        /// <param name="align"></param>
        public void PrintText(string content, string width, Boundary boundary, int fontSize, Align align)
        {
            PrintText(content, width, "auto", boundary, fontSize, align, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="boundary"></param>
        /// <param name="fontSize"></param>
        public void PrintText(string content, string width, Boundary boundary, int fontSize)
        {
            PrintText(content, width, "auto", boundary, fontSize, Align.Center, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        /// <param name="align"></param>
        public void PrintText(string content, string width, Align align)
        {
            PrintText(content, width, "auto", new Boundary(0), FontSize, align, Vlign.Center);
        }

        /// <summary>
        /// 行一文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="width"></param>
        public void PrintText(string content, string width)
        {
            PrintText(content, width, "auto", new Boundary(0), FontSize, Align.Center, Vlign.Center);
        }
        #endregion

        #region 定义之水平线定义操作接口
        /// <summary>
        /// 打印水平线
        /// </summary>
        public void PrintHorizontalLine()
        {
            // Width and height are both "auto", so the line spans the row and ends up centered
            // vertically within the row height.
            PrintHorizontalLine("auto");
        }

        /// <summary>
        /// 打印水平线(按画笔的尺寸)
        /// </summary>
        public void PrintHorizontalLineWidthPen()
        {
            // The pen width becomes the height string, so the row is only as tall as the line; the
            // value is converted here and parsed later, both in the current culture.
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
            // Align.Stretch leaves the side margins as set, and Vlign.Center places the line in
            // the middle of its resolved height.
            PrintLine(pen, "auto", height, Orientation.Horizontal, margin, FontSize, Vlign.Center, Align.Stretch);
        }
        #endregion

        #region 定义之垂直线定义操作接口
        /// <summary>
        /// 打印垂直线
        /// </summary>
        public void PrintVerticalLine()
        {
            // Width "auto" makes the line as wide as the pen, and height "auto" stretches it to
            // the row height.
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
            // Vlign.Stretch leaves the top and bottom margins as set, so an auto-height vertical
            // line starts at its top margin and runs the row height.
            PrintLine(pen, width, "auto", Orientation.Vertical, margin, FontSize, Vlign.Stretch, Align.Center);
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
            // A line starts a new pending row the same way text does.
            if (buildRowDefinition == null)
            {
                buildRowDefinition = new RowDefinition();
            }
            var columnDefinition = new LineColumnDefinition
            {
                Width = width,
                Height = height,
                Orientation = orientation,
                Align = align,
                Vlign = vlign,
                FontSize = fontSize,
                Pen = pen,
                Margin = new Boundary(margin)
            };
            buildRowDefinition.Add(columnDefinition);
        }
        #endregion

        #region 定义之图片定义操作接口
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="image"></param>
        public void PrintImage(Image image)
        {
            // With both strings "auto", the image is drawn at its pixel size inside a slot as wide
            // as the row.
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
            if (buildRowDefinition == null)
            {
                buildRowDefinition = new RowDefinition();
            }
            // Images take this zone's FontSize rather than a parameter.
            var imageColumnDefinition = new ImageColumnDefinition()
            {
                Width = width,
                Height = height,
                Align = align,
                Vlign = vlign,
                FontSize = FontSize,
                Margin = new Boundary(margin),
                Image = image
            };
            buildRowDefinition.Add(imageColumnDefinition);
        }
        #endregion

        #region

        /// <summary>
        /// 打印行
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="dataRow"></param>
        private void PaintingDataRow(Graphics graphics, DataRow dataRow)
        {
            // Draws one resolved row at the running y. Columns go from left to right starting at
            // Left, and each moves x on by its slot Width; margins move content inside the slot
            // but do not widen it.
            var columns = dataRow.DataColumns;
            float offsetLeft = Left;
            float offsetTop = 0;
            foreach (var item in columns)
            {
                if (item is DataTextColumn)
                {
                    var item2 = item as DataTextColumn;
                    var offsetLeft2 = offsetLeft + item.Margin.Left;

                    // Text is drawn in black into a box of its measured size, at the slot's left
                    // plus the left margin and the row top plus the top margin.
                    offsetTop = currentLineHeight + item.Margin.Top;
                    RectangleF rect2 = new RectangleF(offsetLeft2, offsetTop, item2.ActualWidth, item2.ActualHeight);
                    graphics.DrawString(item2.Content, item2.Font, Brushes.Black, rect2, item2.StringFormat);
                    offsetLeft += item.Width;
                }
                else if (item is DataLineColumn)
                {
                    var item2 = item as DataLineColumn;
                    var offsetLeft2 = offsetLeft + item.Margin.Left;
                    offsetTop = currentLineHeight + item.Margin.Top;
                    PointF p1 = new PointF(offsetLeft, offsetTop);
                    PointF p2 = new PointF(offsetTop, offsetLeft + item2.Width);

                    // A line starts at the slot's left edge and at the row top plus the top
                    // margin; a horizontal line runs the slot Width and a vertical one runs
                    // ActualHeight.
                    if (item2.Orientation == Orientation.Horizontal)
                    {
                        p1 = new PointF(offsetLeft, offsetTop);
                        p2 = new PointF(offsetLeft + item2.Width, offsetTop);
                    }
                    else
                    {
                        p1 = new PointF(offsetLeft, offsetTop);
                        p2 = new PointF(offsetLeft, offsetTop + item2.ActualHeight);
                    }
                    graphics.DrawLine(item2.Pen, p1, p2);
                    offsetLeft += item.Width;
                }
                else if (item is DataImageColumn)
                {
                    var item2 = item as DataImageColumn;
                    var offsetLeft2 = offsetLeft + item.Margin.Left;
                    offsetTop = currentLineHeight + item.Margin.Top;
                    var rawImage = item2.Image;
                    var rectStart = new PointF(offsetLeft2, offsetTop);
                    var rectSize = new SizeF(item2.ActualWidth, item2.ActualHeight);
                    RectangleF rect2 = new RectangleF(rectStart, rectSize);
                    // The whole source image, in pixels, is scaled into the ActualWidth by
                    // ActualHeight box.
                    RectangleF rect3 = new RectangleF(0, 0, rawImage.Width, rawImage.Height);
                    graphics.DrawImage(item2.Image, rect2, rect3, GraphicsUnit.Pixel);
                    offsetLeft += item.Width;
                }

            }
        }
        #endregion

        /// <summary>
        /// 刷新一下当前定义
        /// 可能会存在最后一行没有存储到定义中，可以执行一下，确认定义已经全部进行存储
        /// </summary>
        /// 
        public void Refresh()
        {
            // Does the same as NewRow; Printer.Start calls it on every zone so that a final row
            // never followed by NewRow is still printed.
            if (buildRowDefinition != null)
            {
                storeRowDefinitions.Add(buildRowDefinition);
                buildRowDefinition = null;
            }
        }

        /// <summary>
        /// 清除当前所有定义
        /// </summary>
        public void Clear()
        {
            // Only stored rows are cleared; Printer.Start calls Refresh first, so no pending row
            // is left at that point.
            storeRowDefinitions.Clear();
        }

        /// <summary>
        /// 实际偏移高度
        /// </summary>
        /// <returns></returns>
        private float GetActualOffsetHeight()
        {
            return Top + currentLineHeight;
        }
    }
}
