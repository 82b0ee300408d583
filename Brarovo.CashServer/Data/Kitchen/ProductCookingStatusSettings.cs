/*
 * Immutable copy of one cooking status's settings, taken from a
 * Brarovo.Data.KitchenProductCookingStatusSettings. The constructor copies the flags and the name
 * as they are and reduces the auto-complete setting to a single nullable interval.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    internal sealed class ProductCookingStatusSettings : Services.Data.Kitchen.IProductCookingStatusSettings
    {
        [DontSerializeIfDefaultValue]
        private readonly bool isActive;

        private readonly string name;
        private readonly TimeSpan? autoCompleteInterval;

        [DontSerializeIfDefaultValue]
        private readonly bool needPrintServiceCheque;

        [DontSerializeIfDefaultValue]
        private readonly bool needPrintDeliverySticker;

        private ProductCookingStatusSettings() {}

        public ProductCookingStatusSettings(Brarovo.Data.KitchenProductCookingStatusSettings kitchenProductCookingStatusSettings)
        {
            // A null source throws, which makes ProductCookingScenario reject any scenario with a
            // missing status.
            if (kitchenProductCookingStatusSettings == null) throw new ArgumentNullException("kitchenProductCookingStatusSettings");
            isActive = kitchenProductCookingStatusSettings.IsActive;
            name = kitchenProductCookingStatusSettings.Name;
            // The interval is kept only when auto-complete is on. For example, 90 becomes
            // 00:01:30. When auto-complete is off the result is null even if an interval value is
            // set, so a null AutoCompleteInterval means no auto-completion.
            autoCompleteInterval = kitchenProductCookingStatusSettings.IsAutoComplete
                ? TimeSpan.FromSeconds(kitchenProductCookingStatusSettings.AutoCompleteInterval)
                : null;
            needPrintServiceCheque = kitchenProductCookingStatusSettings.NeedPrintServiceCheque;
            needPrintDeliverySticker = kitchenProductCookingStatusSettings.NeedPrintDeliverySticker;
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        public string Name
        {
            get { return name; }
        }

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
    }
}
