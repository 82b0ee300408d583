using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotAddInactiveProductException : FrontApiException
    {
        public CannotAddInactiveProductException(IProduct product)
            : base($"Product “{product?.Name}” ({product?.Id}) is inactive and cannot be added.")
        {
            ProductId = product?.Id;
        }

        protected CannotAddInactiveProductException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ProductId = (Guid?)info.GetValue(nameof(ProductId), typeof(Guid?));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(ProductId), ProductId, typeof(Guid?));
        }

        public Guid? ProductId { get; }
    }
}
