/*
 * Declares ShtrihFRFDriver, a subtype of ShtrihDriver under its own data-class name, adding
 * nothing.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ShtrihFRFDriver")]
	public class ShtrihFRFDriver : ShtrihDriver
	{
		public ShtrihFRFDriver()
		{
		}
	}
}
