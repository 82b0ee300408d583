/*
 * Reads an agent's localized name and address list from its Brarovo.Data form, and checks the
 * address list before any field is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	public sealed class Agent: ServerEntity, IRmsAssignable<Brarovo.Data.Agent>, Services.Data.IAgent
	{
		/// <summary>
		/// Названия агента в представлении клиента
		/// </summary>
		public string Name
		{
			get { return name.Value; }
		}

		/// <summary>
		/// Список адресов
		/// </summary>
		public IReadOnlyCollection<string> Addresses { get; private set; } = new string[0];

		public void ConvertFrom(Brarovo.Data.Agent source, IDeserializationContext cache)
		{
			// Both checks run before ReadPersistedEntityFields, so a null collection or a null
			// address throws ArgumentException and leaves this agent unchanged.
			if(source.Addresses == null)
			{
				throw new ArgumentException("Agent has null addresses collection.");
			}
			if(source.Addresses.Contains(null))
			{
				throw new ArgumentException("Agent's addresses collection contains null.");
			}

			ReadPersistedEntityFields(source);
			name = LocalizableString.FromLocalizableValue(source.Name);
			// ToList copies the addresses, so later changes to the source collection do not show
			// through Addresses.
			Addresses = source.Addresses.ToList();
		}

		#region Private
		private LocalizableString name;
		#endregion
	}
}
