using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация об операции удаления платежа
	/// </summary>
	[DataClass("DeletePaymentResult")]
	public class DeletePaymentResult : OperationResult
	{
		/// <summary>
		/// The item, the flag and the result go unchanged to OperationResult.
		/// </summary>
		protected DeletePaymentResult()
		{}

		public DeletePaymentResult(object item, bool hasResults, object result)
			: base(item, hasResults, result)
		{}
	}
}
