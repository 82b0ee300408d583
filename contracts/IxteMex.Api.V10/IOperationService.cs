namespace IxteMex.Api
{
    public interface IOperationService
    {
    }
}
