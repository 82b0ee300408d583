using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The product cannot be added to an order: it is inactive.
    /// </summary>
    [Serializable]
    public class CannotAddInactiveProductException : Exception
    {
        public CannotAddInactiveProductException(IProduct product)
            : base(string.Format("Product {0} is inactive.", product?.Id))
        {
        }

        protected CannotAddInactiveProductException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
