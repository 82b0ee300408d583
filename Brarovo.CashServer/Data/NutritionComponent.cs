/*
 * Mirrors a Brarovo.Data.NutritionComponent as a server root entity: ConvertFrom copies the
 * source's persisted entity fields, its localizable name and its priority.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class NutritionComponent : ServerEntity, IRmsAssignable<Brarovo.Data.NutritionComponent>, INutritionComponent
    {
        private LocalizableString name;

        public int Priority { get; private set; }

        public string Name => name.Value;

        public void ConvertFrom(Brarovo.Data.NutritionComponent source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            // Priority is copied unchanged, with no range check or clamping.
            Priority = source.Priority;
        }
    }
}
