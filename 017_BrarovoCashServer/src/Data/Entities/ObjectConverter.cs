/*
 * Extension methods resolve server-side entities through the root-entity cache of an
 * IDeserializationContext, keyed by entity id and a requested server type. In each lookup the
 * data-layer entity's Id and a chosen server type go to GetRootEntity, and the result is cast back
 * to the caller's type. LogisitcsSettingsItem and Region copy their fields out of data-layer
 * entities during deserialization. LogisitcsSettingsItem uses the same context to resolve its
 * referenced terminal. SynchronizedFrontEntity adds a sync revision and the id of the last
 * changing terminal to front entities.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.VoIP;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities
{
    public static class DeserializationContextExtensions
    {
        /// <summary>
        /// Resolves by raw id, asking the context for the root entity of exactly typeof(T) and
        /// casting the result to T; a null context throws ArgumentNullException.
        /// </summary>
        public static T GetServerEntityFor<T>(this IDeserializationContext cache, Guid id)
            where T : ServerEntity, new()
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }
            return (T)cache.GetRootEntity<ServerEntity>(id, typeof(T));
        }

        /// <summary>
        /// Strict form of TryGetBaseServerEntityFor: here a null source entity throws instead of
        /// yielding null.
        /// </summary>
        public static TServerEntity GetBaseServerEntityFor<TServerEntity>(this IDeserializationContext cache, PersistedEntity rmsEntity)
            where TServerEntity : ServerEntity
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }
            if (rmsEntity == null)
            {
                throw new ArgumentNullException(nameof(rmsEntity));
            }
            return TryGetBaseServerEntityFor<TServerEntity>(cache, rmsEntity);
        }

        public static TServerEntity TryGetBaseServerEntityFor<TServerEntity>(this IDeserializationContext cache, PersistedEntity rmsEntity)
            where TServerEntity : ServerEntity
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }

            if (rmsEntity == null)
            {
                return null;
            }

            // A sealed TServerEntity can have no subclasses, so it is used as is. For an open or
            // abstract base type, the concrete server type is derived from the source entity, so
            // asking for a base type still loads the matching subclass.
            var usedType = typeof(TServerEntity);
            if (!usedType.IsSealed)
            {
                usedType = ObjectConverter.GetServerEntityTypeForRmsEntity(rmsEntity);
            }

            return (TServerEntity)cache.GetRootEntity<ServerEntity>(rmsEntity.Id, usedType);
        }

        /// <summary>
        /// Unlike the base variant, the requested type is always typeof(TServerEntity) and never
        /// one derived from the source; a null source throws.
        /// </summary>
        public static TServerEntity GetServerEntityFor<TServerEntity, TSourceEntity>(this IDeserializationContext cache, TSourceEntity rmsEntity)
            where TServerEntity : ServerEntity, IRmsAssignable<TSourceEntity>, new()
            where TSourceEntity : PersistedEntity
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }

            if (rmsEntity == null)
            {
                throw new ArgumentNullException(nameof(rmsEntity));
            }

            return GetServerEntityForIfNotNull<TServerEntity, TSourceEntity>(cache, rmsEntity);
        }

        public static TServerEntity GetServerEntityForIfNotNull<TServerEntity, TSourceEntity>(this IDeserializationContext cache, TSourceEntity rmsEntity)
            where TServerEntity : ServerEntity, IRmsAssignable<TSourceEntity>, new()
            where TSourceEntity : PersistedEntity
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }
            if (rmsEntity == null)
            {
                // A null source gives null, which lets optional references such as a delivery
                // terminal pass through.
                return null;
            }
            return (TServerEntity)cache.GetRootEntity<ServerEntity>(rmsEntity.Id, typeof(TServerEntity));
        }

        /// <summary>
        /// Looks up an entity by id through TryGetById without choosing a server type, and turns a
        /// missing entity into an InvalidOperationException that names the type and id.
        /// </summary>
        public static TServerEntity GetExistingServerEntity<TServerEntity>(this IDeserializationContext cache, Guid id) where TServerEntity : ServerEntity
        {
            var entity = cache.TryGetById<ServerEntity, TServerEntity>(id);
            if (entity == null)
            {
                throw new InvalidOperationException(string.Format("Can't get entity of type {0} with id {1}", typeof(TServerEntity).Name, id));
            }
            return entity;
        }
    }

    /// <summary>
    /// Immutable snapshot of one logistics setting; the parameterless constructor leaves it
    /// disabled with a null terminal and address.
    /// </summary>
    public sealed class LogisitcsSettingsItem : ILogisticsSettingsItem
    {
        private readonly bool isEnabled;
        private readonly ITerminal deliveryTerminal;
        private readonly string address;

        public bool IsEnabled => isEnabled;
        public ITerminal DeliveryTerminal => deliveryTerminal;
        public string Address => address;

        public LogisitcsSettingsItem()
        {
        }

        public LogisitcsSettingsItem(Brarovo.Data.LogisticsSettingsItem source, IDeserializationContext cache)
        {
        	isEnabled = source.IsEnabled;
        	address = source.Address;
        	// The IfNotNull lookup turns a missing delivery terminal into null rather than an
        	// exception.
        	deliveryTerminal = cache.GetServerEntityForIfNotNull<Terminal, Brarovo.Data.Terminal>(source.DeliveryTerminal);
        }
    }

    [ServerRootEntity]
    public sealed class Region : ServerEntity, IRmsAssignable<Brarovo.Data.Region>, IRegion
    {
        private LocalizableString name;

        public string Name => name.Value;

        #region IRmsAssignable<Region> Members

        public void ConvertFrom(Brarovo.Data.Region source, IDeserializationContext cache)
        {
            // Base persisted-entity fields are read first, then the localizable name is taken from
            // the source.
            ReadPersistedEntityFields(source);
            this.name = LocalizableString.FromLocalizableValue(source.Name);
        }

        #endregion
    }

    public abstract class SynchronizedFrontEntity : FrontEntity, ISynchronizedFrontEntity
    {
        /// <summary>
        /// Both values are plain mutable fields with public setters; nothing here checks or
        /// advances the revision.
        /// </summary>
        private int syncRevision;
        private Guid lastChangedTerminalId;

        /// <summary>
        /// Синхронизационная ревизия
        /// </summary>
        public int SyncRevision
        {
            get { return syncRevision; }
            set { syncRevision = value; }
        }

        /// <summary>
        /// Ид терминала, который внес в данный момент последние изменения в этот заказ
        /// </summary>
        public Guid LastChangedTerminalId
        {
            get { return lastChangedTerminalId; }
            set { lastChangedTerminalId = value; }
        }

        #region Constructors

        protected SynchronizedFrontEntity()
        {
        }

        protected SynchronizedFrontEntity(Guid id) : base(id)
        {
        }
        #endregion
    }
}
