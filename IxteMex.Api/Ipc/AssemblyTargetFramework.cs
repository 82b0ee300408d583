namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// The framework family a plugin assembly targets, which decides the host process that runs it.
    /// </summary>
    internal enum AssemblyTargetFramework
    {
        NotSupported,
        NetFramework,
        NetStandard,
        Net
    }
}
