/*
 * Represents a sale point whose state comes entirely from the corporate-entity fields that
 * ReadCorporatedEntityFields copies from the RMS object; it adds no members of its own.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Объект торговой точки.
    /// </summary>
    [ServerRootEntity]
    internal sealed class SalePoint : CorporatedEntity, IRmsAssignable<Brarovo.Data.SalePoint>
    {
        public void ConvertFrom(Brarovo.Data.SalePoint source, IDeserializationContext cache)
        {
            this.ReadCorporatedEntityFields(source, cache);
        }
    }
}
