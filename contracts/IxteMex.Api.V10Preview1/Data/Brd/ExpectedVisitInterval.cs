using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class ExpectedVisitInterval
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
