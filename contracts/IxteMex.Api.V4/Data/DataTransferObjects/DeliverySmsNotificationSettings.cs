using System;

namespace IxteMex.Api.V4.Data.DataTransferObjects
{
    /// <summary>
    /// The SMS notification settings of deliveries (members left to the implementation step).
    /// </summary>
    [Serializable]
    public sealed class DeliverySmsNotificationSettings
    {
    }
}
