using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminalsGroup : IEntity
    {
        IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; }
        string Name { get; }
        bool ServicePrintOvaldeNexit { get; }
        bool AskCashierForMultiCashRegisterPayment { get; }
        IPriceCategory PriceCategory { get; }
        int MaxCourseNumber { get; }
        ServiceMode ServiceMode { get; }
        bool IsTabMode { get; }
        ITable DefaultTable { get; }
        IReadOnlyList<ITerminal> StandbyTerminals { get; }
        ITerminal MainTerminal { get; }
    }
}
