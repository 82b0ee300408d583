namespace IxteMex.Api.RemotingHelpers
{
    public interface IOperationService
    {
    }
}
