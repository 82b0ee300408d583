/*
 * Keeps one authentication token per terminal in the credential store through the
 * CredentialManagement Credential type. Entries are keyed by the terminal Guid string. Load
 * returns null when no entry exists. Save writes the token as the password under a fixed user name
 * with LocalComputer persistence. Clear deletes the entry.
 */
using System;
using CredentialManagement;

namespace IxteMex.Api.Delivery
{
	internal sealed class AuthenticationTokenStore
	{
		private static string GetCredentialTarget(Guid terminalId)
		{
			return terminalId.ToString();
		}

		public string TryLoadStoredToken(Guid terminalId)
		{
			var credential = new Credential
			{
				Target = GetCredentialTarget(terminalId),
			};

			if (!credential.Load())
				return null;

			return credential.Password;
		}

		public void SaveToken(Guid terminalId, string token)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			// Saving again under the same terminal id targets the same credential target.
			var credential = new Credential("braratroDelivery", token, GetCredentialTarget(terminalId))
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
