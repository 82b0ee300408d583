using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class ChangedStopListItem
    {
        public ChangedStopListItem(decimal amount, DateTime? date, int revision)
        {
            Amount = amount;
            Date = date;
            Revision = revision;
        }

        public decimal Amount { get; }
        public DateTime? Date { get; }
        public int Revision { get; }
    }
}
