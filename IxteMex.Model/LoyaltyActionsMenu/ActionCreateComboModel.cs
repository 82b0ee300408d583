/*
 * Loyalty-menu action node for creating a combo. It carries optional price data, which
 * BaseComboActionModel turns into DisplayPrice.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal sealed class ActionCreateComboModel : BaseComboActionModel, IActionCreateComboModel
    {
        /// <summary>
        /// With the defaults, DisplayPrice is null, because price is null. Giving only a price
        /// yields the plain money text, with no "from" format and no size suffix.
        /// </summary>
        public ActionCreateComboModel(ComboSpecification comboSpecification, Guid programId, ILoyaltyActionGroupModel parent, decimal? price = null, bool hasPriceVariation = false, string sizeName = null)
            : base(parent)
        {
            if (comboSpecification == null)
                throw new ArgumentNullException(nameof(comboSpecification));

            // This check runs only after base(parent) has already received the parent.
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            ComboSpecification = comboSpecification;
            ProgramId = programId;
            Price = price;
            HasPriceVariation = hasPriceVariation;
            SizeName = sizeName;
            // The node name is read from the specification once, here.
            Name = comboSpecification.Name;
        }
    }
}
