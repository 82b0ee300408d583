extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
    }
}
