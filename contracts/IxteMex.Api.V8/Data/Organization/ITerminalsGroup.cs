using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminalsGroup : IEntity
    {
        bool AskCashierForMultiCashRegisterPayment { get; }
        ITable DefaultTable { get; }
        IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; }
        bool IsTabMode { get; }
        ITerminal MainTerminal { get; }
        int MaxCourseNumber { get; }
        string Name { get; }
        IPriceCategory PriceCategory { get; }
        ServiceMode ServiceMode { get; }
        bool ServicePrintOvaldeNexit { get; }
        IReadOnlyList<ITerminal> StandbyTerminals { get; }
        Guid Id { get; }
    }
}
