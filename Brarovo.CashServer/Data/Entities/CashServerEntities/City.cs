/*
 * Keeps a city received from the server: ConvertFrom copies the persisted fields plus name, phone
 * codes and external id, and ConvertTo builds a server City back from this entity.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed class City : ServerEntity, IRmsAssignable<Brarovo.Data.City>, IRmsCompatible<Brarovo.Data.City>, ICity
    {
        public string Name { get; private set; }
        public string PhoneCodes { get; private set; }
        public string ExternalId { get; private set; }

        public void ConvertFrom(Brarovo.Data.City source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Name = source.Name;
            PhoneCodes = source.PhoneCodes;
            ExternalId = source.ExternalId;
        }

        /// <summary>
        /// Builds a new server City through CreatePersistedEntityWithCommonFields. This method
        /// itself sets none of the city-specific fields, such as Name or PhoneCodes, so the result
        /// holds only what that helper fills.
        /// </summary>
        public Brarovo.Data.City ConvertTo()
        {
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.City>();
        }
    }
}
