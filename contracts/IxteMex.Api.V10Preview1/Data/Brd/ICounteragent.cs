namespace IxteMex.Api.Data.Brd
{
    public interface ICounteragent
    {
        string Name { get; }
        string Code { get; }
        string AccountingReasonCode { get; }
        string Address { get; }
        string RecipientCode { get; }
        string FullAddressPostCode { get; }
        string FullAddressCountry { get; }
        string FullAddressRegion { get; }
        string FullAddressCity { get; }
        string FullAddressStreet { get; }
        string FullAddressHouse { get; }
        string PublicOrganizationProjectCode { get; }
        string PublicOrganizationTenderCode { get; }
        string FinanciallyResponsiblePerson { get; }
    }
}
