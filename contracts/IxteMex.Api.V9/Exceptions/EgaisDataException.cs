using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EgaisDataException : FrontApiException
    {
        public EgaisDataException(string message)
            : base(message)
        {
        }

        /// <summary>The lists name the excise stamps that failed each check, the unequal ones with the FSRAR id they have; a null list is kept empty.</summary>
        public EgaisDataException(string message, List<string> exciseStamps, List<string> exciseStampsAlcCodes, List<string> exciseStampsEmptyVolumes, List<(string ExciseStamp, string FsRarId)> exciseStampsUnequalFsrarIds, string fsRarId)
            : base(message)
        {
            ExciseStamps = (IReadOnlyList<string>)exciseStamps ?? Array.Empty<string>();
            ExciseStampsAlcCodes = (IReadOnlyList<string>)exciseStampsAlcCodes ?? Array.Empty<string>();
            ExciseStampsEmptyVolumes = (IReadOnlyList<string>)exciseStampsEmptyVolumes ?? Array.Empty<string>();
            ExciseStampsUnequalFsrarIds = (IReadOnlyList<(string ExciseStamp, string FsRarId)>)exciseStampsUnequalFsrarIds ?? Array.Empty<(string ExciseStamp, string FsRarId)>();
            FsRarId = fsRarId;
        }

        protected EgaisDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ExciseStamps = (string[])info.GetValue(nameof(ExciseStamps), typeof(string[]));
            ExciseStampsAlcCodes = (string[])info.GetValue(nameof(ExciseStampsAlcCodes), typeof(string[]));
            ExciseStampsEmptyVolumes = (string[])info.GetValue(nameof(ExciseStampsEmptyVolumes), typeof(string[]));
            ExciseStampsUnequalFsrarIds = ((string ExciseStamp, string FsRarId)[])info.GetValue(nameof(ExciseStampsUnequalFsrarIds), typeof((string ExciseStamp, string FsRarId)[]));
            FsRarId = info.GetString(nameof(FsRarId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(ExciseStamps), ExciseStamps?.ToArray());
            info.AddValue(nameof(ExciseStampsAlcCodes), ExciseStampsAlcCodes?.ToArray());
            info.AddValue(nameof(ExciseStampsEmptyVolumes), ExciseStampsEmptyVolumes?.ToArray());
            info.AddValue(nameof(ExciseStampsUnequalFsrarIds), ExciseStampsUnequalFsrarIds?.ToArray());
            info.AddValue(nameof(FsRarId), FsRarId);
        }

        public IReadOnlyList<string> ExciseStamps { get; } = Array.Empty<string>();

        public IReadOnlyList<string> ExciseStampsAlcCodes { get; } = Array.Empty<string>();

        public IReadOnlyList<string> ExciseStampsEmptyVolumes { get; } = Array.Empty<string>();

        public IReadOnlyList<(string ExciseStamp, string FsRarId)> ExciseStampsUnequalFsrarIds { get; } = Array.Empty<(string ExciseStamp, string FsRarId)>();

        public string FsRarId { get; }
    }
}
