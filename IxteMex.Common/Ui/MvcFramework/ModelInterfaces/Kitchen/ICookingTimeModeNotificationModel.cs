/*
 * Holds a notification text and a stream of Unit signals that ask the popup showing it to close.
 */
using System;
using System.Reactive;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface ICookingTimeModeNotificationModel
    {
        IObservable<Unit> ClosePopupSignals { get; }

        string Notification { get; set; }
    }
}
