/*
 * Server-side waiter team; ConvertFrom copies the common persisted fields and the localized name.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	[ServerRootEntity]
	public sealed class WaiterTeam : ServerEntity, IRmsAssignable<Brarovo.Data.WaiterTeam>, IRmsCompatible<Brarovo.Data.WaiterTeam>, IWaiterTeam
	{
		public void ConvertFrom(Brarovo.Data.WaiterTeam source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			name = LocalizableString.FromLocalizableValue(source.Name);
		}

		public string Name { get { return name.Value; } }

		public Brarovo.Data.WaiterTeam ConvertTo()
		{
			// The data object comes from the shared helper for common fields; the name is not set
			// here.
			return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.WaiterTeam>();
		}

		private LocalizableString name;
	}
}
