using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Time pay service item as print templates see it.</summary>
    public interface ITimePayServiceItem : IOrderItem {
        TimeSpan? TimeLimit { get; }
        IEnumerable<IRateScheduleEntry> RateScheduleEntries { get; }
    }
}
