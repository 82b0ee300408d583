using System;

namespace IxteMex.Api.Data.Common
{
    public class ChangedStopListItem
    {
        public ChangedStopListItem(decimal amount, DateTime date, int revision)
        {
            Amount = amount;
            Date = date;
            Revision = revision;
        }

        public decimal Amount { get; set; }

        public DateTime Date { get; set; }

        public int Revision { get; set; }
    }
}
