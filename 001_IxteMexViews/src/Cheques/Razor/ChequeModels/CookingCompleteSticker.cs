/*
 * Builds the print model for a single cooking-complete sticker: one dish, optionally with a
 * modifier, shown against its kitchen order. Create checks the required arguments, makes a fresh
 * ConvertContext, converts the common data and calls the private constructor. The constructor
 * wraps the order and then pulls the item and modifier out of that context by Id.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;
using Kitchen = Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class CookingCompleteSticker : ChequeBase, ICookingCompleteSticker
	{
		private readonly IKitchenOrder order;
		private readonly IKitchenOrderProductItem item;
		private readonly IKitchenOrderProductItem compoundItemSecondaryComponent;
		private readonly IKitchenOrderModifierItem modifier;

		private CookingCompleteSticker(
			ConvertContext context,
			IChequeCommonInfo commonInfo,
			Kitchen.IKitchenOrder order,
			Kitchen.IKitchenOrderCookingItem item,
			Kitchen.IKitchenOrderModifierItem modifier)
			: base(commonInfo)
		{
			// Unlike the cheque, the amount map covers every item of the order and uses GetAmount.
			// ToDictionary throws if two items share a BaseOrderItemId.
			this.order = new KitchenOrder(order, order.Items.ToDictionary(
				i => i.BaseOrderItemId,
				i => i.GetAmount()), context);
			// A null modifier gives a null Modifier. A non-null one is cast, and the cast throws
			// if the converted object is not a modifier item.
			this.modifier =
				modifier != null ? (IKitchenOrderModifierItem)context.GetConverted(modifier.Id) : null;

			var compound = item as Kitchen.IKitchenOrderCompoundItem;
			if (compound != null)
			{
				this.item = (IKitchenOrderProductItem)context.GetConverted(compound.PrimaryComponent.Id);
				if (compound.SecondaryComponent != null)
				{
					this.compoundItemSecondaryComponent = (IKitchenOrderProductItem)context.GetConverted(
						compound.SecondaryComponent.Id);
				}
			}
			else
			{
				// A plain item must convert to a product item or the cast throws.
				// CompoundItemSecondaryComponent stays null on this path.
				this.item = (IKitchenOrderProductItem)context.GetConverted(item.Id);
			}
		}

		public IKitchenOrder Order
		{
			get { return this.order; }
		}

		public IKitchenOrderProductItem Item
		{
			get { return this.item; }
		}

		public IKitchenOrderModifierItem Modifier
		{
			get { return this.modifier; }
		}

		public IKitchenOrderProductItem CompoundItemSecondaryComponent
		{
			get { return this.compoundItemSecondaryComponent; }
		}

		internal static ICookingCompleteSticker Create(
			Kitchen.IKitchenOrder order,
			Kitchen.IKitchenOrderCookingItem item,
			Kitchen.IKitchenOrderModifierItem modifier,
			ChequeCommonData chequeCommonData)
		{
			// Only the modifier may be null, and the constructor handles that case.
			if (order == null)
				throw new ArgumentNullException("order");
			if (item == null)
				throw new ArgumentNullException("item");
			if (chequeCommonData == null)
				throw new ArgumentNullException("chequeCommonData");

			var context = new ConvertContext();
			var commonInfo = context.Convert(chequeCommonData);
			var result = new CookingCompleteSticker(context, commonInfo, order, item, modifier);
			return result;
		}
	}
}
