/*
 * Declares ShtrihDriver, a ChequePrinterDriver subtype with its own data-class name and no
 * members.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ShtrihDriver")]
	public class ShtrihDriver : ChequePrinterDriver
	{
		public ShtrihDriver()
		{
		}
	}
}
