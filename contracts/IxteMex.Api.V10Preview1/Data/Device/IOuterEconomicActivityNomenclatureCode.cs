using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface IOuterEconomicActivityNomenclatureCode : IEntity
    {
        bool IsMarked { get; }
        bool AllowSkipMarkScan { get; }
        string OuterEanCode { get; }
        bool PermissiveMode { get; }
        bool ByInstanceAccounting { get; }
    }
}
