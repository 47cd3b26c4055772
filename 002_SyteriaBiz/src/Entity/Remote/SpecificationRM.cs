/*
 * Pairs a nullable specification id with its display name.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class SpecificationRM
    {
        public long? SpecificationId { get; set; }

        /// <summary>
        ///规格名称
        /// <summary>
        public string SpecificationName { get; set; }
        
    }
}
