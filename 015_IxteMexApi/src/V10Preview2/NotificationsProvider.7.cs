using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
    }
}
