using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для контрола контроля доступа</summary>
	public interface IPermissionsModel : IDisposable
	{
		/// <summary>
		/// Permissions being checked, combined according to CheckMode.
		/// </summary>
		Permission[] Permissions { get; }
		/// <summary>
		/// How several permissions are combined in the check.
		/// </summary>
		PermissionsCheckMode CheckMode { get; }
		/// <summary>
		/// Kind of user allowed to pass the check.
		/// </summary>
		UserType UserType { get; }
		/// <summary>
		/// User who passed the check.
		/// </summary>
		IUser AllowedUser { get; }

		/// <summary>Разрешён ли доступ по карте</summary>
		bool AllowHandCardRoll { get; }

		/// <summary>Была ли ошибка доступа</summary>
		bool IsError { get; set; }

		/// <summary>Описание ошибки доступа</summary>
		string Error { get; set; }

		/// <summary>Карта, приложенная к терминалу</summary>
		AuthCard AuthCard { get; set; }

		/// <summary>
		/// True when the PIN is typed on the keyboard, not the numpad.
		/// </summary>
		bool IsKeyboardInput { get; set; }

		/// <summary>На русском</summary>
		string DescriptionString { get; }

		/// <summary>
		/// Texts shown in the permission dialog.
		/// </summary>
		string ActionString { get; }
		string Title { get; }
		string CancelButtonText { get; }
		/// <summary>
		/// Numpad state for PIN entry.
		/// </summary>
		IDigitStringValueInputModel PinpadNumpadState { get; }

		/// <summary>
		/// forEventLog picks the text form used for the event log.
		/// </summary>
		String GetDescriptionByPermissions(bool forEventLog = true);
	}
}
