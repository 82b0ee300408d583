extern alias IxteMexApiV10Preview1;
/* ------------------------------------------------------------
 * This file was automatically generated.
 * Warning: do not edit by hand, use tool for modifications.
 * ------------------------------------------------------------
 */

using System;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Orders;
using ApiOrg = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.V10Preview1.Extensions;



namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using V101 = global::IxteMex.Api.V10Preview1;


	internal sealed partial class Projector
	{
		internal IDiscountType CreateFrom(Brarovo.CashServer.Services.Data.IBaseDiscountType source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IDiscountType)entity;
			}
			Brarovo.CashServer.Services.Data.IBaseDiscountType obj = source;
			var dest = new V101.Data.Orders.DiscountType(obj.Id);
			cache.Add(dest.Id, dest);
			{
				 dest.Name = obj.Name; 
				 dest.Deleted = obj.Deleted; 
				 dest.IsActive = obj.IsActive; 
				 dest.IsAutomatic = obj.IsAutomatic; 
				 dest.CanApplyManually = obj.IsManual; 
				 dest.CanApplyByCardNumber = (obj.IsCard && source.CanApplyByCardNumber); 
				 dest.DiscountByFlexibleSum = obj.DiscountByFlexibleSum(); 
				 dest.CanApplyByDiscountCard = obj.CanApplyByDiscountCard(); 
				 dest.CanApplySelectively = obj.CanApplySelectively(); 
				 dest.IsCardLoyalty = obj.IsBraratroCard51();
			}
			return dest;
		}

		internal IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IDiscountCard)entity;
			}
			Brarovo.CashServer.Services.Data.IDiscountCard obj = source;
			var dest = new V101.Data.Orders.DiscountCard(obj.Id);
			cache.Add(dest.Id, dest);
			{
				 dest.OwnerName = obj.OwnerName; 
				 dest.DiscountType = CreateFrom((Brarovo.CashServer.Services.Data.IBaseDiscountType)obj.Type); 
				 dest.PriceCategory = CreateFrom(obj.PriceCategory); 
				 dest.CardNumber = obj.Card;
			}
			return dest;
		}

		internal IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source)
		{
			if ((object)source == null)
			{
				return null;
			}
			return new V101.Data.Orders.AllergenGroup {
				 Code = source.Code , 
				 Name = source.Name };
		}

		internal IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IKitchenOrder)entity;
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder obj = source;
			var dest = new V101.Data.Kitchen.KitchenOrder(obj.Id);
			cache.Add(dest.Id, dest);
			{
				 dest.Number = obj.Number; 
				 dest.Table = CreateFrom(obj.Table); 
				 dest.Waiter = CreateFrom(obj.Waiter); 
				 dest.Items = obj.Items.Select(CreateFrom).ToList(); 
				 dest.BaseOrderId = obj.BaseOrderId; 
				 dest.OrderType = CreateFrom(obj.OrderType); 
				 dest.IsTopCookingPriority = obj.IsTopCookingPriority; 
				 dest.CookingPriority = obj.CookingPriority; 
				 dest.TabName = obj.TabName; 
				 dest.OriginName = obj.OriginName; 
				 dest.ExternalNumber = obj.ExternalNumber; 
				 dest.GroupKitchenOrderId = obj.GroupKitchenOrderId; 
				 dest.IsExternal = obj.IsExternal; 
				 dest.ProcessingStatus = obj.GetKitchenOrderProcessingStatus(); 
				 dest.Revision = obj.LocalRevision;
			}
			return dest;
		}

		internal IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IKitchenOrderCookingItem)entity;
			}
			{
				{
					Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem obj;
					var srca0 = source as Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem;
					if ((object)srca0 != null)
					{
						obj = srca0;
						var dest = new V101.Data.Kitchen.KitchenOrderProductItem(obj.Id);
						cache.Add(dest.Id, dest);
						{
							 dest.Amount = obj.Amount; 
							 dest.Product = CreateFrom(obj.Dish); 
							 dest.Modifiers = obj.Modifiers.Select(_=> CreateFrom(_, source.TryGetOrderItemSize())).ToList(); 
							 dest.ZeroAmountModifiersData = obj.ZeroAmountModifiersData.Select(CreateFrom).ToList(); 
							 dest.FoodValue = obj.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue(); 
							 dest.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)obj.Course; 
							 dest.IsCookingStarted = obj.IsCookingStarted; 
							 dest.PrintTime = obj.PrintTime; 
							 dest.EstimatedCookingBeginTime = obj.EstimatedCookingBeginTime; 
							 dest.Processing1BeginTime = obj.Processing1BeginTime; 
							 dest.Processing2BeginTime = obj.Processing2BeginTime; 
							 dest.Processing3BeginTime = obj.Processing3BeginTime; 
							 dest.Processing4BeginTime = obj.Processing4BeginTime; 
							 dest.ProcessingCompleteTime = obj.ProcessingCompletedTime; 
							 dest.ServeTime = obj.ServeTime; 
							 dest.ProcessingStatus = obj.ProcessingStatus.ToApi(); 
							 dest.CookingTime = obj.GetCookingTime(); 
							 dest.Kitchen = CreateFrom(obj.Kitchen); 
							 dest.Size = CreateFrom(obj.ProductSize); 
							 dest.Deleted = obj.Deleted; 
							 dest.ServeGroupNumber = obj.ServeGroupNumber; 
							 dest.Comment = CreateFrom(obj.Comment); 
							 dest.BaseOrderItemId = obj.BaseOrderItemId;
						}
						return dest;
					}
				}
				{
					Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem obj = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)source;
					var dest = new V101.Data.Kitchen.KitchenOrderCompoundItem(obj.Id);
					cache.Add(dest.Id, dest);
					{
						 dest.Template = CreateFrom(obj.ModifierSchema); 
						 dest.PrimaryComponent = CreateFrom(obj.PrimaryComponent, source.TryGetOrderItemSize()); 
						 dest.SecondaryComponent = CreateFrom(obj.SecondaryComponent, source.TryGetOrderItemSize()); 
						 dest.CommonModifiers = obj.CommonModifiers.Select(_=> CreateFrom(_, source.TryGetOrderItemSize())).ToList(); 
						 dest.ZeroAmountCommonModifiersData = obj.ZeroAmountModifiersData.Select(CreateFrom).ToList(); 
						 dest.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)obj.Course; 
						 dest.IsCookingStarted = obj.IsCookingStarted; 
						 dest.PrintTime = obj.PrintTime; 
						 dest.EstimatedCookingBeginTime = obj.EstimatedCookingBeginTime; 
						 dest.Processing1BeginTime = obj.Processing1BeginTime; 
						 dest.Processing2BeginTime = obj.Processing2BeginTime; 
						 dest.Processing3BeginTime = obj.Processing3BeginTime; 
						 dest.Processing4BeginTime = obj.Processing4BeginTime; 
						 dest.ProcessingCompleteTime = obj.ProcessingCompletedTime; 
						 dest.ServeTime = obj.ServeTime; 
						 dest.ProcessingStatus = obj.ProcessingStatus.ToApi(); 
						 dest.CookingTime = obj.GetCookingTime(); 
						 dest.Kitchen = CreateFrom(obj.Kitchen); 
						 dest.Size = CreateFrom(obj.ProductSize); 
						 dest.Deleted = obj.Deleted; 
						 dest.ServeGroupNumber = obj.ServeGroupNumber; 
						 dest.Comment = CreateFrom(obj.Comment); 
						 dest.BaseOrderItemId = obj.BaseOrderItemId;
					}
					return dest;
				}
			}
		}

		internal IKitchenOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IKitchenOrderProductItem)entity;
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem obj = source;
			var dest = new V101.Data.Kitchen.KitchenOrderProductItem(obj.Id);
			cache.Add(dest.Id, dest);
			{
				 dest.Amount = obj.Amount; 
				 dest.Product = CreateFrom(obj.Dish); 
				 dest.Modifiers = obj.Modifiers.Select(_=> CreateFrom(_, source.TryGetOrderItemSize())).ToList(); 
				 dest.ZeroAmountModifiersData = obj.ZeroAmountModifiersData.Select(CreateFrom).ToList(); 
				 dest.FoodValue = obj.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue(); 
				 dest.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)obj.Course; 
				 dest.IsCookingStarted = obj.IsCookingStarted; 
				 dest.PrintTime = obj.PrintTime; 
				 dest.EstimatedCookingBeginTime = obj.EstimatedCookingBeginTime; 
				 dest.Processing1BeginTime = obj.Processing1BeginTime; 
				 dest.Processing2BeginTime = obj.Processing2BeginTime; 
				 dest.Processing3BeginTime = obj.Processing3BeginTime; 
				 dest.Processing4BeginTime = obj.Processing4BeginTime; 
				 dest.ProcessingCompleteTime = obj.ProcessingCompletedTime; 
				 dest.ServeTime = obj.ServeTime; 
				 dest.ProcessingStatus = obj.ProcessingStatus.ToApi(); 
				 dest.CookingTime = obj.GetCookingTime(); 
				 dest.Kitchen = CreateFrom(obj.Kitchen); 
				 dest.Size = CreateFrom(obj.ProductSize); 
				 dest.Deleted = obj.Deleted; 
				 dest.ServeGroupNumber = obj.ServeGroupNumber; 
				 dest.Comment = CreateFrom(obj.Comment); 
				 dest.BaseOrderItemId = obj.BaseOrderItemId;
			}
			return dest;
		}

		internal IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
		{
			if ((object)source == null)
			{
				return null;
			}

			var cache = this.cache;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IKitchenOrderCompoundItem)entity;
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem obj = source;
			var dest = new V101.Data.Kitchen.KitchenOrderCompoundItem(obj.Id);
			cache.Add(dest.Id, dest);
			{
				 dest.Template = CreateFrom(obj.ModifierSchema); 
				 dest.PrimaryComponent = CreateFrom(obj.PrimaryComponent, source.TryGetOrderItemSize()); 
				 dest.SecondaryComponent = CreateFrom(obj.SecondaryComponent, source.TryGetOrderItemSize()); 
				 dest.CommonModifiers = obj.CommonModifiers.Select(_=> CreateFrom(_, source.TryGetOrderItemSize())).ToList(); 
				 dest.ZeroAmountCommonModifiersData = obj.ZeroAmountModifiersData.Select(CreateFrom).ToList(); 
				 dest.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)obj.Course; 
				 dest.IsCookingStarted = obj.IsCookingStarted; 
				 dest.PrintTime = obj.PrintTime; 
				 dest.EstimatedCookingBeginTime = obj.EstimatedCookingBeginTime; 
				 dest.Processing1BeginTime = obj.Processing1BeginTime; 
				 dest.Processing2BeginTime = obj.Processing2BeginTime; 
				 dest.Processing3BeginTime = obj.Processing3BeginTime; 
				 dest.Processing4BeginTime = obj.Processing4BeginTime; 
				 dest.ProcessingCompleteTime = obj.ProcessingCompletedTime; 
				 dest.ServeTime = obj.ServeTime; 
				 dest.ProcessingStatus = obj.ProcessingStatus.ToApi(); 
				 dest.CookingTime = obj.GetCookingTime(); 
				 dest.Kitchen = CreateFrom(obj.Kitchen); 
				 dest.Size = CreateFrom(obj.ProductSize); 
				 dest.Deleted = obj.Deleted; 
				 dest.ServeGroupNumber = obj.ServeGroupNumber; 
				 dest.Comment = CreateFrom(obj.Comment); 
				 dest.BaseOrderItemId = obj.BaseOrderItemId;
			}
			return dest;
		}
	}
}
