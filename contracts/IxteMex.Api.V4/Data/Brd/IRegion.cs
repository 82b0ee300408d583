using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    public interface IRegion : IEntity
    {

    }
}
