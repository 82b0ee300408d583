/*
 * Holds one immutable settings object for each of eight kitchen cooking statuses, built from a
 * Brarovo.Data.KitchenProductCookingScenario. The constructor turns each nested data object into a
 * ProductCookingStatusSettings, and the read-only properties return those objects unchanged. The
 * private parameterless constructor leaves every status null, while the public one always fills
 * all eight.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Each property maps to one status: queued, ready for cooking, four separate cooking stages,
    /// completed and served. Every stage has its own active flag, name, auto-complete interval and
    /// print options.
    /// </summary>
    internal sealed class ProductCookingScenario : Services.Data.Kitchen.IProductCookingScenario
    {
        /// <summary>
        /// Every settings field has this attribute naming ProductCookingStatusSettings as the
        /// concrete type behind the interface.
        /// </summary>
        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings queuedSettings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings readyForCookingSettings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings cooking1Settings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings cooking2Settings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings cooking3Settings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings cooking4Settings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings completedSettings;

        [DefaultType(typeof(ProductCookingStatusSettings))]
        private readonly Services.Data.Kitchen.IProductCookingStatusSettings servedSettings;

        /// <summary>
        /// Instances created through this constructor have all eight settings null, and every
        /// property then returns null.
        /// </summary>
        private ProductCookingScenario() {}

        /// <summary>
        /// A null scenario throws at once. Each nested settings object goes through the
        /// ProductCookingStatusSettings constructor, which throws ArgumentNullException when it is
        /// null. A scenario missing any one of the eight statuses therefore cannot be built, and no
        /// object is left half filled.
        /// </summary>
        public ProductCookingScenario(Brarovo.Data.KitchenProductCookingScenario kitchenProductCookingScenario)
        {
            if (kitchenProductCookingScenario == null) throw new ArgumentNullException("kitchenProductCookingScenario");
            queuedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.QueuedSettings);
            readyForCookingSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.ReadyForCookingSettings);
            cooking1Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking1Settings);
            cooking2Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking2Settings);
            cooking3Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking3Settings);
            cooking4Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking4Settings);
            completedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.CompletedSettings);
            servedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.ServedSettings);
        }

        /// <summary>
        /// The getters return the objects created in the constructor, so callers share the same
        /// immutable instances.
        /// </summary>
        public Services.Data.Kitchen.IProductCookingStatusSettings QueuedSettings
        {
            get { return queuedSettings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings ReadyForCookingSettings
        {
            get { return readyForCookingSettings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings Cooking1Settings
        {
            get { return cooking1Settings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings Cooking2Settings
        {
            get { return cooking2Settings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings Cooking3Settings
        {
            get { return cooking3Settings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings Cooking4Settings
        {
            get { return cooking4Settings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings CompletedSettings
        {
            get { return completedSettings; }
        }

        public Services.Data.Kitchen.IProductCookingStatusSettings ServedSettings
        {
            get { return servedSettings; }
        }
    }
}
