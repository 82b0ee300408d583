using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ReportBuildException : Exception
    {
        public ReportBuildException(string message) : base(message) { }
        protected ReportBuildException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
