using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IUser : IEntity
    {
        string Card { get; }
        string CellPhone { get; }
        string Code { get; }
        string InsuranceNumber { get; }
        bool IsSessionOpen { get; }
        string Name { get; }
        string TaxpayerId { get; }
        UserType Type { get; }
    }
}
