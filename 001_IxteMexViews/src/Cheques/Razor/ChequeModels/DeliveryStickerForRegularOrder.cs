/*
 * Produces stickers for an order model, one per product to print and one per separately printed
 * modifier, each stamped with a sticker number and total. Create validates the lists and common
 * data, then builds one ConvertContext and converted common info shared by the whole batch. The
 * constructor converts the order from the model's Builder before resolving its item and modifier
 * by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class DeliveryStickerForRegularOrder : ChequeBase, IDeliveryStickerForRegularOrder
	{
		private readonly IOrder order;
		private readonly IProductItem item;
		private readonly IModifierEntry modifier;
		private readonly IProductItem compoundItemSecondaryComponent;
		private readonly int stickerNumber;
		private readonly int stickerCount;

		public DeliveryStickerForRegularOrder(ConvertContext context, IChequeCommonInfo commonInfo, IOrderModel orderModel, ICookingOrderItem orderItem, IChoiceBindingEntry modifierEntry, int number, int count)
			: base(commonInfo)
		{
			// The order is converted from orderModel.Builder rather than from the model itself.
			order = context.ConvertOrGetConverted(orderModel.Builder);


			// A compound dish splits into its primary component as Item and, if present, its
			// secondary component; a plain item sets only Item.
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

			// Only stickers built from separateModifiersToPrint receive a modifier entry; product
			// stickers get null.
			modifier = modifierEntry == null
				? null
				: context.GetConverted<IModifierEntry>(modifierEntry.Id);

			stickerCount = count;
			stickerNumber = number;
		}

		public IOrder Order => order;
		public IProductItem Item => item;
		public IModifierEntry Modifier => modifier;
		public IProductItem CompoundItemSecondaryComponent => compoundItemSecondaryComponent;
		public int StickerNumber => stickerNumber;
		public int StickerCount => stickerCount;

		internal static IEnumerable<IDeliveryStickerForRegularOrder> Create(IOrderModel orderModel, IEnumerable<ICookingOrderItem> productsToPrint,
			IEnumerable<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint, ChequeCommonData chequeCommonData, int stickerNumber, int stickerCount)
		{
			if (productsToPrint == null) throw new ArgumentNullException(nameof(productsToPrint));
			if (separateModifiersToPrint == null) throw new ArgumentNullException(nameof(separateModifiersToPrint));
			if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));

			var context = new ConvertContext();
			var chequeCommonInfo = context.Convert(chequeCommonData);

			// Every sticker in one call gets the same number and count, so Create(..., 2, 5) with
			// three products yields three stickers that all report 2 of 5. The sequence is
			// deferred, so stickers are built on enumeration, products before modifiers.
			return productsToPrint.Select(item => new DeliveryStickerForRegularOrder(context, chequeCommonInfo, orderModel, item, null, stickerNumber, stickerCount))
				.Concat<IDeliveryStickerForRegularOrder>(separateModifiersToPrint.Select(pair => new DeliveryStickerForRegularOrder(context, chequeCommonInfo, orderModel, pair.First, pair.Second, stickerNumber, stickerCount)));
		}
	}
}
