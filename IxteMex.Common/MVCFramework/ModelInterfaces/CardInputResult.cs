using Brarovo.CashServer.Services.Api;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Результат загрузки информации с карты для входа на кухню.
    /// </summary>
    public sealed class CardInputResult : IInputResult
    {
        /// <summary>
        /// All four values are stored as given and never change; none is checked, so any may be
        /// null or empty.
        /// </summary>
        public CardInputResult(string secret, string track1, string track2, string track3)
        {
            Secret = secret;
            Track1 = track1;
            Track2 = track2;
            Track3 = track3;
        }

        /// <summary>
        /// Секрет.
        /// </summary>
        public string Secret { get; }

        /// <summary>
        /// Данные трек-1.
        /// </summary>
        public string Track1 { get; }

        /// <summary>
        /// Данные трек-2.
        /// </summary>
        public string Track2 { get; }

        /// <summary>
        /// Данные трек-3.
        /// </summary>
        public string Track3 { get; }
    }
}
