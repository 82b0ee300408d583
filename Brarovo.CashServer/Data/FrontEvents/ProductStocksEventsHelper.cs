/*
 * Records product stock operations (cooking, writing off, editing either one, and selling an
 * expired product) as user events. Most Fire methods start from CreateEventBuilder, which sets the
 * event time, user and terminal. They then add product and amount through
 * AddProductStockAttributed and call SaveEvent. Edit events also keep the edited record's time and
 * author next to the new and old amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.FrontEvents
{
	public static class ProductStocksEventsHelper 
	{
		internal static void FireAllProductsWriteoff(DateTime writeoffTime, Guid terminalId, Guid userId, IEnumerable<Pair<IProduct, decimal>> productsWithAmount)
		{
			if (productsWithAmount == null)
			{
				throw new ArgumentNullException(nameof(productsWithAmount));
			}

			IUserEventBuilder builder = CreateEventBuilder("allProductsWriteoff", writeoffTime, terminalId, userId);

			// Each product becomes "Name x amount", and the entries are joined with "; ". For
			// example, 2 of Tea and 0.5 of Cake give "Tea x 2; Cake x 0.5"; the decimal is
			// formatted by string interpolation.
			var productsList = productsWithAmount
				.Select(pair => $"{pair.First.Name} x {pair.Second}")
				.Join("; ");

			builder.SetAttribute("productsList", productsList);

			builder.SaveEvent();
		}

		internal static void FireProductCook(DateTime cookTime, Guid terminalId, Guid userId, IProduct product, decimal amount)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
	
			CreateEventBuilder("productCook", cookTime, terminalId, userId)
				.AddProductStockAttributed(product, amount)
				.SaveEvent();
		}

		internal static void FireProductWriteoff(
			DateTime writeoffTime, 
			Guid terminalId, 
			Guid userId, 
			IProduct product, decimal amount)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
	
			CreateEventBuilder("productWriteoff", writeoffTime, terminalId, userId)
				.AddProductStockAttributed(product, amount)
				.SaveEvent();
		}

		internal static void FireProductCookEdit(DateTime editTime, 
			Guid terminalId, 
			Guid cookUserId, 
			Guid editUserId, 
			DateTime cookTime, 
			IProduct product, 
			decimal oldAmount, 
			decimal newAmount)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
	
			// The new amount goes into the shared amount attribute and the previous one into
			// oldAmount. User and terminal belong to the edit, while cookTime and cookedBy
			// describe the original cooking.
			CreateEventBuilder("productCookEdit", editTime, terminalId, editUserId)
				.AddProductStockAttributed(product, newAmount)
				.SetAttribute("oldAmount", oldAmount)
				.SetAttribute("cookTime", cookTime)
				.SetAttribute("cookedBy", cookUserId)
				.SaveEvent();
		}

		internal static void FireProductWriteoffEdit(
			DateTime editTime, 
			Guid terminalId,
			Guid writeoffUserId, 
			Guid editUserId, 
			DateTime writeoffTime, 
			IProduct product, 
			decimal oldAmount, 
			decimal newAmount)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
	
			CreateEventBuilder("productWriteoffEdit", editTime, terminalId, editUserId)
				.AddProductStockAttributed(product, newAmount)
				.SetAttribute("oldAmount", oldAmount)
				.SetAttribute("writeoffTime", writeoffTime)
				.SetAttribute("writeoffBy", writeoffUserId)
				.SaveEvent();
		}

		internal static void FireExpiredProductSell(DateTime sellTime, IProduct product, decimal amount, DateTime cookTime, DateTime expiredTime)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			// This event is built without CreateEventBuilder, so it has no user or terminal
			// attributes: only product, amount, cook time and expiry time.
			new UserEventBuilder("expiredProductSell", sellTime)
				.AddProductStockAttributed(product, amount)
				.SetAttribute("cookTime", cookTime)
				.SetAttribute("expiredTime", expiredTime)
				.SaveEvent();
		}

		/// <summary>
		/// Common start of the stock events: the type and event time, then the user and terminal
		/// attributes.
		/// </summary>
		private static IUserEventBuilder CreateEventBuilder(string eventType, DateTime eventTime, Guid terminalId, Guid userId)
		{
			return new UserEventBuilder(eventType, eventTime).SetAttribute("user", userId).SetAttribute("terminal", terminalId);
		}

		/// <summary>
		/// An extension on the builder, so product and amount can be chained into the same fluent
		/// call. It is used by the cook, writeoff, both edit and expired-sell methods.
		/// </summary>
		private static IUserEventBuilder AddProductStockAttributed(this IUserEventBuilder builder, IProduct product, decimal amount)
		{
			return builder.SetAttribute("product", product).SetAttribute("amount", amount);
		}
	}
}
