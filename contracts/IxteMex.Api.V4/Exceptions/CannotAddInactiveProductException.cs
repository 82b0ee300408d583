using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Exceptions
{
    /// <summary>
    /// An inactive product or modifier was added to an order.
    /// </summary>
    [Serializable]
    public class CannotAddInactiveProductException : Exception
    {
        public CannotAddInactiveProductException(IProduct product)
            : base("Product is inactive.")
        {
            Product = product;
        }

        protected CannotAddInactiveProductException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }

        public IProduct Product { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Product", Product);
        }
    }
}
