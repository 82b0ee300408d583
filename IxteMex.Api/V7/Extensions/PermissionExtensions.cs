/*
 * Converts the API's permission check mode to the server enum, mapping All and Any by name and
 * throwing ArgumentOutOfRangeException for any other value.
 */
extern alias IxteMexApiV7;
using System;
using BrarovoPermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;

namespace IxteMex.Api.V7.Extensions
{
	using IxteMexApiV7::IxteMex.Api;
	internal static class PermissionExtensions
	{
		public static BrarovoPermissionsCheckMode ToBrarovoType(this PermissionsCheckMode checkMode)
		{
			switch (checkMode)
			{
				case PermissionsCheckMode.All:
					return BrarovoPermissionsCheckMode.All;
				case PermissionsCheckMode.Any:
					return BrarovoPermissionsCheckMode.Any;
				default:
					throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
			}
		}
	}
}
