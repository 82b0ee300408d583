namespace IxteMex.Api.Data
{
    public interface IPredefinedCancelCause
    {
    }
}
