/*
 * Carries one farm type with image source, sort number, owner id and enabled flag.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class FarmTypeRM
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public string ImageSource { get; set; }

        /// <summary>
        /// Sort is nullable, so any ordering by it must handle missing values.
        /// </summary>
        public int? Sort { get; set; }

        public long? BelongId { get; set; }

        public bool? Enabled { get; set; }

        public string AddTime { get; set; }
    }
}
