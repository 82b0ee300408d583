/*
 * Back-office journal record for a data import: import type name, entity name, type and type name,
 * and a nullable entity id.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IImportDataGroup : IBackOfficeGroup
    {
        string ImportTypeName { get; }
        string EntityName { get; }
        string EntityType { get; }
        string EntityTypeName { get; }
        Guid? EntityId { get; }
    }
}
