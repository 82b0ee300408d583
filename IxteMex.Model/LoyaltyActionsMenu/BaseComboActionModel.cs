/*
 * Abstract base for combo action nodes in the loyalty action tree. It holds the combo
 * specification, the program id and optional price details, which subclasses set. From these it
 * composes a localized display price.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal abstract class BaseComboActionModel : LoyaltyActionTreeNodeModel, IBaseAddComboActionModel
    {
        protected BaseComboActionModel(ILoyaltyActionGroupModel parent)
            : base(parent)
        {
        }

        public Guid ProgramId { get; protected set; }

        public ComboSpecification ComboSpecification { get; protected set; }
        /// <summary>
        /// The price properties have internal setters, so code in this assembly can change them
        /// after construction, and DisplayPrice will reflect the new values on its next read.
        /// </summary>
        public decimal? Price { get; internal set; }

        public bool HasPriceVariation { get; internal set; }

        public string SizeName { get; internal set; }

        /// <summary>
        /// Returns null whenever Price is null, whatever the size. Otherwise it formats the money
        /// text, wrapping it in the "from" format when HasPriceVariation is true. It then appends
        /// the size format whenever SizeName is not null, even if SizeName is empty.
        /// </summary>
        public string DisplayPrice => Price == null ? null
            : (HasPriceVariation ? string.Format(Localization.Resources.BrarovoCard5LocalResources.ComboDisplayPriceFromFormat, CurrencyHelper.MoneyToString(Price.Value)) : CurrencyHelper.MoneyToString(Price.Value))
            + (SizeName == null ? string.Empty : string.Format(Localization.Resources.BrarovoCard5LocalResources.ComboDisplayPriceSizeFormat, SizeName));
    }
}
