/*
 * Maps an account between its Brarovo.Data form and the cash server's read-only view of it.
 * ConvertFrom fills the type, the parent and the localized name from the incoming entity, and
 * ConvertTo produces the outgoing entity from the common persisted fields.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	public class Account: ServerEntity, IRmsAssignable<Brarovo.Data.Account>, IRmsCompatible<Brarovo.Data.Account>, Brarovo.CashServer.Services.Data.IAccount
	{
		/// <summary>
		/// Тип счета в плане счетов
		/// </summary>
		public AccountType Type { get; private set; }

		/// <summary>
		/// Родительский в иерархии счет.
		/// </summary>
		[DefaultType(typeof(Account))]
		public IAccount Parent { get; private set; }

		/// <summary>
		/// Наименование счета
		/// </summary>
		public string Name
		{
			get { return name.Value; }
		}


		public void ConvertFrom(Brarovo.Data.Account source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			Type = source.Type;
			// The parent is looked up through the deserialization context, so Parent refers to the
			// server-side Account for source.Parent rather than to the incoming object.
			Parent = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.Parent);
			name = LocalizableString.FromLocalizableValue(source.Name);
		}

		Brarovo.Data.Account IRmsCompatible<Brarovo.Data.Account>.ConvertTo()
		{
			return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.Account>();
		}

		#region Private
		private LocalizableString name;
		#endregion
	}
}
