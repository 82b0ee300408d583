namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A callback with a result that the front calls across the plug-in boundary.
    /// </summary>
    public interface IRemotableFunc<in T, out TResult>
    {
        TResult Invoke(T arg);
    }
}
