namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A parameterless callback with a result that the front calls across the plug-in boundary.
    /// </summary>
    public interface IRemotableFunc<out TResult>
    {
        TResult Invoke();
    }
}
