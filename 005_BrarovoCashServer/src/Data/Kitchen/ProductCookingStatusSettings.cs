/*
 * Holds a read-only copy of one kitchen cooking-status settings record. The public constructor
 * copies each value once and the properties return it. The auto-complete flag and its seconds
 * count are merged into a single nullable interval.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Services.State;

namespace Brarovo.CashServer.Data.Kitchen
{
    internal sealed class ProductCookingStatusSettings : IProductCookingStatusSettings
    {
        [DontSerializeIfDefaultValue]
        private readonly bool isActive;
        private readonly string name;
        private readonly TimeSpan? autoCompleteInterval;
        [DontSerializeIfDefaultValue]
        private readonly bool needPrintServiceCheque;
        [DontSerializeIfDefaultValue]
        private readonly bool needPrintDeliverySticker;
        #region Конструкторы

        /// <summary>
        /// Leaves every field at its default: false flags, a null name and a null interval.
        /// </summary>
        private ProductCookingStatusSettings() { }

        public ProductCookingStatusSettings(KitchenProductCookingStatusSettings kitchenProductCookingStatusSettings)
        {
            // A null source is rejected before any field is read, so a half-filled instance is
            // never created.
            if (kitchenProductCookingStatusSettings == null)
                throw new ArgumentNullException("kitchenProductCookingStatusSettings");

            isActive = kitchenProductCookingStatusSettings.IsActive;
            name = kitchenProductCookingStatusSettings.Name;
            // When auto-complete is off, the interval is null whatever seconds value is stored.
            // Otherwise the seconds become a TimeSpan, for example 90 becomes 00:01:30.
            autoCompleteInterval = kitchenProductCookingStatusSettings.IsAutoComplete ? TimeSpan.FromSeconds(kitchenProductCookingStatusSettings.AutoCompleteInterval) : (TimeSpan?)null;
            needPrintServiceCheque = kitchenProductCookingStatusSettings.NeedPrintServiceCheque;
            needPrintDeliverySticker = kitchenProductCookingStatusSettings.NeedPrintDeliverySticker;
        }

        #endregion
        #region Реализация IProductCookingStatusSettings

        public bool IsActive
        {
            get { return isActive; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Null means this status never completes automatically, so callers must check HasValue
        /// before using the value.
        /// </summary>
        public TimeSpan? AutoCompleteInterval
        {
            get { return autoCompleteInterval; }
        }

        public bool NeedPrintServiceCheque
        {
            get { return needPrintServiceCheque; }
        }

        public bool NeedPrintDeliverySticker
        {
            get { return needPrintDeliverySticker; }
        }

        #endregion
    }
}
