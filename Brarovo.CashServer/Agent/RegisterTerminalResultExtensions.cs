using System;

using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// Provides extension methods for RegisterTerminalResult type.
	/// </summary>
	public static class RegisterTerminalResultExtensions
	{
		/// <summary>
		/// Gets a string representation of terminal registration result.
		/// </summary>
		/// <param name="registerResult">Terminal registration result.</param>
		/// <returns>Terminal registration result string representation.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="registerResult"/> contains invalid value.</exception>
		public static string GetErrorDescription(this RegisterTerminalResult registerResult)
		{
			// Ok and InvalidToken both map to null, so a null result means no message to show;
			// callers must not treat null as an unknown failure.
			switch (registerResult)
			{
				case RegisterTerminalResult.Ok: return null;
				case RegisterTerminalResult.InvalidLicense: return CommonUILocalResources.NoLicense;
				// LoginPasswordIncorrect and the generic Error share one message, so the user
				// cannot tell a bad login from a malformed server reply.
				case RegisterTerminalResult.LoginPasswordIncorrect:
				case RegisterTerminalResult.Error: return CommonUILocalResources.ServerLoginPasswordIncorrect;
				case RegisterTerminalResult.TerminalLocked: return CommonUILocalResources.TerminalLocked;
				case RegisterTerminalResult.InvalidToken: return null;
				case RegisterTerminalResult.UrlIncorrect: return CommonUILocalResources.ServerUrlIncorrect;
				// Any enum value added later without a case here throws instead of returning a
				// message.
				default: throw new ArgumentOutOfRangeException(nameof(registerResult), registerResult, "Invalid registerResult value");
			}
		}
	}
}
