/*
 * Server-side tax category converted to and from its data-layer counterpart. ConvertFrom copies
 * the common persisted fields, the VAT percent, the calculated flag and the name, and ConvertTo
 * builds a new data object from the Id and these values.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using ITaxCategory = Brarovo.CashServer.Services.Data.ITaxCategory;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	[ServerRootEntity]
	public sealed class TaxCategory : ServerEntity, IRmsAssignable<Brarovo.Data.TaxCategory>, IRmsCompatible<Brarovo.Data.TaxCategory>, ITaxCategory
	{
		public decimal VatPercent { get; private set; }
		public bool IsCalculated { get; private set; }
		public string Name { get { return name.Value; }}
		public void ConvertFrom(Brarovo.Data.TaxCategory source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			VatPercent = source.VatPercent;
			IsCalculated = source.IsCalculated;
			name = LocalizableString.FromLocalizableValue(source.Name);
		}
		public Brarovo.Data.TaxCategory ConvertTo()
		{
			// The name is rebuilt from the Value string, so the data object gets a fresh
			// LocalizableValue rather than the one ConvertFrom read.
			return new Brarovo.Data.TaxCategory(Id, new LocalizableValue(Name)) { VatPercent = VatPercent, IsCalculated = IsCalculated };
		}

		private LocalizableString name;
	}
}
