using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface IWaiterTeam : IEntity
    {
        string Name { get; }
    }
}
