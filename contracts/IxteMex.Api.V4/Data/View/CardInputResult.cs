using System;

namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// A card read: its full track and its three tracks.
    /// </summary>
    [Serializable]
    public sealed class CardInputResult : IInputResult
    {
        public string FullCardTrack { get; set; }

        public string Track1 { get; set; }

        public string Track2 { get; set; }

        public string Track3 { get; set; }
    }
}
