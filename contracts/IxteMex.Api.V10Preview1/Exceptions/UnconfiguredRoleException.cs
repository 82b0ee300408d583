using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class UnconfiguredRoleException : Exception
    {
        protected UnconfiguredRoleException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
