namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableAction<T>
    {
    }
}
