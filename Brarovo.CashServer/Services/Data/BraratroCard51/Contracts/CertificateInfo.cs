/*
 * Read-only view of a certificate: number, balance, state flags, block reason and owner data, set
 * once by the constructor with no null checks.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public sealed class CertificateInfo
	{
		/// <summary>
		/// The four state flags are stored independently; nothing here keeps them consistent with
		/// each other.
		/// </summary>
		public CertificateInfo(decimal balance, bool isDeleted, bool isExpired, bool isActive, bool isBlocked,
			string blockReason, UserData userData, string number)
		{
			Balance = balance;
			IsDeleted = isDeleted;
			IsExpired = isExpired;
			IsActive = isActive;
			IsBlocked = isBlocked;
			BlockReason = blockReason;
			UserData = userData;
			Number = number;
		}

		public string Number { get; }
		public decimal Balance { get; }
		public bool IsDeleted { get; }
		public bool IsExpired { get; }
		public bool IsActive { get; }
		public bool IsBlocked { get; }
		public string BlockReason { get; }
		public UserData UserData { get; }
	}
}
