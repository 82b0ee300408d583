/*
 * A typed operation result that passes item, hasResults and result unchanged to OperationResult
 * and adds nothing else.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Payment status information
	/// </summary>
	[DataClass("ChangePaymentStatusResult")]
	public class ChangePaymentStatusResult : OperationResult
	{
		protected ChangePaymentStatusResult() {}

		public ChangePaymentStatusResult(object item, bool hasResults, object result)
			: base(item, hasResults, result)
		{}
	}
}
