using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EgaisDataException : Exception
    {
        public EgaisDataException(string message) : base(message) { }
        public EgaisDataException(string format, params object[] args) : base(string.Format(format, args)) { }
        public IReadOnlyList<Guid> ExciseStampsUnequalFsrarIds { get; set; }
        protected EgaisDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
