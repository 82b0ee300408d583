/*
 * Holds a container together with a decimal amount and an inventory mode, fixed once constructed.
 * The public constructor refuses a null container, while the private parameterless one leaves
 * every field at its default.
 */
using System;
using Brarovo.Framework.Data;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;

namespace Brarovo.CashServer.Data {
	[CashServerDataClass]
	public sealed class DocumentItemContainer : IDocumentItemContainer {
		[NotNull]
		readonly IContainer container;
		readonly decimal amount;
		readonly InventoryMode mode;

		DocumentItemContainer()
		{
		}

		public DocumentItemContainer([NotNull] IContainer container, decimal amount, InventoryMode mode)
		{
			if(container == null) throw new ArgumentNullException("container");
			this.container = container;
			this.amount = amount;
			this.mode = mode;
		}

		public IContainer Container { get { return container; } }
		public decimal Amount { get { return amount; } }
		public InventoryMode Mode { get { return mode; } }
	}
}
