/*
 * Maps a user event to the problem-operation journal object for its type by an exact,
 * case-sensitive match on the EventType string, and passes the event itself to that object's
 * constructor. Each of the fourteen known type strings has its own case. A new event type needs a
 * case here or it falls to the default.
 */
using System;

using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
  public static class EventExtensions
  {
    public static ICommonGroup ToProblemOperationEvent(this UserEvent userEvent)
    {
      switch(userEvent.EventType)
      {
        case "changedReserveGuestCount":
          return new ChangedReserveGuestCount(userEvent);
        case "orderCancelPrecheque":
          return new OrderCancelPrecheque(userEvent);
        case "orderReturned":
          return new OrderReturned(userEvent);
        case "exceedLimit":
          return new ExceedLimit(userEvent);
        case "lessThanLimit":
          return new LessThanLimit(userEvent);
        case "deletedExternalPayment":
          return new DeletedExternalPayment(userEvent);
        case "changedOrderGuestCount":
          return new ChangedOrderGuestCount(userEvent);
        case "returnProductsChequePrint":
          return new ReturnProductsChequePrint(userEvent);
        case "deletedPrintedItems":
          return new DeletedPrintedItems(userEvent);
        case "deletedNewItems":
          return new DeletedNewItems(userEvent);
        case "inactivePriceListDocumentApplied":
          return new InactivePriceListDocumentApplied(userEvent);
        case "productCookEdit":
          return new ProductCookEdit(userEvent);
        case "deliveryOrderCreatedToBlackListUser":
          return new DeliveryOrderCreatedToBlackListUser(userEvent);
        case "substitutionCardRegistered":
          return new SubstitutionCardRegistered(userEvent);
        default:
          // Any other type string, null included, throws NotSupportedException; a null EventType
          // makes the message read just " event is not supported."
          throw new NotSupportedException(userEvent.EventType + " event is not supported.");
      }
    }
  }
}
