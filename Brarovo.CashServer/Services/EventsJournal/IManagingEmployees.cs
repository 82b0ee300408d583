/*
 * Journal record about managing employees, with a nullable date, a name and a user name.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.CashServer.Services.EventsJournal.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IManagingEmployees : ICommonGroup
    {
        DateTime? Date { get; }
        string Name { get; }
        string UserName { get; }
    }
}
