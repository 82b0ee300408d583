/*
 * Holds the server address, credentials, a connection code and an error message, alongside
 * read-only validity flags and a digit-string input state for a pin pad.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface IServerConnectionSettingsModel
	{
		string ServerUrl { get; set; }

		string UserName { get; set; }

		string UserPassword { get; set; }

		string ErrorMessage { get; set; }

		string Code { get; set; }

		bool IsConnectionCodeValid { get; }

		bool IsNotEmptyConnectionCode { get; }

		bool IsServerConnectionPropertiesValid { get; }

		bool IsValidInput { get; }

		IDigitStringValueInputModel PinpadNumpadState { get; }
	}
}
