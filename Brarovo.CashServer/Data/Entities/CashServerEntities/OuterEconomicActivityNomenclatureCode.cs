/*
 * Holds marking settings for a nomenclature code, read from its RMS counterpart. ConvertFrom
 * copies the persisted fields and then five values one to one. The setters are private, so
 * ConvertFrom is the only method here that writes them after construction.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    [ServerRootEntity]
    public sealed class OuterEconomicActivityNomenclatureCode : ServerEntity, IRmsAssignable<Brarovo.Data.OuterEconomicActivityNomenclatureCode>, IOuterEconomicActivityNomenclatureCode
    {
        public bool IsMarked {get; private set;}

        public bool AllowSkipMarkScan {get; private set;}

        public string OuterEanCode {get; private set;}

        public bool PermissiveMode {get; private set;}

        public bool ByInstanceAccounting {get; private set;}

        public void ConvertFrom(Brarovo.Data.OuterEconomicActivityNomenclatureCode source, IDeserializationContext cache) {
            ReadPersistedEntityFields(source);
            IsMarked = source.IsMarked;
            AllowSkipMarkScan = source.AllowSkipMarkScan;
            // The EAN code is copied as is, with no trimming or checks.
            OuterEanCode = source.OuterEanCode;
            PermissiveMode = source.PermissiveMode;
            ByInstanceAccounting = source.ByInstanceAccounting;
        }

        public OuterEconomicActivityNomenclatureCode() {
        }
    }
}
