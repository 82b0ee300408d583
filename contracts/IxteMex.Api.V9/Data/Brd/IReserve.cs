using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IReserve : IEntity, IReserveStub
    {
    }
}
