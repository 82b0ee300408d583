/*
 * Extends Account with a store's representative supplier and parent corporate entity, both
 * resolved through the deserialization context when converting from the RMS store.
 */
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Склад.
    /// </summary>
    public sealed class Store : Account, IRmsAssignable<Brarovo.Data.Store>, IRmsCompatible<Brarovo.Data.Store>, IStore
    {
        /// <summary>
        /// Поставщик-представитель склада.
        /// </summary>
        [DefaultType(typeof(User))]
        public IUser RepresentativeSupplier { get; private set; }

        /// <summary>
        /// Родительское подразделение склада.
        /// </summary>
        [DefaultType(typeof(Department))]
        public ICorporatedEntity CorporatedParent { get; private set; }

        /// <summary>
        /// Only the helper's common persisted fields are set; the supplier and parent are not
        /// written back.
        /// </summary>
        Brarovo.Data.Store IRmsCompatible<Brarovo.Data.Store>.ConvertTo()
        {
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.Store>();
        }

        void IRmsAssignable<Brarovo.Data.Store>.ConvertFrom(Brarovo.Data.Store source, IDeserializationContext cache)
        {
            // Fills the inherited Account members before the two store-specific references are
            // resolved.
            base.ConvertFrom(source, cache);
            RepresentativeSupplier = cache.GetServerEntityForIfNotNull<User, Brarovo.Data.User>(source.RepresentativeSupplier);
            // The parent comes from the source's NpeParent and is resolved as the base
            // CorporatedEntity type.
            CorporatedParent = cache.GetBaseServerEntityFor<CorporatedEntity>(source.NpeParent);
        }
    }
}
