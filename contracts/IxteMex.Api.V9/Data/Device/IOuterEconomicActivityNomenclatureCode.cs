using System;

namespace IxteMex.Api.Data.Device
{
    public interface IOuterEconomicActivityNomenclatureCode
    {
        Guid Id { get; }
    }
}
