using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	/// <summary>
	/// A product line of a document, which can hold container sub-lines in the tree.
	/// </summary>
	public interface IDocumentItemModel : IDocumentTreeItemModel, ITreeItem<IDocumentTreeItemModel>, IDisposable
	{
		IProduct Product { get; }

		/// <summary>
		/// Фиксированная единица измерения. Если null, то используется единица измерения продукта.
		/// </summary>
		IMeasuringUnit FixedMeasuringUnit { get; }

		/// <summary>
		/// Флаг для указания, что для данной позиции был напечатан штрих-код (влияет на повторное предложение печати штрих-кода).
		/// </summary>
		bool BarcodePrinted { get; set; }

		ICollection<IDocumentItemContainerModel> Containers { get; }

		/// <summary>
		/// Adds a container sub-line to this item and returns the new model, which RemoveContainer
		/// later accepts.
		/// </summary>
		IDocumentItemContainerModel AddContainer(IContainer container, InventoryMode containerType,
			decimal containerAmount);

		void RemoveContainer(IDocumentItemContainerModel containerModel);

		/// <summary>
		/// Builds the persisted form of this item, including its containers.
		/// </summary>
		IDocumentItemBuilder Save();

		decimal Amount { get; }

		string ProductName { get; set; }
		IProductSize ProductSize { get; set; }
		bool IsInMultipleSelection { get; set; }

		bool IsExpanded { get; set; }

		string ProductNameWithSize { get; }
	}
}
