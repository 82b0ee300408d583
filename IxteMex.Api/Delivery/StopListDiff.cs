using System.Collections.Generic;

using Brarovo.Framework.Common.Collections;

using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Результат сравнения стоп-листов
	/// </summary>
	internal sealed class StopListDiff
	{
		/// <summary>
		/// Добавленные или имеющие новый лимит позиции
		/// </summary>
		public IDictionary<IProduct, decimal> AddedOrChangedItems { get; }

		/// <summary>
		/// Удаленные позиции
		/// </summary>
		public ICollection<IProduct> RemovedItems { get; }

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="addedOrChangedItems">Добавленные или имеющие новый лимит позиции</param>
		/// <param name="removedItems">Удаленные позиции</param>
		public StopListDiff(IDictionary<IProduct, decimal> addedOrChangedItems, ICollection<IProduct> removedItems)
		{
			// Both collections are required; an empty diff is passed as empty collections, never
			// as null.
			if(addedOrChangedItems == null)
				throw new System.ArgumentNullException(nameof(addedOrChangedItems));
			if(removedItems == null)
				throw new System.ArgumentNullException(nameof(removedItems));
			
			// The collections are stored as given, not copied, so later changes by the caller show
			// through the properties.
			this.AddedOrChangedItems = addedOrChangedItems;
			this.RemovedItems = removedItems;
		}
	}
}
