/*
 * Declares the read-only fields shared by event-journal groups: display name, time, user,
 * terminal, session number and session id. The last four are nullable, so any of them may be
 * absent.
 */
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.Services.EventsJournal {
    public interface ICommonGroup : IFrontEntity {
        string DisplayName { get; }
        DateTime DateTime { get; }
        Guid? User { get; }
        Guid? Terminal { get; }
        int? Session { get; }
        Guid? SessionId { get; }
    }
}
