extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
    }
}
