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

        /// <summary>The lists name the excise stamps that failed each check; a null list is kept empty.</summary>
        public EgaisDataException(string message, List<string> exciseStamps, List<string> exciseStampsAlcCodes, List<string> exciseStampsEmptyVolumes, List<string> exciseStampsUnequalFsrarIds, string fsRarId)
            : base(message)
        {
            ExciseStamps = (IReadOnlyList<string>)exciseStamps ?? Array.Empty<string>();
            ExciseStampsAlcCodes = (IReadOnlyList<string>)exciseStampsAlcCodes ?? Array.Empty<string>();
            ExciseStampsEmptyVolumes = (IReadOnlyList<string>)exciseStampsEmptyVolumes ?? Array.Empty<string>();
            ExciseStampsUnequalFsrarIds = (IReadOnlyList<string>)exciseStampsUnequalFsrarIds ?? Array.Empty<string>();
            FsRarId = fsRarId;
        }

        protected EgaisDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ExciseStamps = (string[])info.GetValue(nameof(ExciseStamps), typeof(string[]));
            ExciseStampsAlcCodes = (string[])info.GetValue(nameof(ExciseStampsAlcCodes), typeof(string[]));
            ExciseStampsEmptyVolumes = (string[])info.GetValue(nameof(ExciseStampsEmptyVolumes), typeof(string[]));
            ExciseStampsUnequalFsrarIds = (string[])info.GetValue(nameof(ExciseStampsUnequalFsrarIds), typeof(string[]));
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

        public IReadOnlyList<string> ExciseStampsUnequalFsrarIds { get; } = Array.Empty<string>();

        public string FsRarId { get; }
    }
}
