namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableFunc<T, TResult>
    {
        public object Invoke { get; set; }
    }
}
