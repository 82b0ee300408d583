extern alias IxteMexApiV8;
using System;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
    }
}
