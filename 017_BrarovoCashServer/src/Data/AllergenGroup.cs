/*
 * Holds an allergen group on the cash server, filled from the matching Brarovo.Data.AllergenGroup
 * by ConvertFrom; Code and Name are read-only outside it.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Группа аллергенов </summary>
    [ServerRootEntity]
    public sealed class AllergenGroup : ServerEntity, IRmsAssignable<Brarovo.Data.AllergenGroup>, IAllergenGroup
    {
        public string Code
        {
            get;
            private set;
        }

        private LocalizableString name;

        public string Name
        {
            get { return name.Value; }
        }

        public void ConvertFrom(Brarovo.Data.AllergenGroup source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Code = source.Code;
            // Keeps the source's LocalizableValue wrapped as a LocalizableString, and Name returns
            // its Value on each read instead of a stored plain string.
            name = LocalizableString.FromLocalizableValue(source.Name);
        }
    }
}
