using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Events of a cafe session a report template can query.</summary>
    public interface IEventsProvider
    {
        IEnumerable<IItemSaleEvent> GetItemSaleEventsBySession(ICafeSession session);
        IEnumerable<IPayInOutEvent> GetPayInOutEventsBySession(ICafeSession session);
        IEnumerable<IPayInOutEvent> GetAllPayInOutEventsBySession(ICafeSession session);
    }
}
