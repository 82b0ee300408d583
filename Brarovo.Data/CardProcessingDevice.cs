/*
 * Root-entity AgentDevice subtype that adds no state of its own; its constructors pass every
 * argument straight to AgentDevice.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("CardProcessingDevice")]
	public class CardProcessingDevice : AgentDevice
	{
		protected CardProcessingDevice()
		{
		}

		public CardProcessingDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver) : base(id, name, agentId, driver)
		{
		}

		public CardProcessingDevice(Guid id, LocalizableValue name) : base(id, name)
		{
		}
	}
}
