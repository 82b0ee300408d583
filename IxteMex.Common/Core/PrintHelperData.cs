/*
 * Extra context for print-result logging: an optional order number.
 */
namespace IxteMex.Common.Core
{
	public class PrintHelperData
	{
		public int? OrderNumber { get; set; }
	}
}
