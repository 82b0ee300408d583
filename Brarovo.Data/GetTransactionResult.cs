using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация об операции запроса платежа
	/// </summary>
	[DataClass("GetTransactionResult")]
	public class GetTransactionResult : OperationResult
	{
		/// <summary>
		/// The outcome of a payment query; all fields live in OperationResult.
		/// </summary>
		protected GetTransactionResult()
		{}

		public GetTransactionResult(object item, bool hasResults, object result)
			: base(item, hasResults, result)
		{}
	}
}
