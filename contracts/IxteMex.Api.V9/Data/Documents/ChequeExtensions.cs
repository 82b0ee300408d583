namespace IxteMex.Api.Data.Documents
{
    public class ChequeExtensions
    {
    }
}
