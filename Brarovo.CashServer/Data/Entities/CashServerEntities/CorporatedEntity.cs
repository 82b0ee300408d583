/*
 * Base for server entities that sit in a corporate hierarchy. During conversion a derived class
 * calls ReadCorporatedEntityFields, which copies the persisted fields and then links Parent
 * through the shared deserialization context.
 */
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CashServerData = Brarovo.CashServer.Services.Data;
using BrarovoData = Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public abstract class CorporatedEntity : ServerEntity, CashServerData.ICorporatedEntity
    {
        #region CorporatedEntity Members

        public CashServerData.ICorporatedEntity Parent { get; private set; }

        protected void ReadCorporatedEntityFields(BrarovoData.CorporatedEntity source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            // The parent is looked up in the deserialization cache rather than built here, so it
            // is the entity that context holds for source.Parent.
            Parent = cache.TryGetBaseServerEntityFor<CorporatedEntity>(source.Parent);
        }

        #endregion
    }
}
