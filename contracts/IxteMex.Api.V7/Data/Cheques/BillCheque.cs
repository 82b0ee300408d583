namespace IxteMex.Api.Data.Cheques
{
    public enum BillCheque
    {
    }
}
