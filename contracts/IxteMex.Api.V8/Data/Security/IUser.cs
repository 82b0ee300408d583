using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IUser : IEntity
    {
        string AccountingReasonCode { get; }
        bool AssignedToCurrentDepartment { get; }
        string Card { get; }
        string CellPhone { get; }
        string Code { get; }
        string InsuranceNumber { get; }
        bool IsSessionOpen { get; }
        string Name { get; }
        IReadOnlyDictionary<string, string> PublicExternalData { get; }
        string TaxpayerId { get; }
        UserType Type { get; }
        Guid Id { get; }
    }
}
