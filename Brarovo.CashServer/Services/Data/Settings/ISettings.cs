namespace Brarovo.CashServer.Services.Data.Settings
{
    /// <summary>
    /// Settings a report is built with and that its template reads.
    /// </summary>
    public interface ISettings
    {
    }
}
