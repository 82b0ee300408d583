/*
 * An operation result that passes item, hasResults and result straight to OperationResult.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("GeneratePaymentsResult")]
	public class GeneratePaymentsResult : OperationResult
	{
		protected GeneratePaymentsResult()
		{}

		public GeneratePaymentsResult(object item, bool hasResults, object result)
			: base(item, hasResults, result)
		{}
	}
}
