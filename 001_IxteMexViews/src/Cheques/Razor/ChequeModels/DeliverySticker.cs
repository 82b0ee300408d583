/*
 * Turns a delivery order into a sequence of stickers, one per product to print and one per
 * separately printed modifier. All stickers from one call share a single ConvertContext and the
 * converted common info. Each sticker converts the delivery and looks up its own product,
 * secondary component and modifier by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Collections;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class DeliverySticker : ChequeBase, IDeliverySticker
	{
		private readonly IDelivery delivery;
		private readonly IProductItem item;
		private readonly IModifierEntry modifier;
		private readonly IProductItem compoundItemSecondaryComponent;

		private DeliverySticker(ConvertContext context, IChequeCommonInfo commonInfo, IDeliveryOrder order, ICookingOrderItem orderItem, IChoiceBindingEntry modifierEntry)
			: base(commonInfo)
		{
			delivery = context.ConvertOrGetConverted(order);

			// A compound dish puts its primary component in Item and, if present, its secondary
			// component alongside. A plain item sets only Item.
			var compoundItem = orderItem as ICompoundOrderItem;
			if (compoundItem != null)
			{
				item = context.GetConverted<IProductItem>(compoundItem.PrimaryComponent.Id);
				if (compoundItem.SecondaryComponent != null)
					compoundItemSecondaryComponent = context.GetConverted<IProductItem>(compoundItem.SecondaryComponent.Id);
			}
			else
			{
				item = context.GetConverted<IProductItem>(orderItem.Id);
			}

			// Product stickers pass null here, so only modifier stickers carry a Modifier.
			modifier = modifierEntry == null
				? null
				: context.GetConverted<IModifierEntry>(modifierEntry.Id);
		}

		public IDelivery Delivery => delivery;
		public IProductItem Item => item;
		public IModifierEntry Modifier => modifier;
		public IProductItem CompoundItemSecondaryComponent => compoundItemSecondaryComponent;

		internal static IEnumerable<IDeliverySticker> Create(IDeliveryOrder order, IEnumerable<ICookingOrderItem> productsToPrint,
			IEnumerable<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint, ChequeCommonData chequeCommonData)
		{
			// These checks run as soon as Create is called, because Create is not an iterator. The
			// stickers themselves are built lazily.
			if (productsToPrint == null) throw new ArgumentNullException(nameof(productsToPrint));
			if (separateModifiersToPrint == null) throw new ArgumentNullException(nameof(separateModifiersToPrint));
			if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));

			var context = new ConvertContext();
			var chequeCommonInfo = context.Convert(chequeCommonData);

			// Select and Concat are deferred, so stickers are made on enumeration and a second
			// enumeration builds new objects. Product stickers come first: two products and one
			// modifier pair give three stickers, and the last carries the modifier from
			// pair.Second.
			return productsToPrint.Select(item => new DeliverySticker(context, chequeCommonInfo, order, item, null))
				.Concat<IDeliverySticker>(separateModifiersToPrint.Select(pair => new DeliverySticker(context, chequeCommonInfo, order, pair.First, pair.Second)));
		}
	}
}
