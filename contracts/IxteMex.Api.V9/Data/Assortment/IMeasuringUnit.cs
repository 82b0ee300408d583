using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IMeasuringUnit
    {
        Guid Id { get; }
    }
}
