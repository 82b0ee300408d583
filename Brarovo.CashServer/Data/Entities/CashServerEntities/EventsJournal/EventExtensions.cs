/*
 * Maps a raw UserEvent onto the matching journal event class by its EventType string. Each case
 * label is a class's EventType constant, so the labels must be compile-time constants and must be
 * unique. A new event class is reachable only after a case is added here.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public static class EventExtensions
	{
		public static ICommonGroup ToProblemOperationEvent(this Brarovo.Data.UserEvent userEvent)
		{
			// A null userEvent throws NullReferenceException at this point. A null EventType
			// matches no case and falls through to default.
			switch (userEvent.EventType)
			{
				case ChangedReserveGuestCount.EventType:
					return new ChangedReserveGuestCount(userEvent);
				case OrderCancelPrecheque.EventType:
					return new OrderCancelPrecheque(userEvent);
				case OrderReturned.EventType:
					return new OrderReturned(userEvent);
				case ExceedLimit.EventType:
					return new ExceedLimit(userEvent);
				case LessThanLimit.EventType:
					return new LessThanLimit(userEvent);
				case DeletedExternalPayment.EventType:
					return new DeletedExternalPayment(userEvent);
				case ChangedOrderGuestCount.EventType:
					return new ChangedOrderGuestCount(userEvent);
				case ReturnProductsChequePrint.EventType:
					return new ReturnProductsChequePrint(userEvent);
				case DeletedPrintedItems.EventType:
					return new DeletedPrintedItems(userEvent);
				case DeletedNewItems.EventType:
					return new DeletedNewItems(userEvent);
				case InactivePriceListDocumentApplied.EventType:
					return new InactivePriceListDocumentApplied(userEvent);
				case ProductCookEdit.EventType:
					return new ProductCookEdit(userEvent);
				case DeliveryOrderCreatedToBlackListUser.EventType:
					return new DeliveryOrderCreatedToBlackListUser(userEvent);
				case SubstitutionCardRegistered.EventType:
					return new SubstitutionCardRegistered(userEvent);
				// Any unlisted type, null included, ends here; string interpolation prints a null
				// EventType as empty text in the message.
				default:
					throw new NotSupportedException($"{userEvent.EventType} event is not supported.");
			}
		}
	}
}
