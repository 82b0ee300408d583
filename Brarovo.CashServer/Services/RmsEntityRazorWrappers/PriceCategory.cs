/*
 * Wraps a cash-server client price category for print templates, exposing only its Name, read live
 * from the wrapped object.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class PriceCategory : RF.IPriceCategory
    {
        [NotNull]
        private readonly Data.IClientPriceCategory priceCategory;

        /// <summary>
        /// Throws ArgumentNullException on null, so the field is always set.
        /// </summary>
        internal PriceCategory(Data.IClientPriceCategory priceCategory)
        {
            if (priceCategory == null)
                throw new ArgumentNullException(nameof(priceCategory));
            this.priceCategory = priceCategory;
        }

        public string Name { get { return priceCategory.Name; } }
    }
}
