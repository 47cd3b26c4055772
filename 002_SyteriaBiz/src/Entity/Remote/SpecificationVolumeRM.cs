/*
 * Volume for one specification. Every field is nullable and stays null when absent.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class SpecificationVolumeRM
    {
        public long? SpecificationId { get; set; }
        public string SpecificationName { get; set; }
        public double? Volume { get; set; }
    }
}
