/*
 * An operation result type that forwards its three constructor arguments to OperationResult
 * unchanged and defines no data of its own.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация о результате выполнения AddScheduledPayment
	/// </summary>
	[DataClass("CreateTransactionResult")]
	public class CreateTransactionResult : OperationResult
	{
		protected CreateTransactionResult()
		{}

		public CreateTransactionResult(object item, bool hasResults, object result)
			: base(item, hasResults, result)
		{}
	}
}
