namespace IxteMex.Api.V6.Attributes
{
    /// <summary>
    /// What the host does when the plug-in's process crashes: Default leaves it to the host's own
    /// setting.
    /// </summary>
    public enum OnCrashAction
    {
        Default,
        MustRestart,
        NotRestart
    }
}
