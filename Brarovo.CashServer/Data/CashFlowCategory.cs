/*
 * Represents a cash server cash flow category that carries only the common persisted entity
 * fields. ConvertFrom converts it from the persisted form and ConvertTo converts it back.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using CashFlowCategoryService = Brarovo.CashServer.Services.Data.ICashFlowCategory;

namespace Brarovo.CashServer.Data {
	[ServerRootEntity]
	public sealed class CashFlowCategory : ServerEntity, IRmsAssignable<Brarovo.Data.CashFlowCategory>, IRmsCompatible<Brarovo.Data.CashFlowCategory>,
		CashFlowCategoryService {

		public void ConvertFrom(Brarovo.Data.CashFlowCategory source, IDeserializationContext cache) {
			ReadPersistedEntityFields(source);
		}

		/// <summary>
		/// Builds a new persisted category from the common fields alone, because this type has no
		/// fields of its own.
		/// </summary>
		public Brarovo.Data.CashFlowCategory ConvertTo() {
			return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.CashFlowCategory>();
		}
	}
}
