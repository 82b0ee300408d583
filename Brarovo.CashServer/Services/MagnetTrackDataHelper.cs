using RmsMagnetTrackData = Brarovo.Data.MagnetTrackData;
using CardProcessorMagnetTrackData = Brarovo.Framework.Common.CardProcessor.MagnetTrackData;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Copies the card processor's track data into the Brarovo.Data type, field by field. The data
    /// must be non-null.
    /// </summary>
    public static class MagnetTrackDataHelper {
        public static RmsMagnetTrackData ToRmsType(this CardProcessorMagnetTrackData data) =>
            new RmsMagnetTrackData(data.Track1, data.Track2, data.Track3, data.Secret);
    }
}
