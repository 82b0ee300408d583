using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// ITerminalsGroup of plug-in API V5 (implemented by TerminalsGroup).
    /// </summary>
    public interface ITerminalsGroup : IEntity
    {
        string Name { get; }
        bool ServicePrintOvaldeNexit { get; }
        IPriceCategory PriceCategory { get; }
        int MaxCourseNumber { get; }
    }
}
