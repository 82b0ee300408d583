namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A callback that the front calls across the plug-in boundary.
    /// </summary>
    public interface IRemotableAction<in T>
    {
        void Invoke(T arg);
    }
}
