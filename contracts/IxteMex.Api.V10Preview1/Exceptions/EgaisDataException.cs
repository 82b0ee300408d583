using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EgaisDataException : FrontApiException
    {
        public EgaisDataException(string message) : base(message) { }
        public EgaisDataException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        public IReadOnlyList<(string ExciseStamp, string FsRarId)> ExciseStampsUnequalFsrarIds { get; set; }
        protected EgaisDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public IReadOnlyList<string> ExciseStamps { get; set; }
        public IReadOnlyList<string> ExciseStampsAlcCodes { get; set; }
        public IReadOnlyList<string> ExciseStampsEmptyVolumes { get; set; }
    }
}
