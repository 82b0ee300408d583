/*
 * Declares a container row beneath a document item in the item tree. It exposes its parent item,
 * the settable container, inventory mode and container amount, and a read-only Amount that is
 * separate from ContainerAmount.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IDocumentItemContainerModel : IDocumentTreeItemModel, ITreeItem<IDocumentTreeItemModel>, IDisposable
	{
		IDocumentItemModel Parent { get; }

		decimal Amount { get; }

		decimal ContainerAmount { get; set; }
		InventoryMode ContainerType { get; set; }
		IContainer Container { get; set; }
	}
}
