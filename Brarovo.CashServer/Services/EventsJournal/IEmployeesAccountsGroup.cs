/*
 * Employee journal record adding an account name and a nullable sum.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IEmployeesAccountsGroup : IEmployeesGroup
    {
        string Name { get; }
        decimal? Sum { get; }
    }
}
