namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Scales connected to an agent.
    /// </summary>
    public interface IScaleDevice : IAgentDevice
    {
    }
}
