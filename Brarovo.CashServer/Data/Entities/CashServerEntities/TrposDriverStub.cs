/*
 * Agent driver built from a data-layer driver. It copies the name, model and description and fills
 * its own card system mapping through the deserialization context.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public sealed class TrposDriverStub : AgentDriver
	{
		/// <summary>
		/// Leaves the three strings null; the card system mapping is still an empty instance from
		/// its initializer.
		/// </summary>
		public TrposDriverStub() {}

		public TrposDriverStub(TrposDriver driver, IDeserializationContext cache)
		{
			name = driver.Name;
			agentModel = driver.AgentModel;
			description = driver.Description;
			// The mapping is filled in place, since the field is readonly and cannot be replaced.
			cardSystemMapping.ConvertFrom(driver.CardSystemMapping, cache);
		}

		public string Name { get { return name; } }

		public string AgentModel { get { return agentModel; } }

		public string Description { get { return description; } }

		/// <summary>
		/// The type is always reported as Virtual, and the driver is never reported as obsolete,
		/// whatever the source says.
		/// </summary>
		public AgentDriverType DriverType { get { return AgentDriverType.Virtual; } }

		public bool IsObsolete { get { return false; } }

		public CardSystemMapping CardSystemMapping { get { return cardSystemMapping; } }

		readonly string name, agentModel, description;
		private readonly CardSystemMapping cardSystemMapping = new CardSystemMapping();
	}
}
