/*
 * Declares the contract of an editable, lockable and disposable document identified by a Guid. It
 * exposes header data (number, payment type, source and destination stores or customer, save
 * time), the item list in two shapes, and the current selection. AddItem, RemoveItem, RemoveItems
 * and Touch are the mutators, and HasChanges reports unsaved edits.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IDocumentModel : ILockable, IEntity, IWithId<Guid>, IDisposable
	{
		IDocumentEntity Document { get; }
		int Number { get; }
		IConfigurablePaymentType Type { get; }
		IStore DestinationStore { get; }
		IUser DestinationCustomer { get; }
		IStore SourceStore { get; }
		DateTime SavedTime { get; }
		bool HasChanges { get; }

		/// <summary>
		/// Items is typed on IDocumentItemModel, while LinearItems is typed on
		/// IDocumentTreeItemModel, so it can also hold container rows, which implement that
		/// interface.
		/// </summary>
		ReadOnlyObservableCollection<IDocumentItemModel> Items { get; }

		IReadOnlyObservableCollection<IDocumentTreeItemModel> LinearItems { get; }

		bool SourceStoreDefinedByCookingPlaceType { get; }

		bool DestinationStoreDefinedByCookingPlaceType { get; }

		ISectionModel Section { get; }

		void AddItem(IDocumentItemModel documentItem);
		void RemoveItem(IDocumentItemModel item);
		void RemoveItems(System.Collections.Generic.IEnumerable<IDocumentItemModel> itemsToRemove);

		void Touch();

		DocumentEditSelectionMode SelectionMode { get; }

		IDocumentTreeItemModel SelectedItem { get; set; }

		bool CanEditSelectedItem { get; }

		bool CanEditSize { get; }
	}
}
