/*
 * A combo on the cash server. ConvertFrom copies its name, position, SKU and hint setting, and
 * resolves its category, scale, sizes and pick-list label to cash-server entities through the
 * deserialization context. Steps are not stored here; on each read they are looked up by this
 * combo's Id among all not-deleted combo steps.
 */
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ComboDefinition : ServerEntity, IRmsAssignable<Combo>, IComboDefinition
    {
        private LocalizableString name;
        public string Name
        {
            get { return name.Value; }
        }
        public int Position { get; private set; }
        public string Sku { get; private set; }
        public IComboDefinitionCategory Category { get; private set; }
        public IProductScale Scale { get; private set; }
        public IReadOnlyCollection<IProductSize> Sizes { get; private set; }
        public IPickListLabel PickListLabel { get; private set; }
        public int? ShowHintForMissingSteps { get; private set; }

        /// <summary>
        /// Builds a new list on each access, ordered by Position: steps at positions 2, 0 and 1
        /// come back as 0, 1, 2. Every IComboStep must be a ComboStep, or the cast throws.
        /// </summary>
        public IReadOnlyCollection<IComboStep> Steps => Services.EntitiesManager.ServerEntities.GetAllNotDeleted<IComboStep>(step => ((ComboStep)step).ComboDefinitionId == Id).OrderBy(step => step.Position).ToList();

        public void ConvertFrom(Combo source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            Position = source.Position;
            Sku = source.Sku;
            Category = cache.GetServerEntityForIfNotNull<ComboDefinitionCategory, ComboCategory>(source.Category);
            Scale = cache.GetServerEntityForIfNotNull<ProductScale, Brarovo.Data.ProductScale>(source.Scale);
            // A null Sizes collection stays null. Each size that is present is looked up with
            // GetServerEntityFor, not the IfNotNull variant.
            Sizes = source.Sizes?.Select(s => cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(s)).ToList();
            PickListLabel = cache.GetServerEntityForIfNotNull<PickListLabel, Brarovo.Data.PickListLabel>(source.PickListLabel);
            ShowHintForMissingSteps = source.ShowHintForMissingSteps;
        }
    }
}
