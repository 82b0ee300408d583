/*
 * Holds a popup notification text as a dependency property; ClosePopupSignals turns changes of
 * that property into close requests.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    sealed class CookingTimeModeNotificationModel : ModelBase<CookingTimeModeNotificationModel>, ICookingTimeModeNotificationModel
    {
        public static readonly DependencyProperty NotificationProperty =
            Register((CookingTimeModeNotificationModel o) => o.Notification);

        public string Notification
        {
            get { return (string)GetValue(NotificationProperty); }
            set { SetValue(NotificationProperty, value); }
        }

        public IObservable<Unit> ClosePopupSignals
        {
            get
            {
                // Each read builds a new observable over the Notification path that emits Unit
                // whenever the observed value is null, so clearing the text to null is what
                // signals the popup to close.
                return ObjectPath.CreateObservableFor<CookingTimeModeNotificationModel>(ObjectPath.CreatePath(NotificationProperty), this)
                                 .Where(model => model.Notification == null)
                                 .Select(_ => Unit.Default);
            }
        }
    }
}
