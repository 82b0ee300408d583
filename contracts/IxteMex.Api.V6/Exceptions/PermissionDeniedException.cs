using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The user lacks a permission the operation needs.
    /// </summary>
    [Serializable]
    public class PermissionDeniedException : Exception
    {
        public PermissionDeniedException(string message)
            : base(message)
        {
        }

        protected PermissionDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
