using System.Drawing;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 列定义
    /// </summary>
    public abstract class ColumnDefinition
    {
        /// <summary>
        /// 宽度：auto、*、2*或数值
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// 高度：auto或数值
        /// </summary>
        public string Height { get; set; }

        /// <summary>
        /// 水平对齐
        /// </summary>
        public Align Align { get; set; }

        /// <summary>
        /// 垂直对齐
        /// </summary>
        public Vlign Vlign { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// 边界
        /// </summary>
        public Boundary Margin { get; set; }

        /// <summary>
        /// 所属的行
        /// </summary>
        internal RowDefinition Row { get; private set; }

        /// <summary>
        /// 加入到行
        /// </summary>
        /// <param name="row"></param>
        internal void Assign(RowDefinition row)
        {
            Row = row;
        }
    }

    /// <summary>
    /// 线列定义
    /// </summary>
    class LineColumnDefinition : ColumnDefinition
    {
        public Pen Pen { get; set; }

        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// 图片列定义
    /// </summary>
    class ImageColumnDefinition : ColumnDefinition
    {
        public Image Image { get; set; }
    }
}
