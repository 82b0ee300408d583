/*
 * Replication journal record with a name, a department entity, a nullable success flag and a
 * nullable date.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IReplicationGroup : ICommonGroup
    {
        string Name { get; }
        DepartmentEntity Department { get; }
        bool? Success { get; }
        DateTime? Date { get; }
    }
}
