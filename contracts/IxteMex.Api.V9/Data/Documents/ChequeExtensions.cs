namespace IxteMex.Api.Data.Documents
{
    public static class ChequeExtensions
    {
    }
}
