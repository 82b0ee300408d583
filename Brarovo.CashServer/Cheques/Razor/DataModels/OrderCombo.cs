/*
 * Copies the name, rank, price and amount of a service-layer order combo into a read-only model
 * for cheque templates. The source is read once at construction, so later changes to it do not
 * show up here.
 */
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <see cref="IOrderCombo"/>
    internal sealed class OrderCombo : IOrderCombo
    {
        #region Init

        /// <see cref="OrderCombo"/>
        public OrderCombo(Services.Data.Orders.IOrderCombo combo)
        {
            // No argument check is made, so a null combo makes this first read throw
            // NullReferenceException.
            Name = combo.Name;
            OrderRank = combo.OrderRank;
            Price = combo.Price;
            Amount = combo.Amount;
        }

        #endregion Init

        #region Properties

        /// <see cref="IOrderCombo.Name"/>
        public string Name { get; }

        /// <see cref="IOrderCombo.OrderRank"/>
        public int OrderRank { get; }

        /// <see cref="IOrderCombo.Price"/>
        public decimal Price { get; }

        /// <see cref="IOrderCombo.Amount"/>
        public int Amount { get; }

        #endregion Properties
    }
}
