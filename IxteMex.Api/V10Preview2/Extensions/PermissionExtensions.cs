/*
 * Translates the API's permission check mode into the cash server's mode of the same name,
 * matching All to All and Any to Any.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class PermissionExtensions
	{
		/// <summary>
		/// Converts API type <see cref="PermissionsCheckMode"/> to <see cref="Brarovo.CashServer.Services.PermissionsCheckMode"/>.
		/// </summary>
		public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this PermissionsCheckMode checkMode)
		{
			switch (checkMode)
			{
				case PermissionsCheckMode.All:
					return Brarovo.CashServer.Services.PermissionsCheckMode.All;
				case PermissionsCheckMode.Any:
					return Brarovo.CashServer.Services.PermissionsCheckMode.Any;
				default:
					// Any value other than All or Any, such as an undefined cast integer, throws
					// instead of falling back to a default.
					throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
			}
		}
	}
}
