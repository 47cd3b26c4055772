/*
 * Volume for a single specification, identified by id and name.
 */
using Syteria.Biz.Entity;

namespace Syteria.Biz.Dto.Remote
{
    public class SpecificationVolumeDto:BaseDto
    {
        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public double Volume { get; set; }
    }
}
