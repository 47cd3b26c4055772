/*
 * Wraps a single product unit string in a one-property object.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class ProductUnitRM
    {
        /// <summary>
        ///     产品单位
        /// </summary>
        public string Unit { get; set; }
    }
}
