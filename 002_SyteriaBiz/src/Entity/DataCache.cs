/*
 * Holds a stored text value together with the time it was added.
 */
using System;

namespace Syteria.Biz.Entity
{
    public class DataCache
    {
        public DateTime AddTime { get; set; }

        public string DataValue { get; set; }
    }
}
