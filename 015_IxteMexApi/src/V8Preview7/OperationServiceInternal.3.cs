/*
 * Turns API kitchen-order cooking items into service-layer kitchen DTOs, and opens or closes
 * personal user sessions. GetKitchenOrderItems first collects every cooking place, cooking place
 * type, product size, product and modifier schema id the items reference. It resolves each
 * distinct id to a server entity once, then uses those lookups to filter and map the items.
 * OpenPersonalSession and ClosePersonalSession fall back to the authorized user when no user is
 * given. They check permissions through CheckPersonalSessionManagementPermission before calling
 * the Users service; opening also runs CheckSessionRole against the same timestamp used for the
 * open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Disposables;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview7.Editors;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8Preview7
{
	internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region GetKitchenOrder

		/// <summary>
		/// Returns product items followed by compound items, each kept only if it or something
		/// inside it counts as a kitchen order entry. The lookup dictionaries built first must
		/// contain every id the mapping later indexes, or the indexer throws KeyNotFoundException.
		/// </summary>
		private static IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(
			IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems)
		{
			// OfType keeps only these two concrete types, so items of any other type are silently
			// dropped from the result.
			var apiProductItems = apiItems.OfType<IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto>().ToList();
			var apiCompoundItems = apiItems.OfType<IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto>().ToList();

			// Ids come from each item, from each of its modifiers and, for compound items, from
			// common, primary and secondary modifiers. Distinct is required because ToDictionary
			// throws on a duplicate key, and it also keeps each entity to a single fetch.
			var cookingPlaces = apiProductItems
				.SelectMany(x => x.Modifiers.Select(mi => mi.CookingPlaceId).Concat(new[] { x.CookingPlaceId }))
				.Concat(apiCompoundItems.SelectMany(
					x => x.CommonModifiers
						.Concat(x.PrimaryComponent.Modifiers)
						.Concat(x.SecondaryComponent?.Modifiers ?? Enumerable.Empty<IxteMex.Api.Data.Kitchen.KitchenOrderModifierItemDto>())
						.Select(mi => mi.CookingPlaceId)
						.Concat(new[] { x.CookingPlaceId })))
				.Distinct(GuidComparer.Default)
				.ToDictionary(
					x => x,
					restSectionId => Services.ServerEntities.GetDataObject<IRestaurantSection>(restSectionId),
					GuidComparer.Default);

			// Gathered exactly like cooking places, because every mapped item and modifier indexes
			// this dictionary with its own CookingPlaceTypeId.
			var cookingPlaceTypes = apiProductItems
				.SelectMany(x => x.Modifiers.Select(mi => mi.CookingPlaceTypeId).Concat(new[] { x.CookingPlaceTypeId }))
				.Concat(apiCompoundItems.SelectMany(
					x => x.CommonModifiers
						.Concat(x.PrimaryComponent.Modifiers)
						.Concat(x.SecondaryComponent?.Modifiers ?? Enumerable.Empty<IxteMex.Api.Data.Kitchen.KitchenOrderModifierItemDto>())
						.Select(mi => mi.CookingPlaceTypeId)
						.Concat(new[] { x.CookingPlaceTypeId })))
				.Distinct(GuidComparer.Default)
				.ToDictionary(
					x => x,
					cookingPlaceTypeId => Services.ServerEntities.GetDataObject<ICookingPlaceType>(cookingPlaceTypeId),
					GuidComparer.Default);

			// Items without a size are skipped here, and the mapping below only indexes this
			// dictionary when ProductSizeId has a value.
			var productSizes = apiProductItems
				.Where(x => x.ProductSizeId.HasValue)
				.Select(x => x.ProductSizeId!.Value)
				.Concat(apiCompoundItems.Where(x => x.ProductSizeId.HasValue).Select(x => x.ProductSizeId!.Value))
				.Distinct(GuidComparer.Default)
				.ToDictionary(
					x => x,
					productSizeId => Services.ServerEntities.GetDataObject<IProductSize>(productSizeId));

			// Compound items contribute the products of their primary and secondary components,
			// not a product id of their own. The mapping below reads component products and never
			// reads one for the compound item itself.
			var products = apiProductItems
				.SelectMany(x => x.Modifiers.Select(mi => mi.ProductId).Concat(new[] { x.ProductId }))
				.Concat(apiCompoundItems.SelectMany(
					x => x.CommonModifiers
						.Concat(x.PrimaryComponent.Modifiers)
						.Concat(x.SecondaryComponent?.Modifiers ?? Enumerable.Empty<IxteMex.Api.Data.Kitchen.KitchenOrderModifierItemDto>())
						.Select(mi => mi.ProductId)
						.Concat(new[] { x.PrimaryComponent.ProductId })
						.Concat(x.SecondaryComponent == null ? Enumerable.Empty<Guid>() : new[] { x.SecondaryComponent.ProductId })))
				.Distinct(GuidComparer.Default)
				.ToDictionary(
					x => x,
					productId => Services.ServerEntities.GetDataObject<IProduct>(productId));

			// Only compound items carry a modifier schema, so product items add nothing here.
			var modifiersSchemas = apiCompoundItems
				.Select(x => x.ModifierSchemaId)
				.Distinct(GuidComparer.Default)
				.ToDictionary(
					x => x,
					modifierSchemaId => Services.ServerEntities.GetDataObject<IModifierSchema>(modifierSchemaId));

			// An item is kept if its own product or any modifier qualifies, and inside it only
			// qualifying modifiers are kept. For example, a non-entry product with three modifiers
			// of which one qualifies is kept, and it carries that single modifier.
			var productItems = apiProductItems
				.Where(
					pi => Services.Kitchen.IsKitchenOrderEntry(
							products[pi.ProductId],
							cookingPlaces[pi.CookingPlaceId]) ||
						pi.Modifiers.Any(
							mi => Services.Kitchen.IsKitchenOrderEntry(
								products[mi.ProductId],
								cookingPlaces[mi.CookingPlaceId])))
				.Select<IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto, IKitchenOrderCookingItemDto>(
					pi => new KitchenOrderProductItemDto(
						pi.BaseOrderItemId,
						cookingPlaces[pi.CookingPlaceId],
						cookingPlaceTypes[pi.CookingPlaceTypeId],
						pi.CookingTime,
						pi.PrintTime,
						pi.ServeGroupNumber,
						pi.OrderRank,
						pi.GuestName,
						pi.Comment != null ? new KitchenOrderItemCommentDto(pi.Comment!.Comment, pi.Comment.Deleted) : null,
						pi.ProductSizeId == null ? null : productSizes[pi.ProductSizeId!.Value],
						products[pi.ProductId],
						pi.ItemSaleEventId,
						pi.ItemCookingEventId,
						pi.Amount,
						pi.Modifiers.Where(
								mi => Services.Kitchen.IsKitchenOrderEntry(
									products[mi.ProductId],
									cookingPlaces[mi.CookingPlaceId]))
							.Select(
								mi => new KitchenOrderModifierItemDto(
									mi.BaseOrderItemId,
									cookingPlaces[mi.CookingPlaceId],
									cookingPlaceTypes[mi.CookingPlaceTypeId],
									mi.CookingTime,
									mi.IsSeparate,
									mi.OrderRank,
									mi.AmountIndependentOfParentAmount,
									mi.IsHidden,
									products[mi.ProductId],
									mi.ItemSaleEventId,
									mi.ItemCookingEventId,
									mi.Amount))
							.ToList()));

			// Kept if any common modifier, the primary component, its modifiers, or a present
			// secondary component or its modifiers qualify. Both component products are tested
			// against the compound item's own CookingPlaceId, not a per-component place.
			var compoundItems = apiCompoundItems.Where(
					ci => ci.CommonModifiers.Any(
						mi => Services.Kitchen.IsKitchenOrderEntry(
							products[mi.ProductId],
							cookingPlaces[mi.CookingPlaceId])) ||
						Services.Kitchen.IsKitchenOrderEntry(
							products[ci.PrimaryComponent.ProductId],
							cookingPlaces[ci.CookingPlaceId]) ||
						ci.PrimaryComponent.Modifiers.Any(
							mi => Services.Kitchen.IsKitchenOrderEntry(
								products[mi.ProductId],
								cookingPlaces[mi.CookingPlaceId])) ||
						ci.SecondaryComponent != null &&
						(Services.Kitchen.IsKitchenOrderEntry(
							products[ci.SecondaryComponent.ProductId],
							cookingPlaces[ci.CookingPlaceId]) ||
							ci.SecondaryComponent.Modifiers.Any(
								mi => Services.Kitchen.IsKitchenOrderEntry(
									products[mi.ProductId],
									cookingPlaces[mi.CookingPlaceId]))))
				.Select<IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto, IKitchenOrderCookingItemDto>(
					ci => new KitchenOrderCompoundItemDto(
						ci.BaseOrderItemId,
						cookingPlaces[ci.CookingPlaceId],
						cookingPlaceTypes[ci.CookingPlaceTypeId],
						ci.CookingTime,
						ci.PrintTime,
						ci.ServeGroupNumber,
						ci.OrderRank,
						ci.GuestName,
						ci.Comment != null ? new KitchenOrderItemCommentDto(ci.Comment!.Comment, ci.Comment.Deleted) : null,
						ci.ProductSizeId == null ? null : productSizes[ci.ProductSizeId!.Value],
						modifiersSchemas[ci.ModifierSchemaId],
						ci.CommonModifiers.Where(
								mi => Services.Kitchen.IsKitchenOrderEntry(
									products[mi.ProductId],
									cookingPlaces[mi.CookingPlaceId]))
							.Select(
								mi => new KitchenOrderModifierItemDto(
									mi.BaseOrderItemId,
									cookingPlaces[mi.CookingPlaceId],
									cookingPlaceTypes[mi.CookingPlaceTypeId],
									mi.CookingTime,
									mi.IsSeparate,
									mi.OrderRank,
									mi.AmountIndependentOfParentAmount,
									mi.IsHidden,
									products[mi.ProductId],
									mi.ItemSaleEventId,
									mi.ItemCookingEventId,
									mi.Amount))
							.ToList(),
						new KitchenOrderCompoundItemComponentDto(
							ci.PrimaryComponent.BaseCompoundItemComponentId,
							products[ci.PrimaryComponent.ProductId],
							ci.PrimaryComponent.ItemSaleEventId,
							ci.PrimaryComponent.ItemCookingEventId,
							ci.PrimaryComponent.Amount,
							ci.PrimaryComponent.Modifiers.Where(
									mi => Services.Kitchen.IsKitchenOrderEntry(
										products[mi.ProductId],
										cookingPlaces[mi.CookingPlaceId]))
								.Select(
									mi => new KitchenOrderModifierItemDto(
										mi.BaseOrderItemId,
										cookingPlaces[mi.CookingPlaceId],
										cookingPlaceTypes[mi.CookingPlaceTypeId],
										mi.CookingTime,
										mi.IsSeparate,
										mi.OrderRank,
										mi.AmountIndependentOfParentAmount,
										mi.IsHidden,
										products[mi.ProductId],
										mi.ItemSaleEventId,
										mi.ItemCookingEventId,
										mi.Amount))
								.ToList()),
						ci.SecondaryComponent == null
							? null
							: new KitchenOrderCompoundItemComponentDto(
								ci.SecondaryComponent.BaseCompoundItemComponentId,
								products[ci.SecondaryComponent.ProductId],
								ci.SecondaryComponent.ItemSaleEventId,
								ci.SecondaryComponent.ItemCookingEventId,
								ci.SecondaryComponent.Amount,
								ci.SecondaryComponent.Modifiers.Where(
										mi => Services.Kitchen.IsKitchenOrderEntry(
											products[mi.ProductId],
											cookingPlaces[mi.CookingPlaceId]))
									.Select(
										mi => new KitchenOrderModifierItemDto(
											mi.BaseOrderItemId,
											cookingPlaces[mi.CookingPlaceId],
											cookingPlaceTypes[mi.CookingPlaceTypeId],
											mi.CookingTime,
											mi.IsSeparate,
											mi.OrderRank,
											mi.AmountIndependentOfParentAmount,
											mi.IsHidden,
											products[mi.ProductId],
											mi.ItemSaleEventId,
											mi.ItemCookingEventId,
											mi.Amount))
									.ToList())));

			// Order is product items first, then compound items, so a product and compound item
			// that were interleaved in the input come out regrouped.
			return productItems.Concat(compoundItems).ToList();
		}

		#endregion GetKitchenOrder

		/// <summary>
		/// A null user means the authorized user opens their own session. Permission is checked
		/// before the role, so a caller without permission gets the permission failure even when
		/// the role is also invalid.
		/// </summary>
		private static bool OpenPersonalSession(IUser authorizedUser, IRole? role, IUser? user)
		{
			user = user ?? authorizedUser;
			CheckPersonalSessionManagementPermission(user, true, authorizedUser);

			// Captured once so that the role availability check and the opening itself use the
			// same instant.
			var now = DateTime.Now;
			CheckSessionRole(user, now, role);
			return Services.Users.OpenPersonalSession(user, now, role);
		}

		/// <summary>
		/// With StrictScheduleCheck off, a role must not be given. With it on, a role is required
		/// and must be among the user's roles available at the given time; each violation throws
		/// ArgumentException naming the role parameter.
		/// </summary>
		private static void CheckSessionRole(IUser user, DateTime now, IRole? role)
		{
			var salarySettings = Services.ServerEntities.GetSingleton<ISalarySettings>();
			if (!salarySettings.StrictScheduleCheck)
			{
				if (role != null)
					throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", nameof(role));

				return;
			}

			if (role == null)
				throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", nameof(role));

			// Materialized once and compared with Contains, which uses the default equality of
			// IRole instances.
			var availableRoles = user.GetAvailableRoles(now).ToList();
			if (!availableRoles.Contains(role))
			{
				throw new ArgumentException(
					$"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).",
					nameof(role));
			}
		}

		/// <summary>
		/// Opening one's own session needs CAN_OPEN_PESONAL_SESSION_BY_PIN, and any action on
		/// another user's session needs CAN_KICK_FROM_SESSION. Closing one's own session passes
		/// neither condition and so needs no permission here.
		/// </summary>
		private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser)
		{
			// The two checks are independent; for interface-typed operands == compares references,
			// so two different instances describing the same user are treated as different users.
			if (user == authorizedUser && isOpeningSession)
				EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);

			if (user != authorizedUser)
				EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
		}

		/// <summary>
		/// As with opening, a null user falls back to the authorized user, and the permission check
		/// runs before the Users service is called with the current local time.
		/// </summary>
		private static bool ClosePersonalSession(IUser authorizedUser, IUser user)
		{
			user = user ?? authorizedUser;

			CheckPersonalSessionManagementPermission(user, false, authorizedUser);
			return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
		}
	}
}
