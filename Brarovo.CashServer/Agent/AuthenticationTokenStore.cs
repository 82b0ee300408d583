using System;
using CredentialManagement;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// Keeps the cash server's tokens in the Windows credential store, one per key (a terminal, or
	/// the telemetry key), with the token held as the credential password.
	/// </summary>
	internal sealed class AuthenticationTokenStore : IAuthenticationTokenStore
	{
		// The target prefix is a choice: the delivery plug-in's store keys its entries by the bare
		// terminal GUID, so the cash server's entries take a prefix of their own to stay apart.
		private static string GetCredentialTarget(Guid terminalId)
		{
			return "brarovoCashServer:" + terminalId;
		}

		public string TryLoadStoredToken(Guid terminalId)
		{
			var credential = new Credential
			{
				Target = GetCredentialTarget(terminalId),
			};

			// A missing entry and a failed read both give null.
			return credential.Load() ? credential.Password : null;
		}

		public void SaveToken(Guid terminalId, string token)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			// Saving again under the same target replaces the previous token.
			var credential = new Credential("brarovoCashServer", token, GetCredentialTarget(terminalId))
			{
				PersistanceType = PersistanceType.LocalComputer
			};
			credential.Save();
		}

		public void ClearStoredToken(Guid terminalId)
		{
			var credential = new Credential
			{
				Target = GetCredentialTarget(terminalId)
			};
			credential.Delete();
		}
	}
}
