using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Settings;

namespace IxteMex.Api.Data.Organization
{
    public interface IRestaurant
    {
        Guid DepartmentId { get; }
        string DepartmentCode { get; }
        string Name { get; }
        string Address { get; }
        ICurrencySettings Currency { get; }
        bool IsRoundingDownOrderSum { get; }
        bool IsRoundingPricePerUnit { get; }
        OrderTypeFillRequirements OrderTypeFillRequirements { get; }
        CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; }
        bool UsePersonalRoles { get; }
        int? CrmId { get; }
        string BraratroUid { get; }
        string CompanyName { get; }
        string LegalName { get; }
        string LegalAddress { get; }
        LegalAddress LegalAddressDetailed { get; }
        string TaxId { get; }
        string AccountingReasonCode { get; }
        string RegistrationNumber { get; }
        bool DisplayRelativeNumberOfModifiers { get; }
        IReadOnlyDictionary<int, string> CourseCustomNames { get; }
        FractionalProductAmountMode FractionalProductAmountMode { get; }
        AddressShowTypeSettings AddressShowTypeSettings { get; }
        bool PackedStatusOnCookingEnabled { get; }
    }
}
