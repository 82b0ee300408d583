using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface IOuterEconomicActivityNomenclatureCode : IEntity
    {
    }
}
