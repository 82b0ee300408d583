using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.CurrencyRates
{
    /// <summary>
    /// The rates of the additional currencies as the server last sent them; one stored entity.
    /// </summary>
    [FrontRootEntity]
    internal sealed class CurrencyRatesTable : FrontEntity
    {
        private List<CurrencyRate> items = new List<CurrencyRate>();

        /// <summary>
        /// For the serializer.
        /// </summary>
        public CurrencyRatesTable()
        {
        }

        public CurrencyRatesTable(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The rates; assigning replaces them all (a null list is taken as no rates).
        /// </summary>
        public IReadOnlyList<CurrencyRate> Items
        {
            get { return items; }
            set { items = value == null ? new List<CurrencyRate>() : new List<CurrencyRate>(value); }
        }
    }
}
