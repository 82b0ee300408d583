namespace IxteMex.Api.Data.Settings
{
    public enum FractionalProductAmountMode
    {
    }
}
