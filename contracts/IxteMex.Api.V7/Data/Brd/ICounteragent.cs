namespace IxteMex.Api.Data.Brd
{
    public interface ICounteragent
    {
        string AccountingReasonCode { get; }
        string Address { get; }
        string Code { get; }
        string FullAddressCity { get; }
        string FullAddressCountry { get; }
        string FullAddressHouse { get; }
        string FullAddressPostCode { get; }
        string FullAddressRegion { get; }
        string FullAddressStreet { get; }
        string Name { get; }
        string RecipientCode { get; }
    }
}
