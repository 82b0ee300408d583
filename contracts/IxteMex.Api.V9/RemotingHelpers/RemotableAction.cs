namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableAction<T>
    {
        public object Invoke { get; set; }
    }
}
