/*
 * Server-side dining table read from its Brarovo.Data form. ConvertFrom copies the common
 * persisted fields, then the number, seating capacity (from PlacesNum), localized name and
 * time-pay flag. It also resolves the default product through the deserialization context.
 * ConvertTo hands the work to a shared helper that builds the transfer object.
 */
using System.Xml.Serialization;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Mutation;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Queries;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class Table : ServerEntity, ITable, IRmsAssignable<Brarovo.Data.Table>, IRmsCompatible<Brarovo.Data.Table>
    {
        [DontSerializeIfDefaultValue]
        public int SeatingCapacity { get; private set; }

        LocalizableString name;


        public int Num { get; private set; }
        /// <summary>
        /// Valid only after ConvertFrom has set name. Before that, name is null and reading Name
        /// throws a NullReferenceException.
        /// </summary>
        public string Name => name.Value;

        [DontSerializeIfDefaultValue]
        public bool IsTimePayTable { get; private set; }

        public IProduct DefaultProduct { get; private set; }

        public Brarovo.Data.Table ConvertTo() => this.CreatePersistedEntityWithCommonFields<Brarovo.Data.Table>();

        public void ConvertFrom(Brarovo.Data.Table source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Num = source.Num;
            SeatingCapacity = source.PlacesNum;
            name = LocalizableString.FromLocalizableValue(source.Name);
            IsTimePayTable = source.IsTimePayTable;
            DefaultProduct = cache.GetServerEntityForIfNotNull<Product, Brarovo.Data.Product>(source.DefaultProduct);
        }
    }
}
