/*
 * Builds the print model for a cooking-complete cheque from a kitchen order and a batch of
 * delayed-print entries for one cooking place. Create validates its arguments, makes one
 * ConvertContext, converts the common cheque data and passes everything to the private
 * constructor. The constructor wraps the order with a per-item amount map. It then takes the first
 * entry as the headline Item, split into primary and secondary parts for a compound dish, and
 * turns each further entry into a CookingCompleteChequeItem in Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.Views.Cheques.Razor.DataModels;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCompoundItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem;
using Kitchen = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class CookingCompleteCheque : ChequeBase, ICookingCompleteCheque
	{
		private readonly Kitchen.IKitchenOrder order;
		private readonly List<CookingCompleteChequeItem> items = new List<CookingCompleteChequeItem>();
		private readonly Kitchen.IKitchenOrderItem item;
		private readonly Kitchen.IKitchenOrderProductItem compoundItemSecondaryComponent;
		private readonly IRestaurantSection cookingPlace;

		private CookingCompleteCheque(
			ConvertContext context,
			IChequeCommonInfo commonInfo,
			IKitchenOrder order,
			IReadOnlyCollection<KitchenDelayedPrintingItem> items,
			Brarovo.CashServer.Services.Data.IRestaurantSection cookingPlace)
			: base(commonInfo)
		{
			this.cookingPlace = context.WrapContext.WrapOrGetWrapped(cookingPlace);
			// Amounts for print are keyed by BaseOrderItemId. Distinct keeps one entry per id
			// because ToDictionary throws on a duplicate key, so entries A (id 7, amount 2) and B
			// (id 7, amount 3) yield a single map entry for id 7.
			this.order = new KitchenOrder(order, items
				.Distinct(i => i.OrderItem.BaseOrderItemId).ToDictionary(
					i => i.OrderItem.BaseOrderItemId, i => i.AmountForPrint), context);

			// First throws on an empty collection, so callers must pass at least one entry, while
			// Create only rejects null. Items fetched by Id here come from the same context that
			// was handed to KitchenOrder above.
			var compound = items.First().ActiveItem as IKitchenOrderCompoundItem;
			if (compound != null)
			{
				this.item = context.GetConverted(compound.PrimaryComponent.Id);
				if (compound.SecondaryComponent != null)
				{
					// The explicit cast throws InvalidCastException if the converted secondary
					// component is not a product item.
					this.compoundItemSecondaryComponent = (Kitchen.IKitchenOrderProductItem)context.GetConverted(
						compound.SecondaryComponent.Id);
				}
			}
			else
			{
				item = context.GetConverted(items.First().ActiveItem.Id);
			}

			// Entries after the first go into Items. With three entries, Item comes from entry 0
			// and Items holds entries 1 and 2, while a single entry leaves Items empty.
			if (items.Count > 1)
			{
				for (var index = 1; index < items.Count; index++)
				{
					var orderItem = items.ElementAt(index);

					var ci = orderItem.ActiveItem as IKitchenOrderCompoundItem;
					if (ci != null)
					{
						var ci1 = context.GetConverted(ci.PrimaryComponent.Id);
						Kitchen.IKitchenOrderProductItem ci2 = null;
						if (ci.SecondaryComponent != null)
						{
							ci2 = (Kitchen.IKitchenOrderProductItem)context.GetConverted(ci.SecondaryComponent.Id);
						}
						this.items.Add(new CookingCompleteChequeItem
						{
							Item = ci1,
							CompoundItemSecondaryComponent = ci2,
						});
						continue;
					}

					// This local item shadows the field, which is set only from the first entry.
					var item = context.GetConverted(orderItem.ActiveItem.Id);
					this.items.Add(new CookingCompleteChequeItem {Item = item});
				}
			}
		}

		public Kitchen.IKitchenOrder Order
		{
			get { return this.order; }
		}

		public IEnumerable<ICookingCompleteChequeItem> Items
		{
			get { return this.items; }
		}

		public IRestaurantSection CookingPlace
		{
			get { return this.cookingPlace; }
		}

		public Kitchen.IKitchenOrderItem Item
		{
			get { return this.item; }
		}

		public Kitchen.IKitchenOrderProductItem CompoundItemSecondaryComponent
		{
			get { return this.compoundItemSecondaryComponent; }
		}

		internal static ICookingCompleteCheque Create(
			ChequeCommonData data,
			IKitchenOrder order,
			IReadOnlyCollection<KitchenDelayedPrintingItem> items,
			Brarovo.CashServer.Services.Data.IRestaurantSection cookingPlace)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (order == null)
				throw new ArgumentNullException("order");
			if (items == null)
				throw new ArgumentNullException("items");
			if (cookingPlace == null)
				throw new ArgumentNullException("cookingPlace");

			var context = new ConvertContext();
			var commonInfo = context.Convert(data);
			var result = new CookingCompleteCheque(context, commonInfo, order, items, cookingPlace);
			return result;
		}
	}

	/// <summary>
	/// Holds one further dish: its main item and, for a compound dish, the secondary part, which
	/// otherwise stays null.
	/// </summary>
	internal class CookingCompleteChequeItem : ICookingCompleteChequeItem
	{
		public Kitchen.IKitchenOrderItem Item { get; set; }
		public Kitchen.IKitchenOrderProductItem CompoundItemSecondaryComponent { get; set; }
	}
}
