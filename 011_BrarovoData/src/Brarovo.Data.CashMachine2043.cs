/*
 * Declares Shtrih700Driver as a subtype of EpsonT88Driver, registered under its own data-class
 * name and adding nothing.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("Shtrih700Driver")]
	public class Shtrih700Driver : EpsonT88Driver
	{
		public Shtrih700Driver()
		{
		}
	}
}
