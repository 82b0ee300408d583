/*
 * Closes the popup when the notification model first emits a close signal. The subscription is
 * registered with AddDisposable, so it ends with the controller.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Core.Interfaces;
using System;
using System.Reactive;
using System.Reactive.Linq;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.Kitchen
{
    internal sealed class CookingTimeModeNotificationController : PopupController
    {
        internal CookingTimeModeNotificationController(IPopup control, ICookingTimeModeNotificationModel notificationModel)
            : base(control)
        {
            if (notificationModel == null)            
                throw new ArgumentNullException(nameof(notificationModel));            
            // Take(1) completes after the first signal, so any later signal cannot close the popup
            // again.
            AddDisposable(notificationModel.ClosePopupSignals.Take(1).Subscribe(_ => ClosePopup()));
        }
    }
}
