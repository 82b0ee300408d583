/*
 * A combo category on the cash server; ConvertFrom copies the persisted entity fields, the
 * localized name and the position from the office-server ComboCategory.
 */
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ComboDefinitionCategory : ServerEntity, IRmsAssignable<ComboCategory>, IComboDefinitionCategory
    {
        private LocalizableString name;
        public string Name 
        { 
            get { return name.Value; }
        }
        public int Position { get; private set; }

        public void ConvertFrom(ComboCategory source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            Position = source.Position;
        }
    }
}
