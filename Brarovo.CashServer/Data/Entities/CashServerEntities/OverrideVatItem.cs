/*
 * Read-only record that pairs an order type with a base tax category and the category overriding
 * it. The private parameterless constructor leaves all three properties null.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal sealed class OverrideVatItem : IOverrideVatItem
    {
        private OverrideVatItem() {}

        public OverrideVatItem (IOrderType orderType, ITaxCategory baseTax, ITaxCategory overrideTax)
        {
            this.OrderType = orderType;
            BaseTax = baseTax;
            OverrideTax = overrideTax;
        }

        public IOrderType OrderType {get; private set;}

        public ITaxCategory BaseTax {get; private set;}

        public ITaxCategory OverrideTax {get; private set;}
    }
}
