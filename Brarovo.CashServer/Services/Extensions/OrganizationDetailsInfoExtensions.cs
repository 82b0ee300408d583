using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Удобные молули для работы с подробной информацией об организации.
	/// </summary>
	public static class OrganizationDetailsInfoExtensions
	{
		/// <summary>
		/// Создает копию <paramref name="organizationDetailsInfo"/> с новым кодом <paramref name="code"/>
		/// </summary>
		/// <param name="organizationDetailsInfo">Подробная информация об организации.</param>
		/// <param name="code">Новый код.</param>
		/// <returns>Копию <paramref name="organizationDetailsInfo"/> с новым кодом <paramref name="code"/></returns>
		public static OrganizationDetailsInfo CopyWithNewCode(this OrganizationDetailsInfo organizationDetailsInfo, string code)
		{
			// Returns null only when both the details and the code are missing.
			if (organizationDetailsInfo == null && String.IsNullOrEmpty(code))
				return null;

			if (organizationDetailsInfo == null)
			{
				// Builds a near-empty record: the identifier is Guid.Empty, the name is an empty
				// string, and every other field except the code is null.
				return new OrganizationDetailsInfo(
					Guid.Empty, 
					"", // UL_NAME
					null,
					code,
					null,
					null,
					null,
					null,
					null,
					null,
					null);
			}

			// Every field except the code is copied from the source record.
			return new OrganizationDetailsInfo(
				organizationDetailsInfo.CustomerId,
				organizationDetailsInfo.Name,
				organizationDetailsInfo.Address,
				code,
				organizationDetailsInfo.AccountingReasonCode,
				organizationDetailsInfo.FullAddressIndex,
				organizationDetailsInfo.FullAddressCountry,
				organizationDetailsInfo.FullAddressRegion,
				organizationDetailsInfo.FullAddressCity,
				organizationDetailsInfo.FullAddressStreet,
				organizationDetailsInfo.FullAddressHouse);
		}
	}
}
