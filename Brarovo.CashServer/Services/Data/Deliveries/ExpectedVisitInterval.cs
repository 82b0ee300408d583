using System;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// The time span in which a courier is expected at a route point; the bounds are kept as given.
    /// </summary>
    public sealed class ExpectedVisitInterval
    {
        public ExpectedVisitInterval(DateTime? from, DateTime? to)
        {
            From = from;
            To = to;
        }

        public DateTime? From { get; }

        public DateTime? To { get; }

        public override string ToString()
        {
            return $"{From} - {To}";
        }
    }
}
