using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Методы расширения для позиций заказа.
	/// </summary>
	public static class DishOrderEntryExtensions
	{
		private static IServiceFactory Services
		{
			get { return ServiceFactory.Instance; }
		}

		/// <summary>
		/// Проверяет, входит ли налог в позицию заказа.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа блюдо.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="checkTaxes">Параметр, регулирующий сравнение налогов.</param>
		/// <returns><c>true</c>, если налоги входят в сумму позиции, в противном случае <c>false</c>.</returns>
		public static bool IsTaxIncluded(this IDishOrderEntry orderEntry, IBaseOrder order, OrderTaxTypeIncluded checkTaxes)
		{
			// A tax kind that is not asked for in checkTaxes counts as included, so with no flags
			// set the result is always true.
			var isVatIncluded = true;
			var isLocalTaxIncluded = true;
			if (checkTaxes.HasFlag(OrderTaxTypeIncluded.Vat))
			{
				// Priority runs from the line's fixed flag, to the order override, to the global
				// setting; the first non-null value wins.
				isVatIncluded = orderEntry.FixedIncludeNdsInDishPrice ?? order.IsVatIncludedOverride ?? ServiceFactory.Instance.Config.IncludeNdsInDishPrice;
			}
			if (checkTaxes.HasFlag(OrderTaxTypeIncluded.LocalTaxes))
			{
				isLocalTaxIncluded = !ServiceFactory.Instance.Orders.HasLocalTaxesNotInPrice(orderEntry, order);
			}
			return isVatIncluded && isLocalTaxIncluded;
		}

		/// <summary>
		/// Получает идентификатор заказываемой позиции, из которой копируется данная позиция
		/// </summary>
		/// <param name="orderEntry">Позиция заказа</param>
		/// <returns>Идентификатор позиции заказа, из которой копируется данная</returns>
		public static Guid GetCopiedFromId(this IDishOrderEntry orderEntry)
		{
			// The casts are tried in a fixed order, so an entry that implements more than one of
			// these interfaces takes its id from the first match.
			var checkItem = orderEntry as ICookingOrderItem;
			var variantChoiceBinding = orderEntry as IChoiceBindingEntry;
			var variantComponentItem = orderEntry as ICompoundItemComponent;

			if (checkItem != null) return checkItem.CopiedFromItemId;
			if (variantChoiceBinding != null) return variantChoiceBinding.CopiedFromItemId;
			if (variantComponentItem != null) return variantComponentItem.CopiedFromItemId;

			// Entries of any other kind report Guid.Empty, which means no source line.
			return Guid.Empty;
		}

		/// <summary>
		/// Получет процент скидки для позиции заказа.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа.</param>
		/// <param name="discounts">Скидки заказа.</param>
		/// <param name="orderPrices">Стоимости позиций заказа.</param>
		/// <returns>Процент скидки.</returns>
		public static decimal GetDiscountPercent(this IDishOrderEntry orderEntry, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices)
		{
			return GetDiscountOrIncreasePercent(orderEntry, discounts, isDiscount: true, orderPrices: orderPrices);
		}

		/// <summary>
		/// Получет процент наценки для позиции заказа.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа.</param>
		/// <param name="discounts">Скидки заказа.</param>
		/// <param name="orderPrices">Стоимости позиций заказа.</param>
		/// <returns>Процент наценки.</returns>
		public static decimal GetIncreasePercent(this IDishOrderEntry orderEntry, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices)
		{
			return GetDiscountOrIncreasePercent(orderEntry, discounts, isDiscount: false, orderPrices: orderPrices);
		}

		private static decimal GetDiscountOrIncreasePercent(this IDishOrderEntry orderEntry, IReadOnlyCollection<IAppliedDiscountItem> discounts, bool isDiscount, IOrderPrices orderPrices)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");
			if (discounts == null)
				throw new ArgumentNullException("discounts");

			// Rounding discounts and service fee increases are left out. Sums above zero count as
			// discounts and the rest as increases, so one line can carry both kinds from different
			// items and each kind is summed on its own.
			var discountSum = discounts.Where(item => !item.IsRoundDiscountOrServiceFeeIncrease())
				.Select(item => item.GetDiscountSumFor(orderEntry))
				.Where(discSum => (discSum > 0) == isDiscount)
				.Sum();
			
			// The percent is taken against the line's full cost with VAT; with a discount sum of
			// 15 on a cost of 150 it would give 10, assuming the helper divides sum by cost.
			return DiscountHelper.CalculateDiscountPercent(orderPrices[orderEntry].Cost, discountSum, true);
		}

		/// <summary>
		/// Проверяет, закрыт ли счет подтвержденной отменой позиции.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа для проверки.</param>
		/// <returns> <c>true</c>если счет закрыт подтвержденной отменой позиции (т.е. установлен ConfirmedResultSum), 
		/// <c>false</c> в противном случае. Также выбрасывает ArgumentNullException, если orderEntry == null.</returns>
		public static bool BillCancelledWithoutConfirmation(this IDishOrderEntry orderEntry)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");
			// The result is true whenever ConfirmedResultSum has a value, zero included.
			return orderEntry.ConfirmedResultSum.HasValue;
		}

		/// <summary>
		/// Gets an entry name depending on "UseForeignNameForMenuAndBills" configuration property.
		/// </summary>
		public static string GetEntryLocalizedName(this IDishOrderEntry orderEntry)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");

			return Services.Config.CafeSetup.Instance.UseForeignNameForMenuAndBills
				? orderEntry.GetEntryForeignName()
				: orderEntry.GetEntryName();
		}

		/// <summary>
		/// Получает имя позиции заказа.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа.</param>
		/// <returns>Название позиции, с учётом того, что у блюда может переопределено имя позиции заказа.</returns>
		public static string GetEntryName(this IDishOrderEntry orderEntry)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");
			// DishCustomName is only checked for null, so an empty custom name hides the dish
			// name.
			return orderEntry.DishCustomName ?? orderEntry.Dish.Name;
		}

		/// <summary>
		/// Gets an entry foreign name if it is set.
		/// Otherwise gets a native one.
		/// </summary>
		public static string GetEntryForeignName(this IDishOrderEntry orderEntry)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");

			// A custom name wins even over the foreign name, and an empty or missing foreign name
			// falls back to the native one.
			return string.IsNullOrEmpty(orderEntry.Dish.FullNameEnglish) || !string.IsNullOrEmpty(orderEntry.DishCustomName)
				? orderEntry.GetEntryName()
				: orderEntry.Dish.FullNameEnglish;
		}

		/// <summary>
		/// Получает строку, для ведения лога.
		/// </summary>
		/// <param name="orderEntry">Позиция заказа.</param>
		/// <returns>Строка, для ведения лога.</returns>
		public static string ToLogString(this IDishOrderEntry orderEntry)
		{
			return string.Format("{0} ({1})", orderEntry.GetEntryName(), orderEntry.Id);
		}

		/// <summary>
		/// Устанавливает маркировку для позиции в чеке и создаёт для неё типизированный штрихкод с кодом маркировки.
		/// </summary>
		/// <param name="product">Строитель для позиции в заказе.</param>
		/// <param name="info">Информация о товаре.</param>
		public static void SetMark(this IDishOrderEntryBuilder product, ICommodityMarkInfo info)
		{
			product.CommodityMark = info;
			if (info != null)
			{
				// With one mark the whole line forms a single unit; the marking code goes first
				// and the GTIN, if any, follows it in the same unit.
				var barcode =
					new OrderItemIdentifierCode(
						Guid.NewGuid(),
						new IdentifierCode(info.MarkBarcode),
						IdentifierCodeFlags.MarkingCode | IdentifierCodeFlags.VerificationRequired | IdentifierCodeFlags.SendToFiscal,
						null
					);
				var codes = new List<OrderItemIdentifierCode> { barcode };
				TryAddGtinCode(codes, info.Barcode);
				product.Codes = new List<List<OrderItemIdentifierCode>> { codes };
			}
			else
			{
				// Clearing the mark also drops every code of the line, GTIN codes included.
				product.Codes = null;
			}
		}

		/// <summary>
		/// Устанавливает маркировку для позиции в чеке и создаёт для неё типизированный штрихкод с кодом маркировки.
		/// </summary>
		/// <param name="product">Строитель для позиции в заказе.</param>
		/// <param name="info">Информация о товаре.</param>
		/// <param name="codes">Список кодов маркировки.</param>
		public static void SetMark(this IDishOrderEntryBuilder product, ICommodityMarkInfo info, List<string> codes)
		{
			// With no code list the result is the same as the single-mark overload.
			if (codes == null)
			{
				product.SetMark(info);
				return;
			}

			product.CommodityMark = info;
			if (Services.License.IsMultiQtyMarksActive)
			{
				// Товар может состоять из нескольких юнитов.
				// Соответственно, одному юниту соответствует один код маркировки.
				// На данный момент список кодов содержит коды маркировки всей позиции.
				// Поэтому, для сохранения адекватного предыдущего кода маркировки товара,
				// скопируем его на случай возможного удаления.
				var resultList = (product.Codes ?? new List<List<OrderItemIdentifierCode>>()).ToList();

				// Создадим обертку для каждого кода маркировки.
				var newList = codes.Select(code => new List<OrderItemIdentifierCode>
				{
					new OrderItemIdentifierCode(
						Guid.NewGuid(),
						new IdentifierCode(code),
						IdentifierCodeFlags.MarkingCode | IdentifierCodeFlags.VerificationRequired | IdentifierCodeFlags.SendToFiscal,
						null)
				}).ToList();

				// Соединим копию старого кода и новые коды.
				resultList.AddRange(newList);

				product.Codes = resultList;
				return;
			}

			// Outside the multi-quantity mode every code goes into one unit, and any previous
			// codes are replaced.
			var barcodesPerUnit = codes
				// Конвертируем список строк в список обертки строки в OrderItemIdentifierCode.
				.Select(code => new OrderItemIdentifierCode(
					Guid.NewGuid(),
					new IdentifierCode(code),
					IdentifierCodeFlags.MarkingCode | IdentifierCodeFlags.VerificationRequired | IdentifierCodeFlags.SendToFiscal,
					null)).ToList();

			// Если товар как и прежде состоит из одного юнита.
			if (info != null)
			{
				TryAddGtinCode(barcodesPerUnit, info.Barcode);
			}

			product.Codes = new List<List<OrderItemIdentifierCode>>
			{
				barcodesPerUnit
			};
		}

		/// <summary>
		/// Устанавливает GTIN-код для позиции в чеке.
		/// </summary>
		/// <param name="product">Строитель для позиции в чеке.</param>
		/// <param name="gtin">GTIN-код.</param>
		public static void SetGtinCode(this IDishOrderEntryBuilder product, string gtin)
		{
			// An empty GTIN leaves the codes as they were; a non-empty one replaces all existing
			// units, marks included.
			if (string.IsNullOrEmpty(gtin)) return;

			product.Codes = new List<List<OrderItemIdentifierCode>>
			{
				new List<OrderItemIdentifierCode>
				{
					new OrderItemIdentifierCode(
						Guid.NewGuid(),
						new IdentifierCode(gtin),
						IdentifierCodeFlags.Gtin | IdentifierCodeFlags.SendToFiscal,
						null)
				}
			};
		}

		private static void TryAddGtinCode(List<OrderItemIdentifierCode> codes, IBarcode barcode)
		{
			// Если код не существует, продолжаем жить и просто не пишем в чек.
			var dataMatrix = barcode as BarcodeDataMatrix;
			// Only DataMatrix barcodes carry a GTIN; anything else, or null, adds nothing.
			if (dataMatrix?.Gtin == null) return;

			// Код уже был, не дублируем.
			if (codes.Any(c => c.Code.Value == dataMatrix.Gtin)) return;

			codes.Add(new OrderItemIdentifierCode(
				Guid.NewGuid(),
				new IdentifierCode(dataMatrix.Gtin),
				IdentifierCodeFlags.Gtin | IdentifierCodeFlags.SendToFiscal,
				null));
		}

		/// <summary>
		/// Добавляет идентификаторы для юнита, сохраняя старые.
		/// </summary>
		public static void AddIdentifierCodesToUnit(
			this IDishOrderEntryBuilder product,
			IList<OrderItemIdentifierCode> identifierCodes)
		{
			// Codes are copied into a new list before changes, so the builder's old collection is
			// not changed in place.
			var codes = product.Codes?.ToList();
			if (codes == null)
				codes = new List<IReadOnlyList<OrderItemIdentifierCode>>();
			if (Services.License.IsMultiQtyMarksActive)
			{
				// Каждый код образует отдельный набор.
				codes.AddRange(identifierCodes.Select(code => new List<OrderItemIdentifierCode>{code}.AsReadOnly()));
			}
			else
			{
				// The whole input list forms a single new unit. Since it is wrapped and not
				// copied, later changes to identifierCodes show through.
				codes.Add(identifierCodes.AsReadOnly());
			}

			product.Codes = codes;

			// Only the first marking code found sets CommodityMark; if there is none, the previous
			// mark is left as it was.
			var markIdentifierCode =
				identifierCodes.FirstOrDefault(item => (item.Flags & IdentifierCodeFlags.MarkingCode) != 0);

			if (markIdentifierCode != null)
				product.CommodityMark =
					new CommodityMarkInfo(
						BarcodeHelper.Parse(markIdentifierCode.Code.Value),
						null,
						null
					);
		}

		/// <summary>
		/// Удаляет "юниты" содержащие коды маркировки из позиции заказа по Id кодов
		/// </summary>
		/// <param name="product">Строитель для позиции заказа</param>
		/// <param name="identifierCodeIds">Id кодов по которым необходимо удалить юниты позиции заказа</param>
		public static void DeleteIdentifierCodes(this IDishOrderEntryBuilder product, IReadOnlyCollection<Guid> identifierCodeIds)
		{
			if (product.Codes == null || product.Codes.Count == 0)
				return;

			// Оставляем все коды, которые не были удалены.
			// Если товарная позиция не содержит ни одного кода маркировки или кода этой позиции не существует,
			// то запись с данным количеством удаляется.
			var filtered = product.Codes
				.Select(codesPerUnit => codesPerUnit?.Where(identifierCode => !identifierCodeIds.Contains(identifierCode.Id)).ToList() ?? new List<OrderItemIdentifierCode>())
				.Where(codesPerUnit => codesPerUnit.Count > 0)
				.ToArray();

			product.Codes = filtered;

			// A mark is cleared only when no units remain, or in multi-quantity mode when no
			// marking code remains. In single-unit mode the mark is otherwise kept.
			if (filtered.Length == 0)
			{
				// В том числе и код маркировки.
				product.CommodityMark = null;
			}
			else if (Services.License.IsMultiQtyMarksActive)
			{
				// In multi-quantity mode the mark follows the first marking code that is left, in
				// unit order.
				var identifierCode = filtered
					.SelectMany(unit => unit)
					.FirstOrDefault(code => (code.Flags & IdentifierCodeFlags.MarkingCode) != 0);
				product.CommodityMark = identifierCode == null ? null : new CommodityMarkInfo(BarcodeHelper.Parse(identifierCode.Code.Value), null, null);
			}
		}

		/// <summary>
		/// Удаляет из позиции заказа "юниты" содержащие маркировку
		/// </summary>
		/// <param name="dishOrderEntry">Позиция заказа из которой удаляется маркировка</param>
		public static void DeleteAllMarks(this IDishOrderEntryBuilder dishOrderEntry)
		{
			if (dishOrderEntry.Codes == null || dishOrderEntry.Codes.Count == 0) return;

			// Every code id is collected, GTIN codes included, so all units are removed, not only
			// the marked ones.
			var identifierCodeForDeleteIds = dishOrderEntry.Codes
				.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
				.Select(c => c.Id)
				.ToList();

			if (identifierCodeForDeleteIds.Any())
				dishOrderEntry.DeleteIdentifierCodes(identifierCodeForDeleteIds);
		}

		/// <summary>
		/// Удаляет "юниты" из позиции заказа по Id кодов
		/// </summary>
		/// <param name="dishOrderEntry">Позиция заказа из которой удаляется маркировка</param>
		/// <param name="codes">Список barcode-ов по которым необходимо удалить маркировку</param>
		public static void DeleteMarksByCodes(this IDishOrderEntryBuilder dishOrderEntry, IReadOnlyCollection<string> codes)
		{
			if (codes == null)
				throw new ArgumentNullException("codes");

			var codesPerUnits = dishOrderEntry.Codes;
			if (codesPerUnits == null || !codesPerUnits.Any()) return;

			var identifierCodeForDeleteIds = codesPerUnits
				.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
				.Where(c => codes.Any(barcode => String.Equals(c.Code.Value, barcode, StringComparison.OrdinalIgnoreCase)))
				.Select(c => c.Id)
				.Distinct()
				.ToList();

			if (identifierCodeForDeleteIds.Any())
				dishOrderEntry.DeleteIdentifierCodes(identifierCodeForDeleteIds);
		}

		/// <summary>
		/// Меняет статус проверки идентификационного кода
		/// </summary>
		/// <param name="product">Строитель позиции заказа</param>
		/// <param name="identifierCodeId">Идентификатор кода для которого необходимо изменить статус проверки</param>
		/// <param name="sourceKey">Ключ источника результата маркировки</param>
		/// <param name="verificationResult">Результат проверки идентификационного кода</param>
		public static void ChangeIdentifierCodeVerificationResult(this IDishOrderEntryBuilder product, Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult)
		{
			if (string.IsNullOrWhiteSpace(sourceKey))
				throw new ArgumentException("Source key must be a non-empty string.", "sourceKey");
			// Codes must not be null here, and neither may any unit in it, unlike the delete
			// methods, which skip null units.
			var code = product.Codes
				.SelectMany(codesPerUnit => codesPerUnit)
				.FirstOrDefault(candidate => candidate.Id == identifierCodeId);
			if (code == null)
				return;
			// There is at most one handler per source key; a repeat call overwrites that handler's
			// result and adds no new one.
			var handler = code.Handlers?.FirstOrDefault(existing => existing.SourceKey == sourceKey);
			if (handler == null)
			{
				handler = new OrderItemCodeHandler { SourceKey = sourceKey };
				if (code.Handlers == null)
					code.Handlers = new List<OrderItemCodeHandler>();
				code.Handlers.Add(handler);
			}
			handler.VerificationResult = verificationResult;
		}

		/// <summary>
		/// Gets the identifier codes in a form suitable for sale on cheque.
		/// </summary>
		/// <param name="orderEntry">The order entry for identifier codes list.</param>
		/// <returns>The identifier codes for fiscalization.</returns>
		public static IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> GetChequeSaleIdentifierCodes(this IDishOrderEntry orderEntry)
		{
			// Null is returned when the line has no codes. Null units become empty lists so that
			// unit positions keep their indexes.
			return orderEntry.Codes?
				.Select(innerList => (innerList == null
					? new List<ChequeSaleIdentifierCode>()
					: innerList.Where(x => (x.Flags & IdentifierCodeFlags.SendToFiscal) != 0)
						.Select(oldItem => new ChequeSaleIdentifierCode(oldItem.Id, oldItem.Code.Value))
						.ToList()).AsReadOnly())
				.ToList()
				.AsReadOnly();
		}

		/// <summary>
		/// Gets a single unit identifier codes in a form suitable for sale on cheque.
		/// If there is no unit with the given index, <code>null</code> is returned instead.
		/// </summary>
		/// <param name="orderEntry">The order entry for identifier codes list.</param>
		/// <param name="markIndex">The unit index.</param>
		/// <returns>The identifier codes for fiscalization.</returns>
		public static IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> GetChequeSaleIdentifierCodes(this IDishOrderEntry orderEntry, int markIndex)
		{
			// Any index out of range, negative ones included, returns null. A null unit at a valid
			// index would throw.
			if (orderEntry.Codes == null || markIndex < 0 || markIndex >= orderEntry.Codes.Count) return null;
			var innerList = orderEntry.Codes[markIndex]
				.Where(x => (x.Flags & IdentifierCodeFlags.SendToFiscal) != 0)
				.Select(oldItem => new ChequeSaleIdentifierCode(oldItem.Id, oldItem.Code.Value))
				.ToList()
				.AsReadOnly();

			// The purpose of a single unit identifier codes handling is to be able to edit the mark info on the client.
			// Thus, it seems to be more natural to always form this list nevertheless of the actual marking mode.
			return new List<IReadOnlyList<ChequeSaleIdentifierCode>> { innerList }.AsReadOnly();
		}

		/// <summary>
		/// Проверяет, можно ли объединить две позиции заказа в одну при печати кухонного чека.
		/// </summary>
		/// <param name="dishOrderEntry">Позиция заказа.</param>
		/// <param name="compareToDishOrderEntry">Другая позиция заказа.</param>
		/// <returns>True, если позиции можно объединить, иначе False.</returns>
		public static bool CanGroupOnCheque(this IDishOrderEntry dishOrderEntry, IDishOrderEntry compareToDishOrderEntry)
		{
			// Entries of different runtime types never group, even when they share a dish.
			if (dishOrderEntry.GetType() != compareToDishOrderEntry.GetType())
				return false;

			var rootOrderItem = dishOrderEntry as IRootOrderItem;
			if (rootOrderItem != null)
				return rootOrderItem.CanGroupOnCheque(compareToDishOrderEntry as IRootOrderItem);

			var component = dishOrderEntry as ICompoundItemComponent;
			if (component != null)
			{
				var compareToComponent = compareToDishOrderEntry as ICompoundItemComponent;
				return CanGroupComponentItems(component, compareToComponent);
			}

			var choiceBindingEntry = dishOrderEntry as IChoiceBindingEntry;
			if (choiceBindingEntry != null)
			{
				var compareToChoiceBindingEntry = compareToDishOrderEntry as IChoiceBindingEntry;
				return CanGroupChoiceItems(choiceBindingEntry, compareToChoiceBindingEntry);
			}

			// Entries that are none of the three kinds are never grouped.
			return false;
		}

		private static bool CanGroupChoiceItems(IChoiceBindingEntry choiceBindingEntry, IChoiceBindingEntry compareToDishOrderEntry)
		{
			// Lines sold from stock balance are never merged, so each one keeps its own ticket
			// line.
			return !choiceBindingEntry.Dish.UseBalanceForSell &&
				   !compareToDishOrderEntry.Dish.UseBalanceForSell &&
				   choiceBindingEntry.Dish.Id == compareToDishOrderEntry.Dish.Id;
		}

		private static bool CanGroupComponentItems(ICompoundItemComponent component, ICompoundItemComponent compareToComponent)
		{
			if (!component.Dish.UseBalanceForSell &&
				!compareToComponent.Dish.UseBalanceForSell &&
				component.Dish.Id == compareToComponent.Dish.Id)
			{
				// Components group only when their modifier dishes match one for one in the same
				// order; the same modifiers in another order keep the lines apart.
				return component.Modifiers.Select(m => m.Dish.Id).SequenceEqual(compareToComponent.Modifiers.Select(m => m.Dish.Id));
			}

			return false;
		}
	}
}
