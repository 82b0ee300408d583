using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface IOuterEconomicActivityNomenclatureCode : IEntity
    {
        bool AllowSkipMarkScan { get; }
        bool IsMarked { get; }
        string OuterEanCode { get; }
    }
}
