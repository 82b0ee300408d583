using System;

namespace IxteMex.Api.V8
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
    }
}
