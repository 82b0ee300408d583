/*
 * Declares ZebraEplDriver, a partial PortWriterDriver subtype with its own data-class name and a
 * public parameterless constructor.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ZebraEplDriver")]
	public partial class ZebraEplDriver : PortWriterDriver
	{
		public ZebraEplDriver()
		{
		}
	}
}
