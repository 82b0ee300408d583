/*
 * Abstract port-writer driver that adds only a pulse port number behind a get/set property; its
 * protected constructor means only subclasses can create instances.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Physical.Printer;
using Brarovo.Framework.Physical.Printer.Port;

namespace Brarovo.Data
{
	[DataClass("PulsePrinterDriver")]
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	public abstract class PulsePrinterDriver : PortWriterDriver
	{
		[HasDefaultValue]
		private int pulsePort;

		public int PulsePort
		{
			get { return pulsePort; }
			set { pulsePort = value; }
		}

		[PublicAPI]
		protected PulsePrinterDriver()
		{
		}
	}
}
