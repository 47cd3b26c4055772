/*
 * Paints PaintZone layouts into bitmaps and measures where ink lands. Each test fills rows with
 * Print calls, calls Refresh, then InitGraphics and Paint; a pixel counts as ink when its red part
 * is below 200.
 */
using System;
using System.Drawing;
using System.Linq;
using Syteria.Framework.Stamp;
using Xunit;

namespace Syteria.Tests.Framework
{
    public class StampTests
    {
        [Fact]
        public void RowSharesWidthByProportionAndAlignsColumns()
        {
            // 宽200：竖线固定宽1，其余199按1:3分给两列，第一列宽49.75
            var zone = new PaintZone { PaperActualWidth = 200 };
            zone.PrintText("a", "*", new Boundary(0));
            zone.PrintVerticalLineWidthPen();
            zone.PrintText("b", "3*", new Boundary(0), 24, Align.Right);
            zone.Refresh();
            using (var bitmap = new Bitmap(220, 100))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                zone.InitGraphics(graphics);
                zone.Paint();
                Func<int, int, bool> ink = (x, y) => bitmap.GetPixel(x, y).R < 200;
                // columns lists every x with ink anywhere in its pixel column; height counts the
                // rows that have ink between two x values.
                var columns = Enumerable.Range(0, 220).Where(x => Enumerable.Range(0, 100).Any(y => ink(x, y))).ToList();
                Func<int, int, int> height = (x0, x1) => Enumerable.Range(0, 100).Count(y => Enumerable.Range(x0, x1 - x0).Any(x => ink(x, y)));

                // Between 35 and 150 only x 50 is inked: the one-wide line just after the first
                // column's width of 49.75.
                Assert.Equal(new[] { 50 }, columns.Where(x => x > 35 && x < 150));
                // The text a lies near x 25, the middle of its column.
                Assert.InRange(columns.First(), 15, 25);
                Assert.InRange(columns.Last(x => x < 35), 25, 35);
                // The right-aligned b reaches the right edge, and the 24 passed for it makes its
                // ink more than twice as tall as that of a.
                Assert.InRange(columns.Last(), 195, 200);
                Assert.True(height(150, 200) > 2 * height(0, 45));
            }
        }

        [Fact]
        public void RowKeepsItsGivenHeightAndRepaintStartsAtTheTop()
        {
            // 第一行定高60，其下的横线画在y=60；同一打印区再画一次(下一页、重打)仍从顶部画起
            var zone = new PaintZone { PaperActualWidth = 100 };
            zone.PrintText("a", "*", "60");
            zone.NewRow();
            zone.PrintHorizontalLine("1");
            zone.Refresh();
            // Painting the same zone twice must put the line at y 59 to 61 both times, so a paint
            // does not continue from where the previous one stopped.
            for (int i = 0; i < 2; i++)
            {
                using (var bitmap = new Bitmap(100, 200))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    zone.InitGraphics(graphics);
                    zone.Paint();
                    Assert.InRange(Enumerable.Range(0, 200).Last(y => bitmap.GetPixel(50, y).R < 200), 59, 61);
                }
            }
        }
    }
}
