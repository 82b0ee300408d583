/*
 * Server-side counterpart of the RMS OrgDevelopment with no fields of its own; ConvertFrom hands
 * all reading to ReadCorporatedEntityFields along with the deserialization context.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    using RmsOrgDevelopment = Brarovo.Data.OrgDevelopment;

    [ServerRootEntity]
    internal sealed class OrgDevelopment : CorporatedEntity, IRmsAssignable<RmsOrgDevelopment> {
        public void ConvertFrom(RmsOrgDevelopment source, IDeserializationContext cache) {
            ReadCorporatedEntityFields(source, cache);
        }
    }
}
