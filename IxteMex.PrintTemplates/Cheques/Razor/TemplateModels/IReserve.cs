using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Reserve as print templates see it.</summary>
    public interface IReserve {
        bool IsBanquet { get; }
        int Number { get; }
        DateTime StartTime { get; }
        TimeSpan Duration { get; }
        int GuestsCount { get; }
        string ActivityType { get; }
        string Comment { get; }
        ICustomer Customer { get; }
        string Phone { get; }
        IOrder Order { get; }
        IEnumerable<ITable> Tables { get; }
        DateTime LastModifiedTime { get; }
    }
}
