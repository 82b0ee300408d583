namespace IxteMex.Api.Exceptions
{
    public enum Either
    {
    }
}
