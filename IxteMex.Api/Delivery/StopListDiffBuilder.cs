/*
 * Compares two product-to-limit stop lists by product key and returns what changed between them.
 * Products that are new, or whose amount changed, go into one dictionary holding the current
 * amount. Products that appear only in the previous list go into a removal list.
 */
using System.Collections.Generic;
using System.Linq;

using Brarovo.Framework.Common;

using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Сервис получения различия стоп-листов
	/// </summary>
	internal static class StopListDiffBuilder
	{
		/// <summary>
		/// Возвращает разницы стоп-листов:
		///		добавленные позиции
		///		позиции с измененным лимитом
		///		удаленные позиции
		/// </summary>
		/// <param name="previousStopList">Предыдущий стоп-лист</param>
		/// <param name="currentStopList">Текущий стоп-лист</param>
		public static StopListDiff GetDiff(IDictionary<IProduct, decimal> previousStopList, IDictionary<IProduct, decimal> currentStopList)
		{
			if(previousStopList == null) throw new System.ArgumentNullException(nameof(previousStopList));
			if(currentStopList == null) throw new System.ArgumentNullException(nameof(currentStopList));

			// A product with no previous entry gets OldAmount null, and decimal != null is true,
			// so it is always kept. For example, previous {A:5, B:2} and current {A:5, B:3, C:1}
			// give {B:3, C:1}.
			var items = currentStopList
				.GroupJoin(
					previousStopList,
					kvp => kvp.Key,
					kvp => kvp.Key,
					(currentPair, previousPairs) => 
						new
						{
							currentPair,
							previousPair = previousPairs.SingleOrDefault()
						}
				)
				.Select(
					i => new
						{
							Product = i.currentPair.Key,
							CurrentAmount = i.currentPair.Value,
							OldAmount = i.previousPair.Equals(default(KeyValuePair<IProduct, decimal>))
								? default(decimal?)
								: i.previousPair.Value
						}
				)
				.Where(
					sli => sli.CurrentAmount != sli.OldAmount
				)
				.ToDictionary(
					sli => sli.Product,
					sli => sli.CurrentAmount
				);

			// These are the previous entries left after removing current ones by product key. For
			// example, previous {A:5} and current {} give [A].
			var deletedItems = previousStopList.Except(currentStopList, kvp => kvp.Key).Select(kvp => kvp.Key).ToList();

			return new StopListDiff(items, deletedItems);
		}
	}

}
