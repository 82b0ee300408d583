/*
 * Divides a payment screen's total among the order's guests, with one entry per guest. The
 * by-price model rebuilds its entries on reset or when it has none: prepaid sums grouped per guest
 * are kept, still-valid manual sums are carried over, and the rest of the total is split among the
 * remaining guests with money rounding. Otherwise, if any entry was set by hand, only the editable
 * non-manual entries are re-split. The abstract base holds the payment screen model and the
 * selected entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Model.Payment
{
	/// <summary>
	/// Модель разделения по гостям по ценам
	/// </summary>
	internal sealed class SplitPaymentsBetweenGuestsByPriceModel : SplitPaymentsBetweenGuestsModel
	{
		public SplitPaymentsBetweenGuestsByPriceModel(IPaymentScreenModel paymentScreenModel) : base(paymentScreenModel)
		{
			ItemsInternal = AddCollectionWithDisposableItems(new ObservableCollectionEx<ISplitByPriceInfo>());
			// Items is a read-only upcast view over the same writable collection.
			Items = ReadOnlyUpCastingObservableCollection<ISplitInfoBase, ISplitByPriceInfo>.Create(ItemsInternal);
		}

		/// <summary>
		/// К данным элементам должен быть доступ на запись
		/// </summary>
		private ObservableCollectionEx<ISplitByPriceInfo> ItemsInternal { get; }
		public override IReadOnlyObservableCollection<ISplitInfoBase> Items { get; }

		public override PaymentSplitMode SplitMode => PaymentSplitMode.SplitByPrice;

		public override void Update(bool reset = false)
		{
			using (ItemsInternal.InTransaction())
			{
				if (reset || !ItemsInternal.Any())
				{
					var guests = PaymentScreenModel.Order.Guests
						.OrderBy(i => i.OrderRank)
						.ToList();

					// Manual sums are captured before the entries are cleared so they survive a
					// rebuild; guests no longer in the order and non-editable entries are dropped.
					var savedGuestsWithManualSum = ItemsInternal
						.Where(info => info.IsSpecifiedManually && info.CanEdit
									&& guests.Contains(info.Guest))
						.ToDictionary(info => info.Guest, info => info.Sum);

					// The left join keeps every guest; sum is empty for a guest with no prepay
					// items.
					var data = guests.LeftOuterJoin(
							PaymentScreenModel.PaymentItems
								.Where(i => i.Kind == PaymentKind.Prepay && i.Item.GuestId.HasValue)
								.GroupBy(i => i.Item.GuestId!.Value),
							guest => guest.Id,
							models => models.Key)
						.Select(pair => (guest: pair.First, sum: pair.Second.Select(i => i.Sum(j => j.Sum))))
						.OrderBy(i => i.guest.OrderRank)
						.ToList();

					// Example: 5 guests, one prepaid 300, one manual 200, total 1000 gives 3
					// guests sharing max(0, 1000-300-200) = 500.
					int notSpecifiedItemsCount = guests.Count - data.Count(i => i.sum.HasValue) - savedGuestsWithManualSum.Count;
					var notSpecifiedItemsSum = data.Sum(i => i.sum.GetValueOrDefault());

					// No queue is built when no guest needs a share; portions are dequeued in
					// guest rank order.
					var notSpecifiedItemsList = notSpecifiedItemsCount != 0
						? new Queue<decimal>(MoneyUtils.SplitWithMoneyRound(
								Math.Max(decimal.Zero, PaymentScreenModel.TotalSum - notSpecifiedItemsSum - savedGuestsWithManualSum.Sum(val => val.Value)),
								notSpecifiedItemsCount))
						: null;

					// Organization details and the e-invoice flag are kept per guest id; a new
					// guest gets no details and the flag set to true.
					var savedVatInfo = ItemsInternal.ToDictionary(x => x.Guest.Id, x => (x.OrganizationDetailsInfo, x.IsNeedPrintEInvoiceCheque));

					var mappedData = data.Select(i =>
					{
						SplitByPriceInfo res;
						if (i.sum.HasValue)
						{
							res = new SplitByPriceInfo(PaymentScreenModel, i.guest, i.sum.Value, isSpecifiedManually: false);
						}
						else
						{
							if (savedGuestsWithManualSum.TryGetValue(i.guest, out var savedSum))
								res = new SplitByPriceInfo(PaymentScreenModel, i.guest, savedSum, isSpecifiedManually: true);
							else
								res = new SplitByPriceInfo(PaymentScreenModel, i.guest, notSpecifiedItemsList!.Dequeue(), isSpecifiedManually: false);
						}

						var savedVat = savedVatInfo.GetOrDefault(i.guest.Id, (null, true));
						res.IsNeedPrintEInvoiceCheque = savedVat.Item2;
						res.OrganizationDetailsInfo = savedVat.Item1;
						return res;
					});

					// The query is lazy and runs during AddRange, after the clear, but it reads
					// only the dictionaries and the queue built earlier.
					ItemsInternal.DisposeItemsAndClear();
					ItemsInternal.AddRange(mappedData);

					// Keep the same guest selected, else the first unprocessed entry, else the
					// first entry.
					SelectedItem = ItemsInternal.SingleOrDefault(i => Equals(i.Guest, SelectedItem?.Guest))
								   ?? ItemsInternal.FirstOrDefault(i => !i.IsProcessed)
								   ?? ItemsInternal.FirstOrDefault();
				}
				else if (ItemsInternal.Any(i => i.IsSpecifiedManually))
				{
					// Обновляем то, что не было руками изменено.
					ItemsInternal.Split(info => info.IsSpecifiedManually || !info.CanEdit, out var val, out var toSplit);
					if (toSplit.Count == 0)
						return;

					// Example: total 1000, one manual entry of 400, two others: 600 is split into
					// 300 and 300; if the kept sums exceed the total, zero is split.
					var total = PaymentScreenModel.TotalSum;
					decimal[] portions =
						MoneyUtils.SplitWithMoneyRound(!val.IsEmpty()
								? Math.Max(total - val.Sum(i => i.Sum), 0)
								: total,
							toSplit.Count);

					for (int i = 0; i < portions.Length; i++)
					{
						var portion = portions[i];
						toSplit[i].SetSum(portion, false);
					}
				}
			}
		}
	}

	#region Абстрактная модель разделения по гостям по ценах/меню

	/// <summary>
	/// Абстрактная модель разделения по гостям
	/// </summary>
	internal abstract class SplitPaymentsBetweenGuestsModel : DisposableModelBase<SplitPaymentsBetweenGuestsModel>, ISplitPaymentsBetweenGuestsModel
	{
		/// <summary>
		/// Модель экрана оплаты
		/// </summary>
		protected readonly IPaymentScreenModel PaymentScreenModel;

		protected SplitPaymentsBetweenGuestsModel(IPaymentScreenModel paymentScreenModel)
		{
			PaymentScreenModel = paymentScreenModel;
		}

		#region Реализация ISplitPaymentsBetweenGuestsModel

		public ISplitInfoBase? SelectedItem
		{
			get => (ISplitInfoBase?)GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}
		public static readonly DependencyProperty SelectedItemProperty = DependencyPropertyHelper<SplitPaymentsBetweenGuestsModel>.Register(o => o.SelectedItem);

		public abstract IReadOnlyObservableCollection<ISplitInfoBase> Items { get; }

		/// <summary>
		/// Passing reset forces a full rebuild even when entries already exist.
		/// </summary>
		public abstract void Update(bool reset = false);
		public abstract PaymentSplitMode SplitMode { get; }
		#endregion
	}

	#endregion
}
