using System;

namespace IxteMex.Api.Data.Brd
{
    public interface ICounteragent
    {
        String AccountingReasonCode { get; }
        String Address { get; }
        String Code { get; }
        String FullAddressCity { get; }
        String FullAddressCountry { get; }
        String FullAddressHouse { get; }
        String FullAddressPostCode { get; }
        String FullAddressRegion { get; }
        String FullAddressStreet { get; }
        String Name { get; }
        String PublicOrganizationProjectCode { get; }
        String PublicOrganizationTenderCode { get; }
        String RecipientCode { get; }
    }
}
