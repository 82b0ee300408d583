using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The user may not delete the order.
    /// </summary>
    [Serializable]
    public class InsufficientPermissionsForDeletingOrderException : Exception
    {
        public InsufficientPermissionsForDeletingOrderException(string message)
            : base(message)
        {
        }

        protected InsufficientPermissionsForDeletingOrderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
