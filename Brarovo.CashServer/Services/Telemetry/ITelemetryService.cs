namespace Brarovo.CashServer.Services.Telemetry
{
    /// <summary>
    /// The cash server's telemetry: whether it is switched on (config, licence module, RMS settings).
    /// </summary>
    internal interface ITelemetryService
    {
    }
}
