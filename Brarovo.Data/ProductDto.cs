using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A product named in a delivery order or stop list; equal by <see cref="ProductId"/>, as sets of
    /// excluded products compare them.
    /// </summary>
    [DataClass("ProductDto")]
    public class ProductDto
    {
        private Guid productId;

        [NotNullField]
        [HasDefaultValue]
        private string name = "";

        /// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры. </summary>
        protected ProductDto()
        {
        }

        public ProductDto(Guid productId)
        {
            this.productId = productId;
        }

        public Guid ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                name = value;
            }
        }

        public bool Equals(ProductDto other)
        {
            return !ReferenceEquals(null, other) && other.productId.Equals(productId);
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == typeof(ProductDto) && Equals((ProductDto)obj);
        }

        public override int GetHashCode()
        {
            return productId.GetHashCode();
        }
    }
}
