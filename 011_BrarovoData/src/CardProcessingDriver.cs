/*
 * Abstract AgentDriver that keeps a reference to a CardProcessingDevice; the public parameterless
 * constructor leaves Device null.
 */
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("CardProcessingDriver")]
	public abstract class CardProcessingDriver : AgentDriver
	{
		private CardProcessingDevice device;

		public CardProcessingDriver()
		{
		}

		protected CardProcessingDriver(CardProcessingDevice device)
		{
			this.device = device;
		}

		public CardProcessingDevice Device
		{
			get { return device; }
			set { device = value; }
		}
	}
}
