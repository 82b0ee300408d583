namespace Brarovo.Data
{
    /// <summary>
    /// A device driver that an agent (or the front) runs.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("AgentDriver")]
    public interface AgentDriver
    {
        string Name { get; }

        string Description { get; }

        string AgentModel { get; }

        AgentDriverType DriverType { get; }

        bool IsObsolete { get; }
    }
}
