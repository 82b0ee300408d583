namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Journal group of administration changes (permissions, hardware settings).
    /// </summary>
    public interface IAdminGroup
    {
    }
}
