/*
 * Server-side copy of the SMS sending settings, keyed by delivery event. ConvertFrom reads the
 * persisted fields and loads the source's per-event entries into one dictionary that is created
 * with the object and never reassigned; GetSmsTemplateForEvent in delivery settings reads from it.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed class DeliverySmsSendingSettings : ServerEntity, IRmsAssignable<Brarovo.Data.DeliverySmsSendingSettings>, IDeliverySmsSendingSettings
    {
        #region IRmsAssignable<DeliverySmsSendingSettings> Members

        /// <summary>
        /// Readonly and created once, so every conversion fills this same instance.
        /// </summary>
        private readonly IDictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting> eventSettings = new Dictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting>();

        public IDictionary<DeliverySmsSendingEventType, DeliverySmsSendingSetting> EventSettings
        {
            // Returns the mutable dictionary itself, so changes a caller makes show up in the
            // settings.
            get { return eventSettings; }
        }

        public void ConvertFrom(Brarovo.Data.DeliverySmsSendingSettings source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            // The source's entries go into the existing dictionary through the Set extension
            // instead of a new dictionary being assigned.
            eventSettings.Set(source.EventSettings);
        }

        #endregion
    }
}
