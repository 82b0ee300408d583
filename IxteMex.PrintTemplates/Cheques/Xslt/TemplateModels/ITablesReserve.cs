using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Tables reserve as XSLT cheque templates see it.</summary>
    public interface ITablesReserve
    {
        IChequeSettings Settings { get; }
        string Type { get; }
        int Number { get; }
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        string StartDayOfWeekName { get; }
        IEnumerable<IReservedSection> Sections { get; }
        int GuestsCount { get; }
        string ActivityType { get; }
        string Comment { get; }
        ICustomer Customer { get; }
    }
}
