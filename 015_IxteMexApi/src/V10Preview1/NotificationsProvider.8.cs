using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V10Preview1
{
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
    }
}
