/*
 * Declares PrinterDriver as an abstract, partial AgentDriver subtype that only subclasses can
 * construct.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("PrinterDriver")]
	public abstract partial class PrinterDriver : AgentDriver
	{
		protected PrinterDriver() {}
	}
}
