using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface IDeliveryCancelCause : IEntity
    {
        string Name { get; }
    }
}
