namespace Syteria.Biz.Entity.Remote
{
    public class SpecPriceTemplateRelationRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///模板id
        /// <summary>
        public long? SpecificationPriceTemplateId { get; set; }

        /// <summary>
        ///规格id
        /// <summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///规格名称
        /// <summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///价格
        /// <summary>
        public double? Price { get; set; }
        
    }
}
