/*
 * Loads a central store received from the server into a cash-server root entity; ConvertFrom
 * copies only the shared corporate-entity fields through the base class, as CentralOffice does.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    // ReSharper disable once ClassNeverInstantiated.Local
    internal sealed class CentralStore : DepartmentEntity, IRmsAssignable<Brarovo.Data.CentralStore>
    {
        public void ConvertFrom(Brarovo.Data.CentralStore source, IDeserializationContext cache)
        {
            ReadCorporatedEntityFields(source, cache);
        }
    }
}
