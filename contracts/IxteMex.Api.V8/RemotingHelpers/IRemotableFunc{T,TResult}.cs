namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A value-returning callback with an argument that a plug-in hands to the host across the
    /// process boundary.
    /// </summary>
    public interface IRemotableFunc<in T, out TResult>
    {
        TResult Invoke(T arg);
    }
}
