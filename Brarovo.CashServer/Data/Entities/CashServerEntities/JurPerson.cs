/*
 * Represents a legal person on the cash server. Converting from the data-layer type only fills the
 * shared corporate-entity fields, through ReadCorporatedEntityFields with the same cache.
 */
using Brarovo.Data;
using Brarovo.Framework.Attributes.DI;
using Brarovo.Framework.Attributes.DataAccess;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed class JurPerson : CorporatedEntity, IRmsAssignable<Brarovo.Data.JurPerson>
    {
        public void ConvertFrom(Brarovo.Data.JurPerson source, IDeserializationContext cache)
        {
            ReadCorporatedEntityFields(source, cache);
        }
    }
}
