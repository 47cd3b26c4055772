/*
 * Holds the measured layout of one stamp row: the row's size, its columns in the order they were
 * added, and the totals used to share the leftover width among proportional columns. DataColumn
 * carries each column's source definition, margin, font, format and sizes. The text, line and
 * image subclasses add the content to draw.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 计算好尺寸的行
    /// </summary>
    class DataRow
    {
        /// <summary>
        /// Private, so Add is the only way to append a column.
        /// </summary>
        private readonly List<DataColumn> dataColumns = new List<DataColumn>();

        public float Width { get; set; }

        public float Height { get; set; }

        /// <summary>
        /// 按比例分配的宽度(去掉固定宽度列后的剩余)
        /// </summary>
        public float ProportionWidth { get; set; }

        /// <summary>
        /// 比例的总和
        /// </summary>
        public float TotalProportion { get; set; }

        /// <summary>
        /// Returns the list itself typed as IEnumerable, so callers iterate in Add order and see
        /// columns added later.
        /// </summary>
        public IEnumerable<DataColumn> DataColumns
        {
            get { return dataColumns; }
        }

        public void Add(DataColumn dataColumn)
        {
            dataColumns.Add(dataColumn);
        }
    }

    /// <summary>
    /// 计算好尺寸的列
    /// </summary>
    abstract class DataColumn
    {
        public ColumnDefinition ColumnDefinition { get; set; }

        public Boundary Margin { get; set; }

        public int FontSize { get; set; }

        public Font Font { get; set; }

        public StringFormat StringFormat { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public float ActualWidth { get; set; }

        public float ActualHeight { get; set; }

        /// <summary>
        /// 宽度比例，0为固定宽度
        /// </summary>
        public float Proportion { get; set; }
    }

    class DataTextColumn : DataColumn
    {
        public string Content { get; set; }
    }

    class DataLineColumn : DataColumn
    {
        public Pen Pen { get; set; }

        public Orientation Orientation { get; set; }
    }

    class DataImageColumn : DataColumn
    {
        public Image Image { get; set; }
    }
}
