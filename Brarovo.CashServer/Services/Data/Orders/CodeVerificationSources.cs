namespace Brarovo.CashServer.Services.Data.Orders
{
	/// <summary>
	/// Источники проверок кодов
	/// </summary>
	public static class CodeVerificationSources
	{
		/// <summary>
		/// Source names used for code verification.
		/// </summary>
		public const string Fiscal = "Fiscal";
		public const string Ffd12Fiscal = "Ffd12Fiscal";
	}
}
