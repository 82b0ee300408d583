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
    /// Reason for cancelling a delivery; Reserved marks causes the back office flags as reserved.
    /// </summary>
    [ServerRootEntity]
    public sealed class DeliveryCancelCause : ServerEntity, CashServerData.IDeliveryCancelCause, IRmsAssignable<Brarovo.Data.DeliveryCancelCause>
    {
        #region IDeliveryCancelCause Members

        private CashServerData.LocalizableString name;

        public string Name
        {
            // Returns the localized value; reading it before ConvertFrom fails, because name stays
            // unset until then.
            get { return name.Value; }
        }

        public bool Reserved { get; private set; }

        public void ConvertFrom(BrarovoData.DeliveryCancelCause source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            // The cast picks the Name declared on LocalizableNamePersistedEntity, the localizable
            // one.
            name = CashServerData.LocalizableString.FromLocalizableValue(source.Name);
            Reserved = source.Reserved;
        }

        #endregion
    }
}
