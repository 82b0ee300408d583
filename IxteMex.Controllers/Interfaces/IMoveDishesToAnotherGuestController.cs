/*
 * Declares a disposable controller contract: callers get an IMoveDishesToAnotherGuestResultsModel
 * from CompleteOrder, then dispose the controller when done.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Controllers.Interfaces
{
    public interface IMoveDishesToAnotherGuestController : IDisposable
    {
        IMoveDishesToAnotherGuestResultsModel CompleteOrder();
    }
}
