namespace Brarovo.Data
{
	using System;
	
	using Brarovo.Framework.Data;

	/// <summary>
	/// Маппинг для операции
	/// </summary>
	[DataClass("Export1COperationMapping")]
	public partial class Export1COperationMapping {

		/// <summary>
		/// Этот конструктор существует только для нужд RPC-инфраструктуры. Не использовать его в другом коде.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Export1COperationMapping()
			: base() {
		}
		
		/// <summary>
		/// Первичный конструктор. Использовать только для последующего заполнения полей
		/// </summary>
		public Export1COperationMapping(
			string accountDebit, string accountCredit			) {
			// The account codes are stored as plain strings without validation; either one may be
			// null or empty.
			this.accountDebit = accountDebit;
			this.accountCredit = accountCredit;
		}

		#region Fields access


		private string accountDebit;

		public string AccountDebit {
			get { return accountDebit; }
			set { accountDebit = value; }
		}


		private string accountCredit;

		public string AccountCredit {
			get { return accountCredit; }
			set { accountCredit = value; }
		}

		#endregion

	}
}
