using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using BrarovoData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Whether a delivery must be confirmed, and within how long.
    /// </summary>
    [ServerRootEntity]
    public sealed class DeliveryConfirmationSettings : ServerEntity, IRmsAssignable<Brarovo.Data.DeliveryConfirmationSettings>, CashServerData.IDeliveryConfirmationSettings
    {
        #region IRmsAssignable<DeliveryConfirmationSettings> Members

        public bool IsConfirmationEnabled { get; private set; }

        /// <summary>
        /// Defaults to 1440 minutes (24 hours) until ConvertFrom replaces it.
        /// </summary>
        public TimeSpan ConfirmAllowedIntervalDuration { get; private set; } = TimeSpan.FromMinutes(1440);

        public void ConvertFrom(BrarovoData.DeliveryConfirmationSettings source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            IsConfirmationEnabled = source.IsConfirmationEnabled;
            // The back office sends minutes; for example 90 becomes 1 h 30 min.
            ConfirmAllowedIntervalDuration = TimeSpan.FromMinutes(source.ConfirmAllowedIntervalInMinutes);
        }

        #endregion
    }
}
