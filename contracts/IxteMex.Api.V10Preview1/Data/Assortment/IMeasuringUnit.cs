using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IMeasuringUnit : IEntity
    {
        string FullName { get; }
        string Name { get; }
        string Code { get; }
    }
}
