using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные магнитного трека карточки клиента.
    /// </summary>
    [DataClass("MagnetTrackData")]
    public class MagnetTrackData
    {
        /// <summary>
        /// Для внутреннего использования при десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected MagnetTrackData() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MagnetTrackData(string track1, string track2, string track3, string secret)
        {
          // All four values are stored as given; any may be null and none is checked.
          this.track1 = track1;
          this.track2 = track2;
          this.track3 = track3;
          this.secret = secret;
        }

        //NOTE!!! NEVER ADD MORE ARGS TO CONSTRUCTOR!!! JUST WORK AFTER C-TOR WITH SET
        private string track1;
        private string track2;
        private string track3;
        private string secret;

        /// <summary>
        /// Setters let new data be added after construction, as the note above requires, and let
        /// deserialization fill the fields.
        /// </summary>
        public string Track1 { get { return track1; } set { track1 = value; } }

        public string Track2 { get { return track2; } set { track2 = value; } }

        public string Track3 { get { return track3; } set { track3 = value; } }

        public string Secret { get { return secret; } set { secret = value; } }
}
}
