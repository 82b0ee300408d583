/*
 * Sends a message to the shared message service at one of three levels: notification, warning or
 * error. Each message carries the same "braratroCard" source string and is shown for the
 * configured ErrorMessageShowTime, which applies to info messages as well.
 */
using Brarovo.CashServer.Services.BraratroCard51;

// ReSharper disable once CheckNamespace
namespace Brarovo.CashServer.Services.BraratroCard51
{
    public static class OperationsHelper
    {
        public static void SendInfoToFront(string message)
        {
            ServiceFactory.Instance.Messages.AddNotificationMessage(message, "braratroCard", ServiceFactory.Instance.BraratroCard51Config.ErrorMessageShowTime);
        }

        public static void SendWarningToFront(string message)
        {
            ServiceFactory.Instance.Messages.AddWarningMessage(message, "braratroCard", ServiceFactory.Instance.BraratroCard51Config.ErrorMessageShowTime);
        }

        public static void SendErrorToFront(string message)
        {
            ServiceFactory.Instance.Messages.AddErrorMessage(message, "braratroCard", ServiceFactory.Instance.BraratroCard51Config.ErrorMessageShowTime);
        }
    }
}
