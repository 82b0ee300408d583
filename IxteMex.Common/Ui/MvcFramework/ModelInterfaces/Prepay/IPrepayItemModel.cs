/*
 * One prepayment line as an entity with a Guid id. It carries the cash register, payment type and
 * currency, donation type and name, a settable Sum with a read-only additional-currency sum, a
 * status, and flags for external, preliminary, change-giving and local fiscal handling.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    public interface IPrepayItemModel : IEntity, IWithId<Guid>
    {
        ICashRegister CashRegister { get; }
        PaymentTypeAndCurrency TypeAndCurrency { get; }
        IDonationType DonationType { get; }
        String Name { get; }
        Decimal Sum { get; set; }
        Decimal AdditionalCurrencySum { get; }
        Boolean IsExternal { get; }
        Boolean IsProcessedExternally { get; }
        PaymentItemStatus Status { get; }
        Boolean CanGiveChange { get; }
        Boolean IsPreliminary { get; }
        Boolean IsFiscalizedLocally { get; }
    }
}
