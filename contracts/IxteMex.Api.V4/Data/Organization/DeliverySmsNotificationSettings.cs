using System;

namespace IxteMex.Api.V4.Data.Organization
{
    [Serializable]
    public sealed class DeliverySmsNotificationSettings
    {

    }
}
