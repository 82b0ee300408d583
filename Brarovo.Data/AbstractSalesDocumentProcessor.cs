/*
 * Abstract data class that adds no members of its own to AbstractSalesProcessor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AbstractSalesDocumentProcessor")]
	public abstract class AbstractSalesDocumentProcessor : AbstractSalesProcessor
	{
		protected AbstractSalesDocumentProcessor()
			: base()
		{
		}
	}
}
