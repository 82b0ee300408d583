/*
 * Loads a central office received from the server into a cash-server root entity; ConvertFrom
 * copies only the shared corporate-entity fields through the base class and passes the
 * deserialization cache along.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    // ReSharper disable once ClassNeverInstantiated.Local
    internal sealed class CentralOffice: DepartmentEntity, IRmsAssignable<Brarovo.Data.CentralOffice>
    {
        public void ConvertFrom(Brarovo.Data.CentralOffice source, IDeserializationContext cache)
        {
            ReadCorporatedEntityFields(source, cache);
        }
    }
}
