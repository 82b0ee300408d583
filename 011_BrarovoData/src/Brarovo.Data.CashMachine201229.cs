/*
 * Declares PrinterNullDriver, a PrinterDriver subtype registered under its own data-class name,
 * adding no members.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("PrinterNullDriver")]
	public class PrinterNullDriver : PrinterDriver
	{
		public PrinterNullDriver()
		{
		}	
	}
}
