using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Events of a cafe session, or of a period (the server reports), a report template can query.</summary>
    public interface IEventsProvider
    {
        IEnumerable<IItemSaleEvent> GetItemSaleEventsBySession(ICafeSession session);
        IEnumerable<IItemSaleEvent> GetItemSaleEventsByPeriod(DateTime begin, DateTime end);
        IEnumerable<IPayInOutEvent> GetPayInOutEventsBySession(ICafeSession session);
        IEnumerable<IPayInOutEvent> GetAllPayInOutEventsBySession(ICafeSession session);
    }
}
