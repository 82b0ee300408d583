namespace IxteMex.Api.Data.Brd
{
    public class ExternalCompanyInfo
    {
    }
}
