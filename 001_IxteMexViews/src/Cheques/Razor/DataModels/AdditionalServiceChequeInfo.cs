/*
 * Builds the list of items added by an additional service for the cheque templates. Each cooking
 * order item becomes a template product item, looked up by id in the conversion context. Compound
 * items are split into their components, so the result can be longer than the input.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class AdditionalServiceChequeInfo : IAdditionalServiceChequeInfo
	{
		private readonly IList<IProductItem> addedOrderItems = new List<IProductItem>();

		internal AdditionalServiceChequeInfo(IEnumerable<ICookingOrderItem> addedOrderItems, ConvertContext context)
		{
			if (addedOrderItems == null)
				throw new ArgumentNullException("addedOrderItems");
			if (context == null)
				throw new ArgumentNullException("context");

			foreach (var item in addedOrderItems)
			{
				// A compound item is not listed itself. Only its primary component is listed, plus
				// its secondary one when present.
				var compoundOrderItem = item as ICompoundOrderItem;
				if (compoundOrderItem == null)
					this.addedOrderItems.Add(context.GetConverted<IProductItem>(item.Id));
				else
				{
					this.addedOrderItems.Add(context.GetConverted<IProductItem>(compoundOrderItem.PrimaryComponent.Id));
					if (compoundOrderItem.SecondaryComponent != null)
						this.addedOrderItems.Add(context.GetConverted<IProductItem>(compoundOrderItem.SecondaryComponent.Id));
				}
			}
		}

		public IEnumerable<IOrderItem> AddedOrderItems
		{
			get { return addedOrderItems; }
		}
	}
}
