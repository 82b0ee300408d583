extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>
    /// Marks a class whose properties are the plug-in notifications (NotificationService carries it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class NotificationProviderAttribute : Attribute
    {
    }

    /// <summary>
    /// How a notification is shown where notifications are listed: plain or as a warning.
    /// </summary>
    internal enum EventNotificationType
    {
        None,
        Warning
    }

    /// <summary>
    /// Describes a notification (its property or its subscribing method): what it tells of, and its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    internal sealed class EventNotificationAttribute : Attribute
    {
        public EventNotificationAttribute(string description, EventNotificationType type)
        {
            Description = description;
            Type = type;
        }

        public string Description { get; }

        public EventNotificationType Type { get; }
    }
}
