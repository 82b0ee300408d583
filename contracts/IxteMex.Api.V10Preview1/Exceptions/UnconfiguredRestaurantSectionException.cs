using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class UnconfiguredRestaurantSectionException : Exception
    {
        protected UnconfiguredRestaurantSectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
