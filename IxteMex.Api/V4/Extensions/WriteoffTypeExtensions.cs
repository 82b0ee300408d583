extern alias IxteMexApiV4;
using ApiWriteoffType = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.WriteoffType;
using CashServerWriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;

namespace IxteMex.Api.V4.Extensions
{
	internal static class WriteoffTypeExtensions
	{
		/// <summary>
		/// V4's flags by V10's converter and removal checks: Cafe is Cafe, DefaultUser the server's
		/// User, SelectedUser the server's Waiter. Other server flags are dropped; none gives Nowriteoff.
		/// </summary>
		public static ApiWriteoffType ToApiWriteoffType(this CashServerWriteoffType writeoffType)
		{
			var result = ApiWriteoffType.Nowriteoff;
			if (writeoffType.HasFlag(CashServerWriteoffType.Cafe))
				result |= ApiWriteoffType.Cafe;
			if (writeoffType.HasFlag(CashServerWriteoffType.User))
				result |= ApiWriteoffType.DefaultUser;
			if (writeoffType.HasFlag(CashServerWriteoffType.Waiter))
				result |= ApiWriteoffType.SelectedUser;
			return result;
		}
	}
}
