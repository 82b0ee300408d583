using System;
using System.Collections.Generic;
using IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.Data.Organization
{
    public interface IRestaurant
    {
        String AccountingReasonCode { get; }
        string Address { get; }
        string BraratroUid { get; }
        CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; }
        String CompanyName { get; }
        IReadOnlyDictionary<int, String> CourseCustomNames { get; }
        int? CrmId { get; }
        ICurrencySettings Currency { get; }
        string DepartmentCode { get; }
        Guid DepartmentId { get; }
        bool DisplayRelativeNumberOfModifiers { get; }
        bool IsRoundingDownOrderSum { get; }
        bool IsRoundingPricePerUnit { get; }
        String LegalAddress { get; }
        LegalAddress LegalAddressDetailed { get; }
        String LegalName { get; }
        string Name { get; }
        OrderTypeFillRequirements OrderTypeFillRequirements { get; }
        String RegistrationNumber { get; }
        String TaxId { get; }
        bool UsePersonalRoles { get; }
    }
}
