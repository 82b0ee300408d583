namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The tracks of one card swipe and the reader it came from.</summary>
    public sealed class MagnetTrackData
    {
        /// <param name="readerDevice">The reader; null when the swipe was not read by a configured reader.</param>
        /// <param name="rawData">The text the reader sent, with the track sentinels.</param>
        /// <param name="track1">Track 1 without sentinels.</param>
        /// <param name="track2">Track 2 without sentinels.</param>
        /// <param name="track3">Track 3 without sentinels.</param>
        /// <param name="secret">The data a card's secret is taken from.</param>
        public MagnetTrackData(ReaderDevice readerDevice, string rawData, string track1, string track2, string track3, string secret)
        {
            ReaderDevice = readerDevice;
            RawData = rawData;
            Track1 = track1;
            Track2 = track2;
            Track3 = track3;
            Secret = secret;
        }

        public ReaderDevice ReaderDevice { get; }

        public string RawData { get; }

        public string Track1 { get; }

        public string Track2 { get; }

        public string Track3 { get; }

        public string Secret { get; }

        /// <summary>The reader only: track data is not written to logs.</summary>
        public override string ToString() => "card from " + (ReaderDevice?.Name ?? "an unknown reader");
    }
}
