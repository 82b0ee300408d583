namespace Brarovo.Data
{
    /// <summary>
    /// Marked as flags, but Virtual is 0, so a combined value can test as Agent and Front at once
    /// while HasFlag(Virtual) is always true.
    /// </summary>
    [System.Flags]
    public enum AgentDriverType
    {
        Virtual = 0,

        Agent = 1,

        Front = 2,
    }
}
