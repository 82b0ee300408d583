namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Journal group of changes made in the back office (setup, employees, inventory, imports).
    /// </summary>
    public interface IBackOfficeGroup
    {
    }
}
