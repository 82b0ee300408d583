using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EgaisDataBeerException : Exception
    {
        public EgaisDataBeerException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected EgaisDataBeerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
