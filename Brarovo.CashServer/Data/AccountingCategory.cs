/*
 * Converts an accounting category between its Brarovo.Data form and the cash server's form,
 * keeping only the common persisted fields and a localized name that backs the Name property.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Статья бухгалтерского учета
	/// </summary>
	[ServerRootEntity]
	public sealed class AccountingCategory: ServerEntity, IAccountingCategory, IRmsAssignable<Brarovo.Data.AccountingCategory>, IRmsCompatible<Brarovo.Data.AccountingCategory>
	{
		/// <summary>
		/// Наименование статьи
		/// </summary>
		public string Name
		{
			get { return name.Value; }
		}

		Brarovo.Data.AccountingCategory IRmsCompatible<Brarovo.Data.AccountingCategory>.ConvertTo()
		{
			var entity = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.AccountingCategory>();
			// The name is written out as a new LocalizableValue built from name.Value, which is
			// the same string the Name property returns.
			entity.Name = new LocalizableValue(name.Value);
			return entity;
		}

		public void ConvertFrom(Brarovo.Data.AccountingCategory source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			name = LocalizableString.FromLocalizableValue(source.Name);
		}

		#region Private
		private LocalizableString name;
		#endregion
	}
}
