/*
 * Maps the back-end cash-register close encashment setting to the API enum value of the same name.
 */
using System;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы с настройками инкассации
	/// </summary>
	internal static class CashRegisterCloseEncashmentSetupExtensions
	{
		/// <summary>
		/// Конвертация инкассации в АПИ
		/// </summary>
		public static CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
		{
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
			{
				return CashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
			}
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
			{
				return CashRegisterCloseEncashmentSetup.FULLANDPAYIN;
			}
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL)
			{
				return CashRegisterCloseEncashmentSetup.PARTIAL;
			}
			// Only AUTOANDPAYIN, FULLANDPAYIN and PARTIAL are mapped; any other back-end value
			// throws NotSupportedException, so a new back-end value needs its own branch here.
			throw new NotSupportedException();
		}
	}
}
