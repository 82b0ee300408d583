using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IUser : IEntity
    {
        bool Allowed(object cAN_PRINT_BILL_AGAIN);
    }
}
