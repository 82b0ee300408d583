/*
 * Holds session limits for front terminals, filled from a data-layer object by ConvertFrom: one
 * general maximum duration plus per-role maximums, with role keys resolved to server entities
 * through the deserialization context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class FrontSessionsProperties : ServerEntity, IRmsAssignable<Brarovo.Data.FrontSessionsProperties>, Brarovo.CashServer.Services.Data.IFrontSessionsProperties
    {

        #region Maximum session duration

        [DefaultDictionaryEntryTypes(DefaultKeyType = typeof(Role))]
        private Dictionary<IRole, TimeSpan> maximumSessionDurationForRole = new Dictionary<IRole, TimeSpan>();

        /// <summary>
        /// Returns the field itself, not a copy, so callers' edits change this entity.
        /// </summary>
        public IDictionary<IRole, TimeSpan> MaximumSessionDurationForRole
        {
            get { return maximumSessionDurationForRole; }
        }

        public TimeSpan MaximumSessionDuration { get; private set; }

        #endregion Maximum session duration

        #region convertion and other important stuff

        public void ConvertFrom(Brarovo.Data.FrontSessionsProperties source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            // The source stores the general limit in seconds, so 90 becomes 1:30.
            MaximumSessionDuration = TimeSpan.FromSeconds(source.MaximumSessionDuration);

			// Per-role values are read as milliseconds (90000 becomes 1:30), and the whole
			// dictionary is replaced, so a reference taken earlier keeps the old entries; a
			// duplicate or null resolved key makes ToDictionary throw.
			maximumSessionDurationForRole = source.MaximumSessionDurationForRole.ToDictionary(
                kv => cache.GetServerEntityFor<Role, Brarovo.Data.Role>(kv.Key) as IRole,
                kv => TimeSpan.FromMilliseconds(kv.Value));
        }    

        #endregion convertion and other important stuff
    }
}
