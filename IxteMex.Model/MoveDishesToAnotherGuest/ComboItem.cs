/*
 * Shows a ComboEntry as a movable dish item whose price and child items follow the amount being
 * moved. Update first scales the combo's full price to this item's amount. It then builds one
 * model per child entry with this item as parent, and splits those models when only part of the
 * combo is moved. Finally it updates the models and flattens them into the component list.
 */
namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

    [DebuggerDisplay("{Id}: {Name}")]
    internal sealed class ComboItem : DishItemBase<ComboEntry>, IComboItem
    {
        private decimal price;

        public override decimal Price
        {
            get { return this.price; }
        }

        public override bool CanSplit
        {
            get { return false; }
        }

        public override bool FractionAmountForbidden { get { return true; } }

        public ComboItem(ComboEntry entry, IDishListItem parent = null, IDishItem splittedFrom = null)
            : base(entry, parent, splittedFrom)
        {
        }

        protected override void Update(IBaseOrderEntity order,
                                       IOrderPrices prices,
                                       IDictionary<IDishOrderEntry, decimal> discounts,
                                       DateTime now)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (prices == null)
            {
                throw new ArgumentNullException(nameof(prices));
            }
            if (discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }
   
            // Price share for the moved amount: a full price of 9.00 with entry amount 2 and item
            // amount 1 gives 4.50. An entry amount of zero throws DivideByZeroException.
            this.price = this.Entry.GetFullPrice()*this.Amount/Entry.Amount;

            var models = this.Entry.ComboItems.Select(p => p.CreateModel(this)).ToList();
            if (this.Amount != this.Entry.Amount)
            {
                // The remainder left behind, e.g. 2 − 1 = 1, is passed to every child's Split.
                var amountToSplit = this.Entry.Amount - this.Amount;
                models.ForEach(i => i.Split(amountToSplit));
            }

            models.ForEach(p => p.Update(order, prices, discounts, now));
            // Each child is listed first, followed by its own components.
            SetComponents(models.SelectMany(p => p.Components.StartWith(p)));            
        }
    }
}
