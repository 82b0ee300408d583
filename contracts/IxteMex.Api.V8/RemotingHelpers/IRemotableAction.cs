namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A callback that a plug-in hands to the host across the process boundary.
    /// </summary>
    public interface IRemotableAction<in T>
    {
        void Invoke(T arg);
    }
}
