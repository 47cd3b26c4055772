/*
 * Plain record pairing a named data entry with its value and a numeric id.
 */
namespace Syteria.Biz.Entity
{
    public class DataDictionary
    {
        public long Id { get; set; }

        public string DataName { get; set; }

        public string DataValue { get; set; }
    }
}
