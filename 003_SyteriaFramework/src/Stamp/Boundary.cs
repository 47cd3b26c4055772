/*
 * Four float edge values (left, top, right, bottom). The constructors take one value for all four
 * edges, four separate values, or another boundary to copy.
 */
namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 边界(左,上,右,下)
    /// </summary>
    public class Boundary
    {
        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public Boundary(float all) : this(all, all, all, all)
        {
        }

        public Boundary(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Copies the four values, so later changes to either instance do not affect the other. A
        /// null argument throws.
        /// </summary>
        public Boundary(Boundary boundary) : this(boundary.Left, boundary.Top, boundary.Right, boundary.Bottom)
        {
        }
    }
}
