using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// ITerminalsGroup of plug-in API V6 (implemented by TerminalsGroup).
    /// </summary>
    public interface ITerminalsGroup : IEntity
    {
        string Name { get; }
        bool ServicePrintOvaldeNexit { get; }
        bool AskCashierForMultiCashRegisterPayment { get; }
        IPriceCategory PriceCategory { get; }
        int MaxCourseNumber { get; }
    }
}
