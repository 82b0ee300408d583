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
        /// <summary>The lists name the excise stamps that failed each check; the unequal ones with the FSRAR id they have.</summary>
        public EgaisDataException(string message, List<string> exciseStamps, List<string> exciseStampsAlcCodes, List<string> exciseStampsEmptyVolumes, List<(string ExciseStamp, string FsRarId)> exciseStampsUnequalFsrarIds, string fsRarId) : base(message)
        {
            ExciseStamps = exciseStamps;
            ExciseStampsAlcCodes = exciseStampsAlcCodes;
            ExciseStampsEmptyVolumes = exciseStampsEmptyVolumes;
            ExciseStampsUnequalFsrarIds = exciseStampsUnequalFsrarIds;
            FsRarId = fsRarId;
        }
        public IReadOnlyList<(string ExciseStamp, string FsRarId)> ExciseStampsUnequalFsrarIds { get; set; }
        public string FsRarId { get; set; }
        protected EgaisDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public IReadOnlyList<string> ExciseStamps { get; set; }
        public IReadOnlyList<string> ExciseStampsAlcCodes { get; set; }
        public IReadOnlyList<string> ExciseStampsEmptyVolumes { get; set; }
    }
}
