using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	/// <summary>
	/// Common base for all printer driver kinds. Each driver names itself; a printer runs on an
	/// agent unless its driver says otherwise.
	/// </summary>
	[DataClass("PrinterDriver")]
	public abstract class PrinterDriver : AgentDriver
	{
		protected PrinterDriver() {}

		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract string AgentModel { get; }

		public virtual AgentDriverType DriverType => AgentDriverType.Agent;
		public virtual bool IsObsolete => false;
	}
}
