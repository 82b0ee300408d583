/*
 * Maps the API's permissions check mode onto the cash server's enum, case by case for All and Any.
 * Any other value, such as an undefined integer cast to the enum, throws
 * ArgumentOutOfRangeException.
 */
using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10.Extensions
{
	internal static class PermissionExtensions
	{
		public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this IxteMex.Api.PermissionsCheckMode checkMode)
		{
			switch (checkMode)
			{
				case IxteMex.Api.PermissionsCheckMode.All:
					return Brarovo.CashServer.Services.PermissionsCheckMode.All;
				case IxteMex.Api.PermissionsCheckMode.Any:
					return Brarovo.CashServer.Services.PermissionsCheckMode.Any;
				default:
					throw new ArgumentOutOfRangeException("checkMode", checkMode, null);
			}
		}
	}
}
