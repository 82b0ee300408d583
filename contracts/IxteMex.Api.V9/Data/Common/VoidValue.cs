namespace IxteMex.Api.Data.Common
{
    public enum VoidValue
    {
    }
}
