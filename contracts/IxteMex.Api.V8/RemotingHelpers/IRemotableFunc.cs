namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A value-returning callback that a plug-in hands to the host across the process boundary.
    /// </summary>
    public interface IRemotableFunc<out TResult>
    {
        TResult Invoke();
    }
}
