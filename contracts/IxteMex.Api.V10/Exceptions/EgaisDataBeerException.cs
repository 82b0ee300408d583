using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EgaisDataBeerException : Exception
    {
        public EgaisDataBeerException(string format, params object[] args) : base(string.Format(format, args)) { }
        protected EgaisDataBeerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
