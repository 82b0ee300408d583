using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CompetingOrderEditException : Exception
    {
        protected CompetingOrderEditException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
