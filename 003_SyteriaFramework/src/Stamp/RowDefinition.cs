using System.Collections.Generic;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 行定义
    /// </summary>
    public class RowDefinition
    {
        /// <summary>
        /// 高度
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// 边界
        /// </summary>
        public Boundary Margin { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        public FontSize FontSize { get; set; }

        /// <summary>
        /// 水平对齐
        /// </summary>
        public Align Align { get; set; }

        /// <summary>
        /// 垂直对齐
        /// </summary>
        public Vlign Vlign { get; set; }

        /// <summary>
        /// 列定义
        /// </summary>
        public List<ColumnDefinition> ColumnDefinitions
        {
            get { return columnDefinitions; }
        }

        private readonly List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();

        /// <summary>
        /// 添加列定义
        /// </summary>
        /// <param name="columnDefinition"></param>
        public void Add(ColumnDefinition columnDefinition)
        {
            columnDefinition.Assign(this);
            columnDefinitions.Add(columnDefinition);
        }
    }

    /// <summary>
    /// 文本列定义
    /// </summary>
    class TextColumnDefinition : ColumnDefinition
    {
        /// <summary>
        /// 文本
        /// </summary>
        public string Content { get; set; }
    }
}
