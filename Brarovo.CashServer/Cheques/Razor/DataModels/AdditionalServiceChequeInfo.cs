/*
 * Builds the list of added order positions for an additional-service cheque, turning each cooking
 * order item into the template's product item through the shared conversion context. Compound
 * items are split so each component becomes its own entry, in input order.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	/// <summary>
	/// Дополнительная информация.
	/// </summary>
	internal sealed class AdditionalServiceChequeInfo : IAdditionalServiceChequeInfo
	{
		/// <summary>
		/// Добавленные позиции.
		/// </summary>
		private readonly IList<IProductItem> addedOrderItems = new List<IProductItem>();

		internal AdditionalServiceChequeInfo(IEnumerable<ICookingOrderItem> addedOrderItems, ConvertContext context)
		{
			if(addedOrderItems == null)
			{
				throw new ArgumentNullException(nameof(addedOrderItems));
			}
			if(context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			foreach (var orderItem in addedOrderItems)
			{
				var compoundItem = orderItem as ICompoundOrderItem;
				// A compound item is never added itself: its primary component goes first and the
				// secondary follows only when present, so a two-part item yields two entries.
				if (compoundItem == null)
				{
					this.addedOrderItems.Add(context.GetConverted<IProductItem>(orderItem.Id));
				}
				else
				{
					this.addedOrderItems.Add(context.GetConverted<IProductItem>(compoundItem.PrimaryComponent.Id));
					if (compoundItem.SecondaryComponent != null)
					{
						this.addedOrderItems.Add(context.GetConverted<IProductItem>(compoundItem.SecondaryComponent.Id));
					}
				}
			}
		}

		/// <summary>
		/// Добавленные позиции.
		/// </summary>
		public IEnumerable<IOrderItem> AddedOrderItems { get { return addedOrderItems; } }
	}
}
