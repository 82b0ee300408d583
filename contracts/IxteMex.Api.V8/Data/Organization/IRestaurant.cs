using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Settings;

namespace IxteMex.Api.Data.Organization
{
    public interface IRestaurant
    {
        string AccountingReasonCode { get; }
        string Address { get; }
        AddressShowTypeSettings AddressShowTypeSettings { get; }
        string BraratroUid { get; }
        CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; }
        string CompanyName { get; }
        IReadOnlyDictionary<int, string> CourseCustomNames { get; }
        int? CrmId { get; }
        ICurrencySettings Currency { get; }
        string DepartmentCode { get; }
        Guid DepartmentId { get; }
        bool DisplayRelativeNumberOfModifiers { get; }
        FractionalProductAmountMode FractionalProductAmountMode { get; }
        bool IsRoundingDownOrderSum { get; }
        bool IsRoundingPricePerUnit { get; }
        string LegalAddress { get; }
        LegalAddress LegalAddressDetailed { get; }
        string LegalName { get; }
        string Name { get; }
        OrderTypeFillRequirements OrderTypeFillRequirements { get; }
        string RegistrationNumber { get; }
        string TaxId { get; }
        bool UsePersonalRoles { get; }
    }
}
