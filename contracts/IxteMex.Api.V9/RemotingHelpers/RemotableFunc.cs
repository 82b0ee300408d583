namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableFunc<T1, T2>
    {
    }
}
