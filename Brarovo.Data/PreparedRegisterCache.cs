/*
 * Persisted root entity whose only content is a map from StoreProductPair keys to
 * PreparedRegisterCacheItem values.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("PreparedRegisterCache")]
    public class PreparedRegisterCache : PersistedEntity
    {
        /// <summary>
        /// Created with the entity and exposed read-only, so entries are changed in place;
        /// Dictionary.Add throws on an existing key, while the indexer replaces the entry.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<StoreProductPair, PreparedRegisterCacheItem> workshopChangeMap = new Dictionary<StoreProductPair, PreparedRegisterCacheItem>();

        protected PreparedRegisterCache()
        {
        }

        public PreparedRegisterCache(Guid id) : base(id)
        {
        }

        public Dictionary<StoreProductPair, PreparedRegisterCacheItem> WorkshopChangeMap
        {
            get { return workshopChangeMap; }
        }
    }
}
