using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class CardInputDialogResult : IInputDialogResult
    {
        public CardInputDialogResult(string track1, string track2, string track3, string secret)
        {
            Track1 = track1;
            Track2 = track2;
            Track3 = track3;
            Secret = secret;
        }

        public string Track1 { get; }
        public string Track2 { get; }
        public string Track3 { get; }
        public string Secret { get; }
    }
}
