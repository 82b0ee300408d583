using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IUser : IEntity
    {
        string Name { get; }
        UserType Type { get; }
        bool IsSessionOpen { get; }
        string CellPhone { get; }
        string Card { get; }
        string Code { get; }
        string TaxpayerId { get; }
        string InsuranceNumber { get; }
        string AccountingReasonCode { get; }
        IReadOnlyDictionary<string, string> PublicExternalData { get; }
        bool AssignedToCurrentDepartment { get; }
    }
}
